/*
 * These tests drive the configuration editor's form through its private handlers to check
 * validation, saving, Save As, Open and exit prompts. Editor wraps the form, and Answers holds the
 * replies for the dialogs it shows and records their messages. Most tests change the IP port from
 * its starting value 9401 and then read it back from the saved XML. This shows whether and where a
 * save happened.
 */
namespace ProxyCfg.Tests
{
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using Xunit;

	public class SaveTests
	{
		/// <summary>
		/// Communication units for the Config helper; the device checks below depend on whether
		/// there is one unit or two.
		/// </summary>
		private const string OneUnit = "<communicationUnit name=\"A\"/>";
		private const string TwoUnits = "<communicationUnit name=\"A\"/><communicationUnit name=\"B\"/>";

		private static string Config(string units, string devices)
		{
			return "<configuration30><communication>" + units + "</communication><addressSpace nrCallItems=\"1\" callEndFaultyToInactivePeriod=\"1\">" + devices + "</addressSpace></configuration30>";
		}

		/// <summary>
		/// communicationUnitName starts empty; a passing CheckConfiguration fills it with the first
		/// unit's name.
		/// </summary>
		private static string Device(string name, string redundantUnitName, string datapoints)
		{
			return "<device name=\"" + name + "\" communicationUnitName=\"\" redundantUnitName=\"" + redundantUnitName + "\">" + datapoints + "</device>";
		}

		private static string Datapoint(string name, string type)
		{
			return "<datapoint name=\"" + name + "\" datapointTypeID=\"" + type + "\"/>";
		}

		/// <summary>
		/// Changes the IP port through the grid, as a user does.
		/// </summary>
		private static void EditPort(Editor editor, string port)
		{
			Editor.Edit(editor.Tree("tlCommunication").Items[0], 2, port);
		}

		/// <summary>
		/// Reads the file from disk again, so the assertions see what was written, not what is in
		/// memory.
		/// </summary>
		private static string SavedPort(string fileName)
		{
			XmlDocument saved = new XmlDocument();
			saved.Load(fileName);
			return saved.SelectSingleNode("//communicationUnit/@IPPort").Value;
		}

		/// <summary>
		/// Each row breaks exactly one rule and expects exactly that message. Datapoints are
		/// written as "name:type" pairs joined by '|'.
		/// </summary>
		[Theory]
		[InlineData(OneUnit, "X", "", "X:Network controller", "Invalid device name 'X'!")]
		[InlineData(OneUnit, "A", "B", "A:Network controller", "Invalid redundant unit name of the device 'A' found.\nRedundant unit name must be empty, if only one communication unit exists!")]
		[InlineData(TwoUnits, "A", "C", "A:Network controller", "Invalid redundant unit name of the device 'A' found.")]
		[InlineData(OneUnit, "A", "", "A:Zone", "Invalid datapointTypeID of the device 'A'.\nThe datapointTypeID of the datapoint 'A' must have the value 'Network controller'!")]
		[InlineData(TwoUnits, "A", "B", "A:Network controller|B:Zone", "Invalid datapointTypeID of the device 'A'.\nThe datapointTypeID of the datapoint 'B' must have the value 'Network controller'!")]
		[InlineData(OneUnit, "A", "", "B:Network controller", "No datapointTypeID found to the device 'A'!")]
		[InlineData(TwoUnits, "A", "B", "A:Network controller", "No datapointTypeID found to the redundantUnitName 'B'!")]
		public void CheckConfigurationRefusesWithTheFirstProblem(string units, string device, string redundantUnitName, string datapoints, string message)
		{
			// For example, "A:Network controller|B:Zone" becomes two datapoint elements: A with
			// type Network controller and B with type Zone.
			string xml = string.Concat(datapoints.Split('|').Select(d => Datapoint(d.Split(':')[0], d.Split(':')[1])));
			using (Answers answers = new Answers())
			using (Editor editor = new Editor(Config(units, Device(device, redundantUnitName, xml))))
			{
				// Call invokes a member by name and returns an object, so the result is cast to
				// bool.
				Assert.False((bool)editor.Call("CheckConfiguration"));
				Assert.Equal(message, answers.Messages.Single());
			}
		}

