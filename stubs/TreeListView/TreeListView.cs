// Replacement for the outside TreeListView control library, which no package registry serves.
// It is written from the calls in src/Form1.cs alone and holds only the members those calls use:
// a Details ListView whose rows open and close as a tree, and whose cells are edited in place.

namespace System.Windows.Forms
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	/// <summary>
	/// Gesture that opens and closes a row with children.
	/// </summary>
	public enum TreeListViewExpandMethod
	{
		DoubleClick
	}

	public delegate void TreeListViewBeforeLabelEditEventHandler(object sender, TreeListViewBeforeLabelEditEventArgs e);

	public delegate void TreeListViewLabelEditEventHandler(object sender, TreeListViewLabelEditEventArgs e);

	/// <summary>
	/// Raised before a cell is edited. A handler may cancel the edit or hand in its own editor.
	/// </summary>
	public class TreeListViewBeforeLabelEditEventArgs : CancelEventArgs
	{
		public TreeListViewBeforeLabelEditEventArgs(TreeListViewItem item, int columnIndex)
		{
			Item = item;
			ColumnIndex = columnIndex;
		}

		public TreeListViewItem Item { get; private set; }

		/// <summary>
		/// 0 for the row's text, otherwise the subitem.
		/// </summary>
		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Editor to show instead of a text box.
		/// </summary>
		public Control Editor { get; set; }
	}

	/// <summary>
	/// Raised when an edit ends, with the editor's text, or null when it was cancelled.
	/// </summary>
	public class TreeListViewLabelEditEventArgs : EventArgs
	{
		public TreeListViewLabelEditEventArgs(string label)
		{
			Label = label;
		}

		public string Label { get; private set; }
	}

	/// <summary>
	/// Rows of the tree: the root rows of a TreeListView or the children of an item. A row is shown
	/// when it is a root, or when its parent is shown and expanded.
	/// </summary>
	public class TreeListViewItemCollection : Collection<TreeListViewItem>
	{
		private TreeListView tree;
		private TreeListViewItem parent;

		/// <summary>
		/// Sort settings the designer hands to the control. Rows keep the order they are added in.
		/// </summary>
		public class TreeListViewItemCollectionComparer
		{
			public int Column { get; set; }

			public SortOrder SortOrder { get; set; }
		}

		internal TreeListViewItemCollection(TreeListView tree, TreeListViewItem parent)
		{
			this.tree = tree;
			this.parent = parent;
		}

		/// <summary>
		/// Adds the row below the last shown row of its parent's subtree, if the parent shows its
		/// children.
		/// </summary>
		protected override void InsertItem(int index, TreeListViewItem item)
		{
			int row = -1;
			if (tree != null)
			{
				row = tree.Rows.Count;
			}
			else if (parent.ShowsChildren)
			{
				row = parent.EndRow();
			}
			base.InsertItem(index, item);
			item.Parent = parent;
			item.Owner = this;
			if (row >= 0)
			{
				item.Show(tree != null ? tree : (TreeListView)parent.ListView, row);
			}
		}

		protected override void RemoveItem(int index)
		{
			this[index].Hide();
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (TreeListViewItem item in this)
			{
				item.Hide();
			}
			base.ClearItems();
		}
	}

	/// <summary>
	/// Selected rows, taken when asked for, so rows can be removed while walking them.
	/// </summary>
	public class SelectedTreeListViewItemCollection : ReadOnlyCollection<TreeListViewItem>
	{
		internal SelectedTreeListViewItemCollection(IList<TreeListViewItem> rows) : base(rows)
		{
		}
	}

	/// <summary>
	/// A row with child rows. Each cell has its own colour.
	/// </summary>
	public class TreeListViewItem : ListViewItem
	{
		private TreeListViewItemCollection items;
		private bool expanded;

		public TreeListViewItem()
		{
			UseItemStyleForSubItems = false;
			items = new TreeListViewItemCollection(null, this);
		}

		public TreeListViewItemCollection Items
		{
			get { return items; }
		}

		/// <summary>
		/// Null for a root row.
		/// </summary>
		public TreeListViewItem Parent { get; internal set; }

		internal TreeListViewItemCollection Owner { get; set; }

		internal bool ShowsChildren
		{
			get { return expanded && ListView != null; }
		}

		/// <summary>
		/// Shown row directly below this one, or null.
		/// </summary>
		public TreeListViewItem NextVisibleItem
		{
			get { return rowAt(Index + 1); }
		}

		/// <summary>
		/// Shown row directly above this one, or null.
		/// </summary>
		public TreeListViewItem PrevVisibleItem
		{
			get { return rowAt(Index - 1); }
		}

		/// <summary>
		/// Shows the children below this row, if it is shown.
		/// </summary>
		public void Expand()
		{
			if (expanded)
			{
				return;
			}
			expanded = true;
			showChildren();
		}

		internal void Collapse()
		{
			expanded = false;
			foreach (TreeListViewItem child in items)
			{
				child.Hide();
			}
		}

		/// <summary>
		/// Takes the row and its subtree out of the view and out of its parent's Items.
		/// </summary>
		public new void Remove()
		{
			if (Owner != null)
			{
				Owner.Remove(this);
			}
		}

		/// <summary>
		/// Index of the row after the last shown row of this subtree.
		/// </summary>
		internal int EndRow()
		{
			TreeListViewItem last = this;
			while (last.ShowsChildren && last.items.Count > 0)
			{
				last = last.items[last.items.Count - 1];
			}
			return last.Index + 1;
		}

		internal void Show(TreeListView tree, int row)
		{
			IndentCount = Parent == null ? 0 : Parent.IndentCount + 1;
			tree.Rows.Insert(row, this);
			showChildren();
		}

		internal void Hide()
		{
			if (ListView == null)
			{
				return;
			}
			foreach (TreeListViewItem child in items)
			{
				child.Hide();
			}
			ListView.Items.Remove(this);
		}

		private void showChildren()
		{
			if (!ShowsChildren)
			{
				return;
			}
			int row = Index + 1;
			foreach (TreeListViewItem child in items)
			{
				child.Show((TreeListView)ListView, row);
				row = child.EndRow();
			}
		}

		private TreeListViewItem rowAt(int row)
		{
			if (ListView == null || row < 0 || row >= ListView.Items.Count)
			{
				return null;
			}
			return (TreeListViewItem)ListView.Items[row];
		}
	}

	/// <summary>
	/// ListView in Details view that shows TreeListViewItems as a tree. A double-click opens or
	/// closes a row; with LabelEdit a click on a cell of the selected row edits that cell.
	/// </summary>
	public class TreeListView : ListView
	{
		private TreeListViewItemCollection items;
		private Timer editTimer = new Timer();
		private TreeListViewItem clickedItem;
		private int clickedColumn;
		private Control editor;
		private TreeListViewItem editItem;
		private int editColumn;

		public new event TreeListViewBeforeLabelEditEventHandler BeforeLabelEdit;

		public new event TreeListViewLabelEditEventHandler AfterLabelEdit;

		public TreeListView()
		{
			View = View.Details;
			// A click on any cell selects its row.
			FullRowSelect = true;
			items = new TreeListViewItemCollection(this, null);
			// A single click edits only once it can no longer become a double-click.
			editTimer.Interval = SystemInformation.DoubleClickTime;
			editTimer.Tick += new EventHandler(editTimer_Tick);
		}

		public TreeListViewItemCollection.TreeListViewItemCollectionComparer Comparer { get; set; }

		public TreeListViewExpandMethod ExpandMethod { get; set; }

		/// <summary>
		/// Cells are edited by this control's editors; the ListView's own label editing stays off.
		/// </summary>
		public new bool LabelEdit { get; set; }

		/// <summary>
		/// Root rows.
		/// </summary>
		public new TreeListViewItemCollection Items
		{
			get { return items; }
		}

		public new SelectedTreeListViewItemCollection SelectedItems
		{
			get
			{
				List<TreeListViewItem> rows = new List<TreeListViewItem>();
				foreach (TreeListViewItem row in base.SelectedItems)
				{
					rows.Add(row);
				}
				return new SelectedTreeListViewItemCollection(rows);
			}
		}

		/// <summary>
		/// Shown rows, in view order.
		/// </summary>
		internal ListViewItemCollection Rows
		{
			get { return base.Items; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			editTimer.Stop();
			// Called before the click changes the selection.
			ListViewHitTestInfo hit = HitTest(e.X, e.Y);
			clickedItem = null;
			if (e.Button == MouseButtons.Left && e.Clicks == 1 && hit.Item != null && hit.Item.Selected && hit.SubItem != null)
			{
				clickedItem = (TreeListViewItem)hit.Item;
				clickedColumn = hit.Item.SubItems.IndexOf(hit.SubItem);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (LabelEdit && clickedItem != null)
			{
				editTimer.Start();
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			editTimer.Stop();
			TreeListViewItem item = (TreeListViewItem)GetItemAt(e.X, e.Y);
			if (item != null)
			{
				if (item.ShowsChildren)
				{
					item.Collapse();
				}
				else
				{
					item.Expand();
				}
			}
			base.OnMouseDoubleClick(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				editTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		private void editTimer_Tick(object sender, EventArgs e)
		{
			editTimer.Stop();
			if (clickedItem != null && clickedItem.ListView == this)
			{
				beginEdit(clickedItem, clickedColumn);
			}
		}

		/// <summary>
		/// Places the editor over the cell, unless a BeforeLabelEdit handler cancels.
		/// </summary>
		private void beginEdit(TreeListViewItem item, int column)
		{
			TreeListViewBeforeLabelEditEventArgs args = new TreeListViewBeforeLabelEditEventArgs(item, column);
			if (BeforeLabelEdit != null)
			{
				BeforeLabelEdit(this, args);
			}
			if (args.Cancel)
			{
				return;
			}

			editor = args.Editor != null ? args.Editor : new TextBox();
			editItem = item;
			editColumn = column;
			ListViewItem.ListViewSubItem cell = item.SubItems[column];
			editor.Bounds = column == 0 ? item.GetBounds(ItemBoundsPortion.Label) : cell.Bounds;
			ComboBox comboBox = editor as ComboBox;
			if (comboBox != null)
			{
				comboBox.SelectedIndex = comboBox.FindStringExact(cell.Text);
				comboBox.SelectionChangeCommitted += new EventHandler(editor_Commit);
			}
			else
			{
				editor.Text = cell.Text;
			}
			editor.KeyDown += new KeyEventHandler(editor_KeyDown);
			editor.Leave += new EventHandler(editor_Commit);
			Controls.Add(editor);
			editor.Focus();
		}

		private void editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				endEdit(e.KeyCode == Keys.Enter);
			}
		}

		private void editor_Commit(object sender, EventArgs e)
		{
			endEdit(true);
		}

		/// <summary>
		/// Removes the editor and raises AfterLabelEdit, with a null label when the edit was
		/// cancelled, as ListView does. A commit shows the new text in the cell.
		/// </summary>
		private void endEdit(bool commit)
		{
			Control edited = editor;
			if (edited == null)
			{
				return;
			}
			editor = null;
			if (AfterLabelEdit != null)
			{
				AfterLabelEdit(this, new TreeListViewLabelEditEventArgs(commit ? edited.Text : null));
			}
			if (commit)
			{
				editItem.SubItems[editColumn].Text = edited.Text;
			}
			Controls.Remove(edited);
			edited.Dispose();
			Focus();
		}
	}
}
