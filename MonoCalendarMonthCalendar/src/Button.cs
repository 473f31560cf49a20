/*
 * Draws a small owner-painted push button for the calendar header: the face is rendered into an
 * off-screen bitmap and copied to the window, and Type picks a black up-arrow, down-arrow or
 * diamond glyph. A left mouse down marks it pressed, and moves while pressed track whether the
 * pointer is still inside. Each change re-renders the face in the pressed blue or idle gray.
 * Releasing the left button inside raises the class's own Click event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

namespace MonoCalendar.MonthCalendar
{
	internal class Button : Control
	{
		// off-screen bitmap related things
		private Bitmap _offBmp;

		/// <summary>
		/// Single pen reused for every gradient row, border line and glyph stroke; its Color is
		/// reassigned before each use.
		/// </summary>
		Pen pen1;

		/// <summary>
		/// Glyph chosen in PaintWidget: 1 an upward triangle, 3 a downward one, 2 a diamond; other
		/// values draw none.
		/// </summary>
		int type;
		/// <summary>
		/// Both must be true for the blue pressed look and for Click; mouseIn is tracked only while
		/// pressed.
		/// </summary>
		bool pressed, mouseIn;

		internal Button()
		{
			pen1 = new Pen (Color.Empty);

			// these are for double-buffering - Control ui widgets catching up with Forms
			this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle (ControlStyles.UserPaint,            true);
			this.SetStyle (ControlStyles.DoubleBuffer,         true); 
			this.SetStyle (ControlStyles.ResizeRedraw ,        true);
			this.SetStyle (ControlStyles.Opaque       ,        false);
			this.SetStyle (ControlStyles.ContainerControl,     true);

			InitializeComponent();

			this.Resize += new EventHandler(ButtonResize);
			this.Paint += new PaintEventHandler(ButtonPaint);
		}

		public int Type
		{
			set
			{
				type = value;
				Repaint2();
			}
			get
			{
				return type;
			}
		}
		
		/// <summary>
		/// Hides Control.Click; it is raised only from a left-button release that began on the
		/// button and ended inside it.
		/// </summary>
		public new event EventHandler Click;

		private void InitializeComponent()
		{
			this.Name = "Button";

			this.MouseUp += new MouseEventHandler(ButtonMouseUp);
			this.MouseMove += new MouseEventHandler(ButtonMouseMove);
			this.MouseDown += new MouseEventHandler(ButtonMouseDown);
		}

		#region Paint handlers

		private void ButtonResize(object sender, System.EventArgs e)
		{
			Repaint2();
		}

		private void ButtonPaint(object sender, PaintEventArgs e)
		{
			// paint UI
			e.Graphics.DrawImage(_offBmp, 0, 0);
		}

		// called to recreate new surface, and draw everything
		// -> should be done only when size changes
		private void Repaint2()
		{
			// make sure the client area is really big - .NET Framework 1.1, Beta version was sizing to zero
			if(ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
				return;
			// check if original bitmap was created, or user has resized the window
			if(_offBmp == null ||
				_offBmp.Height != ClientRectangle.Height ||
				_offBmp.Width != ClientRectangle.Width)
			{
				// also check if old buffer needs to be thrown away
				if(_offBmp != null)
					_offBmp.Dispose();
				// start a new double-buffer, and start rendering into it
				_offBmp = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			}
			Graphics g = Graphics.FromImage(_offBmp);
			g.Clear(Color.White);
			PaintWidget(g);
			g.Dispose();
			Paint2();
		}

		// called to tell windows we need an update
		private void Paint2()
		{
			// A missing or mis-sized buffer is rebuilt by Repaint2, which calls back here once the
			// sizes match.
			if(_offBmp == null ||
				_offBmp.Height != ClientRectangle.Height ||
				_offBmp.Width != ClientRectangle.Width)
			{
				Repaint2();
				return;
			}

			// sometimes, Repaint within this control itself is called too fast after Resize
			// avoid this...
			if(ClientRectangle.Width < 1 || ClientRectangle.Height < 1)
				return;
			Graphics g = Graphics.FromHwnd(this.Handle);
			g.DrawImage(_offBmp, 0, 0);
			g.Dispose();
		}
		#endregion Paint handlers

		#region Draw text
		private void DrawFillVGradient(Graphics g, Rectangle rect1, Color color1, Color color2)
		{
			for (int row = 0; row < rect1.Height; row++) {
				// Row 0 gets color1 and the last row color2, with integer steps between; for
				// height 8, row 3 gets color2 plus 4*(color1-color2)/7. Heights below 2 would
				// divide by zero, so callers pass 8 and 9.
				int colorR = color2.R + (rect1.Height - 1 - row) * (color1.R - color2.R)/ (rect1.Height - 1);
				int colorG = color2.G + (rect1.Height - 1 - row) * (color1.G - color2.G)/ (rect1.Height - 1);
				int colorB = color2.B + (rect1.Height - 1 - row) * (color1.B - color2.B)/ (rect1.Height - 1);

				pen1.Color = Color.FromArgb(255, colorR, colorG, colorB);
				g.DrawLine(pen1, rect1.Left, rect1.Top + row,
					rect1.Right - 1, rect1.Top + row);
			}
		}
		#endregion DRAW string

		#region PaintWidget
		private void PaintWidget(Graphics g)
		{
			// Upper band rows 0-7 shade from light down, and the lower band redraws row 7 and
			// shades back up through row 15, giving a bevel.
			Rectangle rect = new Rectangle( 0, 0, ClientRectangle.Width, 8 );

			if(mouseIn && pressed) 
				DrawFillVGradient(g, rect, Color.FromArgb(255, 208, 226, 245), Color.FromArgb(255, 104, 169, 234));
			else
				DrawFillVGradient(g, rect, Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 233, 233, 233));

			rect = new Rectangle( 0, 7, ClientRectangle.Width, 9 );

			if(mouseIn && pressed) 
				DrawFillVGradient(g, rect, Color.FromArgb(255, 104, 169, 234), Color.FromArgb(255, 187, 252, 255));
			else
				DrawFillVGradient(g, rect, Color.FromArgb(255, 233, 233, 233), Color.FromArgb(255, 255, 255, 255));

			
			if(mouseIn && pressed) 
				pen1.Color = Color.FromArgb(255, 102, 147, 192);
			else
				pen1.Color = Color.FromArgb(255, 178, 178, 178);
			g.DrawLine(pen1, ClientRectangle.Width-1, 0, ClientRectangle.Width-1, 15);
			// Row 16 is the last pixel row of the 17-pixel height the calendar gives each button.
			g.DrawLine(pen1, 0, 16, ClientRectangle.Width, 16);
			
			pen1.Color = Color.FromArgb(255, 0, 0, 0);
			
			// Glyphs centre on this column and widen by one pixel per side per row; type 1 reaches
			// 9 pixels wide at row 10.
			int mR  = ClientRectangle.Width/2;
			switch(type) {
				case 1:
					g.DrawLine(pen1, mR, 6, mR, 7);
					g.DrawLine(pen1, mR-1, 7, mR+1, 7);
					g.DrawLine(pen1, mR-2, 8, mR+2, 8);
					g.DrawLine(pen1, mR-3, 9, mR+3, 9);
					g.DrawLine(pen1, mR-4, 10, mR+4, 10);
					break;
				case 3:
					g.DrawLine(pen1, mR, 10, mR, 9);
					g.DrawLine(pen1, mR-1, 9, mR+1, 9);
					g.DrawLine(pen1, mR-2, 8, mR+2, 8);
					g.DrawLine(pen1, mR-3, 7, mR+3, 7);
					g.DrawLine(pen1, mR-4, 6, mR+4, 6);
					break;
				case 2:
					g.DrawLine(pen1, mR, 5, mR, 6);
					g.DrawLine(pen1, mR-1, 6, mR+1, 6);
					g.DrawLine(pen1, mR-2, 7, mR+2, 7);
					g.DrawLine(pen1, mR-3, 8, mR+3, 8);

					g.DrawLine(pen1, mR-2, 9, mR+2, 9);
					g.DrawLine(pen1, mR-1, 10, mR+1, 10);
					g.DrawLine(pen1, mR, 11, mR, 10);
					break;
			}
		}
		#endregion PaintWIdget

		// handle mouse events
		
		#region mouse events

		private void ButtonMouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button ==  MouseButtons.Left) {
				pressed = true;
				mouseIn = true;
				Repaint2();
			}
		}

		private void ButtonMouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button ==  MouseButtons.Left) {
				if(pressed && mouseIn) 
					OnClick();
				pressed = false;
				Repaint2();
			}
		}

		private void ButtonMouseMove(object sender, MouseEventArgs e)
		{
			if(pressed) {
				// Points on the Width and Height edges count as inside; only crossing the boundary
				// repaints.
				if(e.X < 0 || e.Y < 0 ||
					e.Y > ClientRectangle.Height || e.X > ClientRectangle.Width)
				{
					if(mouseIn) {
						mouseIn = false;
						Repaint2();
					}
				} else if(!mouseIn){
					mouseIn = true;
					Repaint2();
				}
			}
		}

		#endregion mouse events

		#region events
		protected virtual void OnClick(){
			if(Click != null)
				Click (this, EventArgs.Empty);
		}
		#endregion events
	}
}