		/// <summary>
		/// The first row has no addressSpace, so there is nothing to check. In the second row, both
		/// datapoints match the device and its redundant unit.
		/// </summary>
		[Theory]
		[InlineData("<configuration30><communication/></configuration30>")]
		[InlineData("<configuration30><communication>" + TwoUnits + "</communication><addressSpace><device name=\"A\" communicationUnitName=\"\" redundantUnitName=\"B\"><datapoint name=\"A\" datapointTypeID=\"Network controller\"/><datapoint name=\"B\" datapointTypeID=\"Network controller\"/></device></addressSpace></configuration30>")]
		public void CheckConfigurationPassesAndFillsTheCommunicationUnitName(string xml)
		{
			using (Editor editor = new Editor(xml))
			{
				Assert.True((bool)editor.Call("CheckConfiguration"));
				foreach (XmlAttribute unitName in editor.Doc.SelectNodes("//device/@communicationUnitName"))
				{
					Assert.Equal("A", unitName.Value);
				}
			}
		}

		[Fact]
		public void SaveWritesTheLoadedFile()
		{
			using (Editor editor = new Editor())
			{
				EditPort(editor, "9402");
				editor.Call("menuSave_Click");
				Assert.Equal("9402", SavedPort(editor.FileName));
				// A successful save clears the static Changed flag.
				Assert.False(Editor.Changed);
			}
		}

		[Theory]
		[InlineData("No", "9401")]
		[InlineData("Yes", "9402")]
		public void SaveOfAnInvalidConfigurationAsksFirst(string answer, string saved)
		{
			// "OK" closes the validation error message, and the second reply answers the
			// save-anyway question.
			using (Answers answers = new Answers("OK", answer))
			using (Editor editor = new Editor())
			{
				// Setting Unit1's datapoint type to Zone breaks the rule checked above, so the
				// save first has to ask.
				Editor.Edit(Editor.Row(editor.Tree("tlDevice"), "Unit1", "datapoints", "Unit1"), 1, "Zone");
				EditPort(editor, "9402");
				editor.Call("menuSave_Click");
				Assert.Equal("Invalid configuration. Would you like to save the changes anyway?", answers.Messages.Last());
				Assert.Equal(saved, SavedPort(editor.FileName));
			}
		}

		[Fact]
		public void SaveAsWritesTheChosenPathAndLaterSavesGoThere()
		{
			// A unique temporary name keeps test runs from overwriting each other's files.
			string other = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".XML");
			using (Answers answers = new Answers(other))
			using (Editor editor = new Editor())
			{
				editor.Call("menuSaveAs_Click");
				Assert.Equal("9401", SavedPort(other));
				EditPort(editor, "9403");
				editor.Call("menuSave_Click");
				Assert.Equal("9403", SavedPort(other));
				// After Save As, the loaded file keeps its original port.
				Assert.Equal("9401", SavedPort(editor.FileName));
			}
			// The file is deleted after the editor is disposed, so the editor no longer holds it.
			File.Delete(other);
		}

		[Theory]
		[InlineData("Yes", "9402")]
		[InlineData("No", "9401")]
		public void ExitAsksToSaveAChangedDocument(string answer, string saved)
		{
			using (Answers answers = new Answers(answer))
			using (Editor editor = new Editor())
			{
				EditPort(editor, "9402");
				editor.Call("menuExit_Click");
				Assert.Equal("Would you like to save the changes before exit?", answers.Messages.Single());
				Assert.Equal(saved, SavedPort(editor.FileName));
				Assert.False(editor.Form.Visible);
			}
		}

		[Fact]
		public void ClosingTheWindowAsksToSaveThroughOnApplicationExit()
		{
			using (Answers answers = new Answers("Yes"))
			using (Editor editor = new Editor())
			{
				EditPort(editor, "9402");
				// The timer fires only once the message loop is running, and it closes the form
				// from inside that loop. Application.Run returns after the close.
				Timer close = new Timer();
				close.Tick += delegate { close.Stop(); editor.Form.Close(); };
				close.Start();
				Application.Run(editor.Form);
				Assert.Equal("Would you like to save the changes in current document?", answers.Messages.Single());
				Assert.Equal("9402", SavedPort(editor.FileName));
			}
		}

		[Fact]
		public void OpenSavesAChangedDocumentThenShowsTheChosenFile()
		{
			// Writes a second file with one unit and no devices.
			string other = Editor.NewFile(Config(OneUnit, ""));
			// "Yes" saves the changed document first, and the path then answers the file dialog.
			using (Answers answers = new Answers("Yes", other))
			using (Editor editor = new Editor())
			{
				EditPort(editor, "9402");
				editor.Call("menuOpen_Click");
				Assert.Equal("9402", SavedPort(editor.FileName));
				Assert.Equal("A", editor.Tree("tlCommunication").Items.Single().Text);
				// With no devices, the device tree shows a single row with no text.
				Assert.Equal(new[] { "" }, editor.Tree("tlDevice").Items.Select(r => r.Text ?? ""));
				Assert.Empty(editor.Tree("tlCommon").Items);
				Assert.False(Editor.Changed);
			}
			File.Delete(other);
		}
	}
}
