/*
 * Checks what Form1 shows after opening the shipped Config.XML: cell texts, row order and child
 * rows on every tab. A second test checks that a file with another root element fills no tab. The
 * double-click part exercises the stub's tree logic. Expand inserts children after the parent's
 * last shown row, one indent deeper, and Collapse takes them out of the view again.
 */
namespace ProxyCfg.Tests
{
	using System.Linq;
	using System.Windows.Forms;
	using Xunit;

	public class LoadTests
	{
		[Fact]
		public void LoadingTheFileFillsEveryTab()
		{
			using (Editor editor = new Editor())
			{
				TreeListViewItem unit = editor.Tree("tlCommunication").Items.Single();
				// Take(6) limits the check to the first six cells of the row.
				Assert.Equal(new[] { "Unit1", "127.0.0.1", "9401", "user", "password", "false" }, unit.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(6).Select(s => s.Text));
				Assert.Equal(new[] { "Network controller", "Zone" }, editor.Tree("tldatapointType").Items.Select(r => r.Text));
				Assert.Equal("1", Editor.Row(editor.Tree("tldatapointType"), "Network controller", " ").SubItems[1].Text);

				TreeListView device = editor.Tree("tlDevice");
				Assert.Equal("10", device.Items[0].SubItems[7].Text);
				Assert.Equal("Network controller", Editor.Row(device, "Unit1", "datapoints", "Unit1").SubItems[1].Text);
				// A double-click opens a row below its parent, one level further in, and closes it.
				TreeListViewItem aliases = Editor.Row(device, "Unit1", "outputaliases");
				// outputaliases does not show its children yet, so the double-click expands it.
				Editor.DoubleClick(aliases);
				Assert.Equal(new[] { "", "Unit1", "datapoints", "Unit1", "inputaliases", "outputaliases", "output1" }, Editor.Shown(device).Select(r => r.Text ?? ""));
				// Root rows sit at indent 0. Group rows sit at 1, and their children at 2.
				Assert.Equal(new[] { 0, 0, 1, 2, 1, 1, 2 }, Editor.Shown(device).Select(r => r.IndentCount));
				Editor.DoubleClick(aliases);
				// Collapse hides only output1, so seven shown rows drop to six.
				Assert.Equal(6, Editor.Shown(device).Count());

				Assert.Equal(new[] { "trace", "ReconnectNco", "ParallelReconnect" }, editor.Tree("tlCommon").Items.Select(r => r.Text));
				Assert.Equal("false", Editor.Row(editor.Tree("tlCommon"), "trace", "tracefile", "traceFileEnable").SubItems[1].Text);

				TreeListViewItem type = editor.Tree("tlIdentifier").Items.Single();
				Assert.Equal(new[] { "items", "properties", "commands", "states", "attributes" }, type.Items.Select(r => r.Text));
				Assert.Equal("Priority", Editor.Row(editor.Tree("tlIdentifier"), "Zone", "commands", "3", "4").SubItems[3].Text);
				Assert.False(Editor.Changed);
			}
		}

		[Fact]
		public void AFileWithAnotherRootFillsNoTab()
		{
			// Answers starts before the Editor, so its timer ticks inside the message box shown
			// while the form loads and clicks the last button.
			using (Answers answers = new Answers())
			using (Editor editor = new Editor("<configuration20><communication><communicationUnit name=\"u\"/></communication></configuration20>"))
			{
				Assert.StartsWith("Invalid configuration file loaded.", answers.Messages.Single());
				foreach (string tree in new[] { "tlCommunication", "tldatapointType", "tlDevice", "tlCommon", "tlIdentifier" })
				{
					Assert.Empty(editor.Tree(tree).Items);
				}
			}
		}
	}
}
