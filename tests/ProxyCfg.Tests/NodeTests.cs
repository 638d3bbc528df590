/*
 * Tests Form1's insert, delete, copy and paste menu handlers. Each handler is called through
 * Editor.Call, which passes null and EventArgs.Empty, and each test checks both the XML document
 * and the tree rows. Handlers that act on a row get it from Editor.Select beforehand. Tests that
 * expect a refusal open Answers first, so each message box is dismissed and its text recorded in
 * order. Copy and paste use the system clipboard, which is one reason tests run one at a time.
 */
namespace ProxyCfg.Tests
{
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml;
	using Xunit;

	public class NodeTests
	{
		/// <summary>
		/// Reads the child rows' texts from Items, so the result holds even when those rows are
		/// collapsed and not shown.
		/// </summary>
		private static string[] Texts(TreeListViewItem row)
		{
			return row.Items.Select(r => r.Text).ToArray();
		}

		[Fact]
		public void CommunicationUnitIsInsertedWithDefaults()
		{
			using (Editor editor = new Editor())
			{
				editor.Call("menuInsertCommunicationUnit_Click");
				// Index 1 is the new unit; the loaded file has one unit before it.
				XmlNode unit = editor.Doc.SelectNodes("//communicationUnit")[1];
				// OuterXml compares the whole element, so attribute order and every default value
				// count.
				Assert.Equal("<communicationUnit name=\"commUnitName\" IPAddress=\"1.2.3.4\" IPPort=\"12345\" userName=\"user name\" password=\"password\" backupNCO=\"false\" />", unit.OuterXml);
				// Assert.Same shows the new row's Tag is the very node in the document, not a
				// copy.
				Assert.Same(unit, editor.Tree("tlCommunication").Items[1].Tag);
				Assert.True(Editor.Changed);
			}
		}

		[Fact]
		public void CommunicationUnitIsDeletedAndItsNeighbourSelected()
		{
			using (Editor editor = new Editor())
			{
				editor.Call("menuInsertCommunicationUnit_Click");
				TreeListView tree = editor.Tree("tlCommunication");
				// Selects the original Unit1 row, root 0, so the delete removes it and leaves the
				// inserted unit.
				Editor.Select(tree.Items[0]);
				editor.Call("menuDelete_Click");
				Assert.Equal("commUnitName", editor.Doc.SelectSingleNode("//communicationUnit/@name").Value);
				Assert.Equal(1, editor.Doc.SelectNodes("//communicationUnit").Count);
				// After the delete, the remaining row is the selected one.
				Assert.True(tree.Items.Single().Selected);
			}
		}

		[Fact]
		public void CommunicationUnitCopyThenPasteAddsAnEqualUnit()
		{
			using (Editor editor = new Editor())
			{
				Editor.Select(editor.Tree("tlCommunication").Items[0]);
				editor.Call("menuCopy_Click");
				editor.Call("menuPaste_Click");
				XmlNodeList units = editor.Doc.SelectNodes("//communicationUnit");
				Assert.Equal(units[0].OuterXml, units[1].OuterXml);
				Assert.Equal(new[] { "Unit1", "Unit1" }, editor.Tree("tlCommunication").Items.Select(r => r.Text));
			}
		}

		[Fact]
		public void PasteWithNothingCopiedAndDeleteWithNothingSelectedSayWhy()
		{
			using (Answers answers = new Answers())
			using (Editor editor = new Editor())
			{
				// The clipboard holds plain text, not a copied node, so the paste cannot read any
				// data.
				Clipboard.SetText("plain text");
				editor.Call("menuPaste_Click");
				editor.Call("menuDelete_Click");
				// Messages are kept in the order the dialogs appeared: first the paste, then the
				// delete.
				Assert.Equal(new[] { "Could not retrieve data off the clipboard.", "Please select a node to delete!" }, answers.Messages);
				Assert.Single(editor.Tree("tlCommunication").Items);
			}
		}

		[Fact]
		public void PasteWithAnEmptyClipboardSaysWhyAndChangesNothing()
		{
			using (Answers answers = new Answers())
			using (Editor editor = new Editor())
			{
				string xml = editor.Doc.OuterXml;
				int devices = editor.Tree("tlDevice").Items.Count;
				// With an empty clipboard, the general paste and the device paste each report
				// failure and change nothing.
				Clipboard.Clear();
				editor.Call("menuPaste_Click");
				editor.Call("menuPasteDevice_Click");
				Assert.Equal(new[] { "Could not retrieve data off the clipboard.", "Could not retrieve data off the clipboard." }, answers.Messages);
				Assert.Equal(xml, editor.Doc.OuterXml);
				Assert.Single(editor.Tree("tlCommunication").Items);
				Assert.Equal(devices, editor.Tree("tlDevice").Items.Count);
			}
		}

		[Fact]
		public void DeviceIsInsertedWithItsGroupRows()
		{
			using (Editor editor = new Editor())
			{
				editor.Call("menuInsertDeviceName_Click");
				TreeListViewItem device = editor.Tree("tlDevice").Items.Last();
				Assert.Equal("<device name=\"DeviceName\" communicationUnitName=\"\" redundantUnitName=\"\" />", ((XmlNode)device.Tag).OuterXml);
				// A new device gets its three group rows at once, as children of its row.
				Assert.Equal(new[] { "datapoints", "inputaliases", "outputaliases" }, Texts(device));
			}
		}

