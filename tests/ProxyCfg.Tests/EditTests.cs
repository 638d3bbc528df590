/*
 * Tests in-place cell editing on Form1's trees through the Editor helper. Each test opens a fresh
 * copy of the configuration and walks to a row by its texts. It then clicks a cell, types or picks
 * a value, and checks the XML node kept in the row's Tag, the cell text and Form1's static changed
 * flag. Click waits up to the double-click time plus one second for the tree's edit timer, so
 * every edit is slow. Disposing the Editor resets Form1's static fields, so no test sees another's
 * state.
 */
namespace ProxyCfg.Tests
{
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using Xunit;

	public class EditTests
	{
		/// <summary>
		/// Reads an attribute of the XmlNode held in the row's Tag. It returns null when the node
		/// has no such attribute, so a test can assert that an attribute was never written.
		/// </summary>
		private static string Attribute(TreeListViewItem row, string name)
		{
			XmlAttribute attribute = ((XmlNode)row.Tag).Attributes[name];
			return attribute == null ? null : attribute.Value;
		}

		[Fact]
		public void CommunicationUnitCellWritesItsAttribute()
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem unit = Editor.Row(editor.Tree("tlCommunication"), "Unit1");
				// The stub falls back to a TextBox when no BeforeLabelEdit handler sets Editor, so
				// this cell gets a plain text editor.
				Assert.IsType<TextBox>(Editor.Edit(unit, 1, "127.0.0.2"));
				Assert.Equal("127.0.0.2", Attribute(unit, "IPAddress"));
				Assert.Equal("127.0.0.2", unit.SubItems[1].Text);
				// endEdit removes the editor from the tree's Controls, so an empty collection
				// shows the edit has ended.
				Assert.Empty(editor.Tree("tlCommunication").Controls);
				Assert.True(Editor.Changed);
			}
		}

		[Fact]
		public void IdentifierParameterDisplayNameIsEdited()
		{
			using (Editor editor = new Editor())
			{
				// Row expands "Zone", "commands" and "3" on the way down, so the row "4" is shown
				// and has cell bounds to click.
				TreeListViewItem parameter = Editor.Row(editor.Tree("tlIdentifier"), "Zone", "commands", "3", "4");
				Editor.Edit(parameter, 3, "Level");
				Assert.Equal("Level", Attribute(parameter, "displayName"));
			}
		}

		[Fact]
		public void DatapointTypeCvIsEdited()
		{
			using (Editor editor = new Editor())
			{
				// The child row's text is a single space; Row compares texts exactly.
				TreeListViewItem cv = Editor.Row(editor.Tree("tldatapointType"), "Zone", " ");
				Editor.Edit(cv, 2, "7");
				Assert.Equal("7", Attribute(cv, "CV"));
			}
		}

		[Fact]
		public void DeviceDatapointTypeIsChosenFromTheAddressSpaceTypes()
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem datapoint = Editor.Row(editor.Tree("tlDevice"), "Unit1", "datapoints", "Unit1");
				// For a ComboBox, Edit selects the item with FindStringExact and raises
				// SelectionChangeCommitted. That commits through editor_Commit without any key.
				ComboBox comboBox = (ComboBox)Editor.Edit(datapoint, 1, "Zone");
				Assert.Equal(new[] { "Network controller", "Zone" }, comboBox.Items.Cast<string>());
				Assert.Equal("Zone", Attribute(datapoint, "datapointTypeID"));
				Assert.Equal("Zone", datapoint.SubItems[1].Text);
			}
		}

		[Fact]
		public void CommonTraceFileEnableIsChosenFromTrueOrFalse()
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem enable = Editor.Row(editor.Tree("tlCommon"), "trace", "tracefile", "traceFileEnable");
				Assert.IsType<ComboBox>(Editor.Edit(enable, 1, "true"));
				Assert.Equal("true", Attribute(enable, "traceFileEnable"));
			}
		}

		/// <summary>
		/// Each case names a cell that must open no editor. The path "" matches tlDevice's first
		/// root, whose Text Row reads as empty.
		/// </summary>
		[Theory]
		[InlineData("tlIdentifier", 0, "Zone", "commands", "3")]
		[InlineData("tlIdentifier", 3, "Zone", "commands", "3")]
		[InlineData("tldatapointType", 1, "Zone", " ")]
		[InlineData("tlDevice", 0, "")]
		[InlineData("tlDevice", 3, "Unit1", "datapoints", "Unit1")]
		[InlineData("tlCommon", 0, "ReconnectNco", "WaitTimeSpan")]
		public void CancelledCellOpensNoEditorAndChangesNothing(string tree, int column, params string[] path)
		{
			using (Editor editor = new Editor())
			{
				// Keeps the whole document text so that any write at all shows up.
				string xml = editor.Doc.OuterXml;
				// Click returns null when no editor appears before its wait ends.
				Assert.Null(Editor.Click(Editor.Row(editor.Tree(tree), path), column));
				Assert.Equal(xml, editor.Doc.OuterXml);
				Assert.False(Editor.Changed);
			}
		}

		[Fact]
		public void EscapeKeepsTheValue()
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem unit = Editor.Row(editor.Tree("tlCommunication"), "Unit1");
				// Escape ends the edit without commit: AfterLabelEdit gets a null label and the
				// stub leaves the cell text as it was.
				Editor.Edit(unit, 2, "1", Keys.Escape);
				Assert.Equal("9401", Attribute(unit, "IPPort"));
				Assert.Equal("9401", unit.SubItems[2].Text);
				Assert.False(Editor.Changed);
				Assert.Empty(editor.Tree("tlCommunication").Controls);
			}
		}

		/// <summary>
		/// A state row writes 'message' where other rows write 'name'; an alias row maps columns
		/// through s_deviceAliasAttributes, not s_deviceAttributes.
		/// </summary>
		[Theory]
		[InlineData("tlIdentifier", 1, "message", "name", "Zone", "states", "5")]
		[InlineData("tlDevice", 3, "backupName", "backupNCO", "Unit1", "inputaliases", "input1")]
		public void RowKindPicksTheAttributeOfTheColumn(string tree, int column, string written, string notWritten, params string[] path)
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem row = Editor.Row(editor.Tree(tree), path);
				Editor.Edit(row, column, "edited");
				Assert.Equal("edited", Attribute(row, written));
				// Attribute returns null only for a missing attribute, so this shows the other
				// candidate was not created.
				Assert.Null(Attribute(row, notWritten));
			}
		}

		[Fact]
		public void DeviceNameDropDownOffersTheCommunicationUnitNames()
		{
			using (Editor editor = new Editor())
			{
				// Adds a second communication unit, "commUnitName", which should then appear as a
				// choice in the drop-down.
				editor.Call("menuInsertCommunicationUnit_Click");
				ComboBox comboBox = (ComboBox)Editor.Edit(Editor.Row(editor.Tree("tlDevice"), "Unit1"), 0, "commUnitName");
				Assert.Equal(new[] { "Unit1", "commUnitName" }, comboBox.Items.Cast<string>());
				// The first device in the document is the one shown as "Unit1".
				Assert.Equal("commUnitName", editor.Doc.SelectSingleNode("//device/@name").Value);
			}
		}

		[Fact]
		public void TraceAttributeSpelledInOtherCaseIsCreatedUnderItsOwnName()
		{
			// The given XML replaces Config.XML; its trace element spells TraceError with a
			// capital T.
			using (Editor editor = new Editor("<configuration30><common><trace TraceError=\"true\" traceWarning=\"true\"/></common></configuration30>"))
			{
				Editor.Edit(Editor.Row(editor.Tree("tlCommon"), "trace", "TraceError"), 1, "false");
				// The edit is found under the lower-case name traceError, while traceWarning keeps
				// its value.
				Assert.Equal("false", editor.Doc.SelectSingleNode("//trace/@traceError").Value);
				Assert.Equal("true", editor.Doc.SelectSingleNode("//trace/@traceWarning").Value);
			}
		}
	}
}
