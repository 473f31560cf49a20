using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// A control that draws itself into an off-screen bitmap, as MonthCalendar does, and paints
	/// that bitmap; PaintWidget draws the content.
	/// </summary>
	public abstract class OffScreenControl : Control
	{
		// off-screen bitmap related things
		private Bitmap _offBmp;

		protected OffScreenControl()
		{
			this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle (ControlStyles.UserPaint,            true);
			this.SetStyle (ControlStyles.DoubleBuffer,         true);
			this.SetStyle (ControlStyles.Selectable,           true);

			this.Resize += new EventHandler(OffScreenControlResize);
			this.Paint += new PaintEventHandler(OffScreenControlPaint);
		}

		protected abstract void PaintWidget(Graphics g);

		// draws everything into the off-screen bitmap and asks for a paint
		protected internal void Repaint()
		{
			if(ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
				return;
			if(_offBmp == null ||
				_offBmp.Height != ClientRectangle.Height ||
				_offBmp.Width != ClientRectangle.Width)
			{
				if(_offBmp != null)
					_offBmp.Dispose();
				_offBmp = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			}
			Graphics g = Graphics.FromImage(_offBmp);
			g.Clear(Color.White);
			PaintWidget(g);
			g.Dispose();
			Invalidate();
		}

		private void OffScreenControlResize(object sender, EventArgs e)
		{
			Repaint();
		}

		private void OffScreenControlPaint(object sender, PaintEventArgs e)
		{
			if(_offBmp != null)
				e.Graphics.DrawImage(_offBmp, 0, 0);
		}
	}
}