		/// <summary>
		/// Each case selects a different row under Unit1: a datapoint, a group or the device's
		/// group chain. The handler has to find the owning device from any of them.
		/// </summary>
		[Theory]
		[InlineData("menuInsertDeviceDatapoint_Click", "datapoints", "<datapoint name=\"dpName\" datapointTypeID=\"Zone\" zoneUnits=\"\" resetPrimaryControlOutput=\"\" resetPrimaryControlOutputState=\"\" />", "Unit1")]
		[InlineData("menuInsertDeviceInputAlias_Click", "inputaliases", "<inputalias name=\"inputAliasName\" aliasid=\"\" backupName=\"\" unit=\"\" />", "Unit1", "outputaliases")]
		[InlineData("menuInsertDeviceOutputAlias_Click", "outputaliases", "<outputalias name=\"outputAliasName\" aliasid=\"\" backupName=\"\" unit=\"\" />", "Unit1", "datapoints", "Unit1")]
		public void ChildIsInsertedUnderTheSelectedDevicesGroup(string handler, string group, string xml, params string[] selected)
		{
			using (Editor editor = new Editor())
			{
				TreeListView tree = editor.Tree("tlDevice");
				Editor.Select(Editor.Row(tree, selected));
				editor.Call(handler);
				// Row expands Unit1 only; the new row is the last entry in the group's Items.
				TreeListViewItem row = Editor.Row(tree, "Unit1", group).Items.Last();
				Assert.Equal(xml, ((XmlNode)row.Tag).OuterXml);
				// The new element's XML parent is the device itself, even though its row sits
				// under a group row.
				Assert.Equal("device", ((XmlNode)row.Tag).ParentNode.Name);
				// A non-null ListView means the new row is shown, not merely added to its group's
				// Items.
				Assert.NotNull(row.ListView);
			}
		}

		[Fact]
		public void ChildInsertWithoutASelectedDeviceAsksForOne()
		{
			using (Answers answers = new Answers())
			using (Editor editor = new Editor())
			{
				string xml = editor.Doc.OuterXml;
				editor.Call("menuInsertDeviceDatapoint_Click");
				Assert.Equal("Please select a device before adding a child node!", answers.Messages.Single());
				Assert.Equal(xml, editor.Doc.OuterXml);
			}
		}

		[Fact]
		public void DeviceDeleteRemovesADatapointAndRefusesTheAddressSpaceRow()
		{
			using (Answers answers = new Answers())
			using (Editor editor = new Editor())
			{
				TreeListView tree = editor.Tree("tlDevice");
				Editor.Select(Editor.Row(tree, "Unit1", "datapoints", "Unit1"));
				editor.Call("menuDeleteDevice_Click");
				Assert.Null(editor.Doc.SelectSingleNode("//datapoint"));
				// Deleting the only datapoint leaves the datapoints group row with no children.
				Assert.Empty(Editor.Row(tree, "Unit1", "datapoints").Items);

				// The first root row is refused. Both the addressSpace node and the two roots
				// stay.
				Editor.Select(tree.Items[0]);
				editor.Call("menuDeleteDevice_Click");
				Assert.StartsWith("This line can not be deleted!", answers.Messages.Single());
				Assert.NotNull(editor.Doc.SelectSingleNode("//addressSpace"));
				Assert.Equal(2, tree.Items.Count);
			}
		}

		[Fact]
		public void DeviceCopyIsPastedWhole()
		{
			using (Editor editor = new Editor())
			{
				TreeListView tree = editor.Tree("tlDevice");
				Editor.Select(Editor.Row(tree, "Unit1"));
				editor.Call("menuCopyDevice_Click");
				editor.Call("menuPasteDevice_Click");
				XmlNodeList devices = editor.Doc.SelectNodes("//device");
				Assert.Equal(devices[0].OuterXml, devices[1].OuterXml);
				// The pasted device becomes a third root row after the original.
				Assert.Equal(new[] { "", "Unit1", "Unit1" }, tree.Items.Select(r => r.Text ?? ""));
				// Group row 2 is outputaliases; its output1 child shows the subtree came along
				// with the device.
				Assert.Equal(new[] { "output1" }, Texts(tree.Items[2].Items[2]));
			}
		}

		[Fact]
		public void DatapointCopyIsPastedUnderTheSelectedDevicesDatapoints()
		{
			using (Editor editor = new Editor())
			{
				TreeListView tree = editor.Tree("tlDevice");
				editor.Call("menuInsertDeviceName_Click");
				Editor.Select(Editor.Row(tree, "Unit1", "datapoints", "Unit1"));
				editor.Call("menuCopyDevice_Click");
				Editor.Select(Editor.Row(tree, "DeviceName"));
				editor.Call("menuPasteDevice_Click");
				Assert.Equal("Network controller", editor.Doc.SelectSingleNode("//device[@name='DeviceName']/datapoint/@datapointTypeID").Value);
				Assert.Equal(new[] { "Unit1" }, Texts(Editor.Row(tree, "DeviceName", "datapoints")));
				// Pasting a datapoint adds no device: the count is the original plus the inserted
				// one.
				Assert.Equal(2, editor.Doc.SelectNodes("//device").Count);
			}
		}

		[Fact]
		public void DatapointTypeContextMenuDeletesTheType()
		{
			using (Editor editor = new Editor())
			{
				TreeListView tree = editor.Tree("tldatapointType");
				Editor.Select(Editor.Row(tree, "Zone"));
				// Uses the tree's own context menu item rather than calling a handler directly.
				tree.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Delete").PerformClick();
				Assert.Null(editor.Doc.SelectSingleNode("//addressSpace/datapointType[@id='Zone']"));
				// Shown lists the rows in the view, so the Zone row has left the display as well
				// as the document.
				Assert.Equal(new[] { "Network controller" }, Editor.Shown(tree).Select(r => r.Text));
				Assert.True(Editor.Changed);
			}
		}
	}
}
