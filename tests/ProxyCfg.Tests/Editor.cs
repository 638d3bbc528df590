[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ProxyCfg.Tests
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using System.Xml;
	using PraesideoProxyCfg;

	/// <summary>
	/// Form1 shown on a copy of a configuration file, as the program opens it, with access to its
	/// private fields and handlers. Dispose resets the static state that Form1 keeps.
	/// </summary>
	internal sealed class Editor : IDisposable
	{
		private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public readonly Form1 Form;
		public readonly string FileName;

		/// <summary>
		/// Opens the shipped Config.XML, or the given text.
		/// </summary>
		public Editor(string xml = null)
		{
			FileName = NewFile(xml ?? File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.XML")));
			SetStatic("sConfigDocFileName", FileName);
			Form = new Form1();
			Form.Show();
			Application.DoEvents();
		}

		public static string NewFile(string xml)
		{
			string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".XML");
			File.WriteAllText(fileName, xml);
			return fileName;
		}

		public static bool Changed
		{
			get { return (bool)typeof(Form1).GetField("xmlConfigChanged", Members).GetValue(null); }
			set { SetStatic("xmlConfigChanged", value); }
		}

		public static void SetStatic(string field, object value)
		{
			typeof(Form1).GetField(field, Members).SetValue(null, value);
		}

		public XmlDocument Doc
		{
			get { return (XmlDocument)Get("m_XMLConfig"); }
		}

		public object Get(string field)
		{
			return typeof(Form1).GetField(field, Members).GetValue(Form);
		}

		/// <summary>
		/// The tree of a tab, with that tab brought to the front as a click on it does.
		/// </summary>
		public TreeListView Tree(string field)
		{
			TreeListView tree = (TreeListView)Get(field);
			((TabControl)tree.Parent.Parent).SelectedTab = (TabPage)tree.Parent;
			Application.DoEvents();
			return tree;
		}

		/// <summary>
		/// Calls a private method of Form1; menu handlers get (null, EventArgs.Empty).
		/// </summary>
		public object Call(string method, params object[] args)
		{
			MethodInfo info = typeof(Form1).GetMethod(method, Members);
			if (args.Length == 0 && info.GetParameters().Length == 2)
			{
				args = new object[] { null, EventArgs.Empty };
			}
			return info.Invoke(Form, args);
		}

		/// <summary>
		/// The row reached from a root row through child rows by their texts, each opened on the way
		/// as a double-click does.
		/// </summary>
		public static TreeListViewItem Row(TreeListView tree, params string[] path)
		{
			IEnumerable<TreeListViewItem> rows = tree.Items;
			TreeListViewItem row = null;
			foreach (string text in path)
			{
				if (row != null)
				{
					row.Expand();
				}
				row = rows.First(r => (r.Text ?? "") == text);
				rows = row.Items;
			}
			return row;
		}

		/// <summary>
		/// Rows in view order.
		/// </summary>
		public static IEnumerable<TreeListViewItem> Shown(ListView tree)
		{
			return tree.Items.Cast<TreeListViewItem>();
		}

		public static void DoubleClick(TreeListViewItem row)
		{
			System.Drawing.Rectangle bounds = row.Bounds;
			Protected(row.ListView, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, bounds.X + 4, bounds.Y + bounds.Height / 2, 0));
		}

		public static TreeListViewItem Select(TreeListViewItem row)
		{
			row.ListView.SelectedItems.Clear();
			row.Selected = true;
			return row;
		}

		/// <summary>
		/// Clicks a cell of the selected row as the mouse does and waits for the editor; null when
		/// none appears.
		/// </summary>
		public static Control Click(TreeListViewItem row, int column)
		{
			TreeListView tree = (TreeListView)row.ListView;
			Select(row);
			System.Drawing.Rectangle cell = row.SubItems[column].Bounds;
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 4, cell.Y + cell.Height / 2, 0);
			Protected(tree, "OnMouseDown", e);
			Protected(tree, "OnMouseUp", e);
			Pump(() => tree.Controls.Count > 0, SystemInformation.DoubleClickTime + 1000);
			return tree.Controls.Count > 0 ? tree.Controls[0] : null;
		}

		/// <summary>
		/// Edits a cell: the text is typed or chosen in the editor, then Enter (or Escape) is pressed;
		/// a drop-down commits on choosing.
		/// </summary>
		public static Control Edit(TreeListViewItem row, int column, string text, Keys key = Keys.Enter)
		{
			Control editor = Click(row, column);
			ComboBox comboBox = editor as ComboBox;
			if (comboBox != null)
			{
				comboBox.SelectedIndex = comboBox.FindStringExact(text);
				Protected(comboBox, "OnSelectionChangeCommitted", EventArgs.Empty);
			}
			else if (editor != null)
			{
				editor.Text = text;
				Protected(editor, "OnKeyDown", new KeyEventArgs(key));
			}
			return editor;
		}

		public static void Protected(object target, string method, object args)
		{
			target.GetType().GetMethod(method, Members, null, new[] { args.GetType() }, null).Invoke(target, new[] { args });
		}

		public static void Pump(Func<bool> until, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public void Dispose()
		{
			Application.ApplicationExit -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, "OnApplicationExit");
			Changed = false;
			SetStatic("sConfigDocFileName", "Config.XML");
			Form.Dispose();
			File.Delete(FileName);
		}
	}

	/// <summary>
	/// Answers the modal dialogs that appear while it lives, in order: a button's text for a
	/// message box, a path (or "Cancel") for a file dialog. Unlisted message boxes get their last
	/// button, unlisted file dialogs Cancel. The shown messages are kept.
	/// </summary>
	internal sealed class Answers : IDisposable
	{
		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		private readonly Queue<string> answers;
		public readonly List<string> Messages = new List<string>();

		public Answers(params string[] answers)
		{
			this.answers = new Queue<string>(answers);
			timer.Interval = 50;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
			{
				List<Control> controls = dialog.Controls.Cast<Control>().ToList();
				Button[] buttons = controls.OfType<Button>().Where(b => b.Visible).ToArray();
				string answer = answers.Count > 0 ? answers.Dequeue() : null;
				FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
				{
					Messages.Add((string)text.GetValue(dialog));
					(answer == null ? buttons.Last() : buttons.First(b => b.Text == answer)).PerformClick();
				}
				else if (answer == null || answer == "Cancel")
				{
					buttons.First(b => b.Text == "Cancel").PerformClick();
				}
				else
				{
					controls.First(c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).Text = answer;
					buttons.First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
				}
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
