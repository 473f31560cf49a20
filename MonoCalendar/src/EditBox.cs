using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// A text box laid over an item to edit its text in place: Enter or leaving it keeps the text,
	/// Escape cancels; either way it hides and raises EditEnded once. An edit still open when
	/// another starts ends first as Enter ends it.
	/// </summary>
	public class EditBox : TextBox
	{
		public delegate void EndHandler(bool keep);

		public event EndHandler EditEnded;

		bool editing;

		public EditBox()
		{
			this.Visible = false;
			this.KeyDown += new KeyEventHandler(EditBoxKeyDown);
			this.Leave += new EventHandler(EditBoxLeave);
		}

		public void Edit(Rectangle bounds, string text)
		{
			EndEdit(true);
			this.Bounds = bounds;
			this.Text = text;
			this.Visible = true;
			editing = true;
			this.Focus();
			this.SelectAll();
		}

		private void EndEdit(bool keep)
		{
			if(!editing)
				return;
			editing = false;
			this.Visible = false;
			if(EditEnded != null)
				EditEnded(keep);
		}

		private void EditBoxKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter)
				EndEdit(true);
			else if(e.KeyCode == Keys.Escape)
				EndEdit(false);
		}

		private void EditBoxLeave(object sender, EventArgs e)
		{
			EndEdit(true);
		}
	}
}
