using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MonoCalendar.ListView
{
	public delegate void ItemHandler(ListViewItem item);

	/// <summary>
	/// A row of the list: a check box, a swatch of Color and the Text.
	/// </summary>
	public class ListViewItem
	{
		internal ListView owner;
		bool isChecked;
		string text = "";
		Color color;
		object tag;

		/// <summary>
		/// Setting it in code repaints and raises nothing.
		/// </summary>
		public bool Checked
		{
			set
			{
				isChecked = value;
				if(owner != null)
					owner.Repaint();
			}
			get
			{
				return isChecked;
			}
		}

		public string Text
		{
			set
			{
				text = value;
				if(owner != null)
					owner.Repaint();
			}
			get
			{
				return text;
			}
		}

		public Color Color
		{
			set
			{
				color = value;
			}
			get
			{
				return color;
			}
		}

		public object Tag
		{
			set
			{
				tag = value;
			}
			get
			{
				return tag;
			}
		}
	}

	/// <summary>
	/// List of check box rows under a title; a click selects a row or flips its check box, a
	/// double-click edits its text in place.
	/// </summary>
	public class ListView : OffScreenControl
	{
		const int titleHeight = 20;
		const int rowHeight = 18;

		ItemList items;
		ListViewItem selected;
		ListViewItem editedItem;
		string title = "";
		EditBox editBox;

		public event ItemHandler OnCheckedChanged;
		public event ItemHandler OnAfterLabelEdit;
		public event EventHandler OnSelectedChanged;

		public ListView()
		{
			items = new ItemList(this);

			editBox = new EditBox();
			editBox.EditEnded += new EditBox.EndHandler(EditBoxEditEnded);
			this.Controls.Add(editBox);

			this.MouseDown += new MouseEventHandler(ListViewMouseDown);
			this.DoubleClick += new EventHandler(ListViewDoubleClick);
		}

		/// <summary>
		/// The rows; adding or removing one repaints the list.
		/// </summary>
		public ArrayList Items
		{
			get
			{
				return items;
			}
		}

		public string Title
		{
			set
			{
				title = value;
				Repaint();
			}
			get
			{
				return title;
			}
		}

		/// <summary>
		/// Selecting a different item, by click or by code, raises OnSelectedChanged.
		/// </summary>
		public ListViewItem Selected
		{
			set
			{
				if(selected == value)
					return;
				selected = value;
				Repaint();
				if(OnSelectedChanged != null)
					OnSelectedChanged(this, EventArgs.Empty);
			}
			get
			{
				return selected;
			}
		}

		/// <summary>
		/// Opens a text box over the selected item; Enter or leaving it keeps the text, Escape
		/// cancels.
		/// </summary>
		public void EditLabel()
		{
			int i = items.IndexOf(selected);
			if(i < 0)
				return;
			// An edit still open ends first, its text going to its own item.
			editBox.Edit(new Rectangle(34, titleHeight + i * rowHeight, ClientRectangle.Width - 34, rowHeight),
				selected.Text);
			editedItem = selected;
		}

		private void EditBoxEditEnded(bool keep)
		{
			if(keep && editedItem != null) {
				editedItem.Text = editBox.Text;
				if(OnAfterLabelEdit != null)
					OnAfterLabelEdit(editedItem);
			}
			this.Focus();
		}

		private void ListViewMouseDown(object sender, MouseEventArgs e)
		{
			this.Focus();
			int i = (e.Y - titleHeight) / rowHeight;
			if(e.Button != MouseButtons.Left || e.Y < titleHeight || i >= items.Count)
				return;
			ListViewItem item = (ListViewItem)items[i];
			// The check box fills the first 18 pixels of the row.
			if(e.X < 18) {
				item.Checked = !item.Checked;
				if(OnCheckedChanged != null)
					OnCheckedChanged(item);
			} else {
				Selected = item;
			}
		}

		private void ListViewDoubleClick(object sender, EventArgs e)
		{
			EditLabel();
		}

		protected override void PaintWidget(Graphics g)
		{
			Font f = new Font("Tahoma", 8, FontStyle.Bold);
			SolidBrush sb1 = new SolidBrush(Color.FromArgb(255, 230, 230, 230));

			g.FillRectangle(sb1, 0, 0, ClientRectangle.Width, titleHeight - 2);
			sb1.Color = Color.Black;
			g.DrawString(title, f, sb1, 4, 3);
			f.Dispose();
			f = new Font("Tahoma", 8);

			int y = titleHeight;
			foreach(ListViewItem item in items) {
				if(item == selected) {
					sb1.Color = Color.FromArgb(255, 158, 158, 158);
					g.FillRectangle(sb1, 0, y, ClientRectangle.Width, rowHeight);
				}
				ControlPaint.DrawCheckBox(g, 3, y + 3, 13, 13,
					item.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
				sb1.Color = item.Color;
				g.FillRectangle(sb1, 20, y + 3, 12, 12);
				sb1.Color = (item == selected) ? Color.White : Color.Black;
				g.DrawString(item.Text, f, sb1, 36, y + 3);
				y += rowHeight;
			}

			f.Dispose();
			sb1.Dispose();
		}

		/// <summary>
		/// The list of items, which repaints the ListView when an item is added or removed.
		/// </summary>
		class ItemList : ArrayList
		{
			ListView owner;

			public ItemList(ListView owner)
			{
				this.owner = owner;
			}

			public override int Add(object value)
			{
				((ListViewItem)value).owner = owner;
				int i = base.Add(value);
				owner.Repaint();
				return i;
			}

			public override void Remove(object value)
			{
				base.Remove(value);
				owner.Repaint();
			}
		}
	}
}
