/*
 * Renders a stack of month grids under three header buttons and hit-tests clicks on day cells.
 * Drawing goes through Repaint2, which renders every month from firstDate until one overruns the
 * bottom edge into an off-screen bitmap and copies it to the window. PaintWidget then sets
 * MonthsViewed and VisibleHeight from how many months fit and raises SizeHeightChanged. Column
 * positions in limits come from the resize handler, and the highlighted range comes from
 * RecalculateDateLimits according to Style, date and DaysByWeek. The Less and More buttons move
 * firstDate by one month; a clicked day or the Today button sets date and raises DateChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;

namespace MonoCalendar.MonthCalendar
{
	public class MonthCalendar : Control
	{
		// off-screen bitmap related things
		private Bitmap _offBmp;


		Pen pen1;
		SolidBrush sb1;
		/// <summary>
		/// Compared with (uint)DayOfWeek, Sunday being 0; starts from a new DateTimeFormatInfo,
		/// which is culture-invariant and so Sunday.
		/// </summary>
		uint firstDayOfWeek;
		/// <summary>
		/// Month drawn at the top; the Date setter stores a 1st of month here and the Less and More
		/// buttons step it by whole months.
		/// </summary>
		DateTime firstDate;
		/// <summary>
		/// Inclusive bounds of the highlighted days, set only by RecalculateDateLimits.
		/// </summary>
		DateTime firstDateStyle;
		DateTime lastDateStyle;
		int monthsViewed = 1;
		/// <summary>
		/// Category view restricts how many days are visible at once, based on this value
		/// </summary>
		int daysByWeek = 7;
		DateTime date;
		int visibleHeight;
		/// <summary>
		/// Right x of each day column, set on resize: numbers are right-aligned at limits[i]+7 and
		/// cell tiles span limits[i]-11 to limits[i]+8.
		/// </summary>
		int[] limits = new int[7];
		int oldHeight;
		/// <summary>
		/// While set, the partly fitting bottom month stays drawn, VisibleHeight snaps to the
		/// nearer whole-month height and SizeHeightChanged is held back.
		/// </summary>
		bool sizing;
		MonthCalendarStyle style;

		Button buttonLess;
		Button buttonMore;
		Button buttonToday;

		public MonthCalendar()
		{
			pen1 = new Pen (Color.Empty);
			sb1 = new SolidBrush(Color.Empty);

			// these are for double-buffering - Control ui widgets catching up with Forms
			this.SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle (ControlStyles.UserPaint,            true);
			this.SetStyle (ControlStyles.DoubleBuffer,         true); 
			this.SetStyle (ControlStyles.ResizeRedraw ,        true);
			this.SetStyle (ControlStyles.Opaque       ,        false);
			this.SetStyle (ControlStyles.ContainerControl,     true);
			
			System.Globalization.DateTimeFormatInfo dtf = new System.Globalization.DateTimeFormatInfo();
			firstDayOfWeek = (uint)dtf.FirstDayOfWeek;
		
			buttonMore = new Button();
			buttonToday = new Button();
			buttonLess = new Button();

			//buttonLess
			buttonLess.Type = 1;
			//buttonMore
			buttonMore.Type = 3;
			//buttonToday
			buttonToday.Type = 2;
			
			this.Controls.Add(buttonMore);
			this.Controls.Add(buttonToday);
			this.Controls.Add(buttonLess);
			
			buttonToday.Click += new EventHandler(ButtonTodayClick);
			buttonMore.Click += new EventHandler(ButtonMoreClick);
			buttonLess.Click += new EventHandler(ButtonLessClick);

			this.Resize += new EventHandler(MonthCalendarResize);
			this.MouseDown += new MouseEventHandler(MonthCalendarMouseDown);
			this.Paint += new PaintEventHandler(MonthCalendarPaint);

			date = DateTime.Now;
		}

		public int MonthsViewed
		{
			set
			{
				// PaintWidget overwrites this on every full repaint with the number of months that
				// fit.
				if(value <= 0) {
					monthsViewed = 1;
				} else {
					monthsViewed = value;
				}
			}
			get
			{
				return monthsViewed;
			}
		}

		public uint FirstDayOfWeek
		{
			set
			{
				firstDayOfWeek = value;
				UpdateCalendar();
			}
			get
			{
				return firstDayOfWeek;
			}
		}

		public int VisibleHeight
		{
			get
			{
				return visibleHeight;
			}
			set
			{
				visibleHeight = value;
			}
		}

		public DateTime Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value.Date;
				// Brings the date's month into view when it is not among the months shown.
				if(date < firstDate || date >= firstDate.AddMonths(monthsViewed)) {
					firstDate = new DateTime(date.Year, date.Month, 1);
				}
				UpdateCalendar();
			}
		}

		public int OldHeight
		{
			get
			{
				return oldHeight;
			}
			set
			{
				oldHeight = value;
			}
		}

		public bool Sizing
		{
			get
			{
				return sizing;
			}
			set
			{
				sizing = value;
				Repaint2();
			}
		}

		public MonthCalendarStyle Style
		{
			set
			{
				style = value;
				UpdateCalendar();
			}
			get
			{
				return style;
			}
		}

		public int DaysByWeek
		{
			set
			{
				daysByWeek = value;
				UpdateCalendar();
			}
			get
			{
				return daysByWeek;
			}
		}

		#region Events
		
		public event EventHandler DateChanged;

		public event EventHandler SizeHeightChanged;

		#endregion Events
		
		#region SizingEvents
		private void MonthCalendarResize(object sender, System.EventArgs e)
		{
			if(ClientRectangle.Width == 0 || ClientRectangle.Height == 0)
				return;
			int size = ClientRectangle.Width-14;
			for(int i = 0; i <= 6; i++) {
				// Sevenths of Width-14; for a width of 154, limits runs 20, 40, ... 140.
				limits[i] = size*(i+1)/7;
			}
			
			int buttonPosition = ClientRectangle.Width/3 + 1;
			int buttonPosition2 = ClientRectangle.Width*2/3;
			int buttonY = 0;
			int buttonHeight= 17;

			buttonLess.SetBounds(0, buttonY, buttonPosition, buttonHeight);
			buttonToday.SetBounds(buttonPosition, buttonY, buttonPosition2 - buttonPosition, buttonHeight);
			buttonMore.SetBounds(buttonPosition2, buttonY, ClientRectangle.Width - buttonPosition2, buttonHeight);

			Repaint2();
		}
		#endregion SizingEvents

		#region Paint handlers
		private void MonthCalendarPaint(object sender, PaintEventArgs e)
		{
			// paint UI
			e.Graphics.DrawImage(_offBmp, 0, 0);
		}

		private int isClickInDate(DateTime date, int y, int mouseX, int mouseY)
		{
			int i;
			// Walks the same layout as PaintMonth: 15 pixels of month title, 19 of weekday
			// letters, 18 per week row.
			int start_y = y + 15; //Month text
			DateTime ii = date;
			
			ii = ii.AddDays(-(ii.Day-1));
			for(i = 0; i <= 6; i++) {
				if((uint)ii.AddDays(i).DayOfWeek == firstDayOfWeek)
					break;
			}
			// Turns the offset to the first week-start day into the column of the 1st; with Sunday
			// first and a month starting Wednesday, the loop stops at 4 and (14-4)%7 gives column
			// 3.
			i = (-i+14)%7;
			start_y += 19; // Weekday text
			
			int start_x;
			int end_x;
			// main tile loop
			while(true) {
				if(i == 0)
					start_x = 5;
				else
					start_x = limits[i]-11;
				if(i == 6)
					end_x = ClientRectangle.Width -5;
				else
					end_x = limits[i]+8;
				
				// Hit boxes are 19 pixels tall inclusive, and the outer columns reach to 5 pixels
				// from the control edges.
				if((start_y <= mouseY)&&((start_y+18) >= mouseY) &&
					(start_x <= mouseX)&&(end_x >= mouseX)) 
				{
					// Sets the field, not the Date property, so firstDate and the highlight stay
					// as they are and no repaint happens here.
					this.date = ii;
					OnDateChanged();

					return -1;
				}
				
				ii = ii.AddDays(1); //Tile advancement
				if(ii.Day == 1) {
					break;
				}
				
				i++;
				if(i > 6) {
					
					start_y += 18; //New row tile
					i = 0;
				}
			}

			// Block height, equal to PaintMonth's: five week rows give 15+19+4*18+26 = 132, six
			// give 150.
			return start_y - y + 26;
		}

		private void MonthCalendarMouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button ==  MouseButtons.Left) {
				// The first block starts 23 pixels down, below the header buttons; a returned -1
				// means a day was hit and stops the walk.
				int start_y = 23; //Month day top gap
				DateTime ii = firstDate;
				for(int month = 0; month < monthsViewed; month++) {
					int t = isClickInDate(ii, start_y, e.X, e.Y);
					if(t == -1) {
						return;
					}
					start_y += t;
					ii = ii.AddMonths(1);
				}
			}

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
			// Draws straight onto the window so the change shows without waiting for a Paint
			// message.
			Graphics g = Graphics.FromHwnd(this.Handle);
			g.DrawImage(_offBmp, 0, 0);
			g.Dispose();
		}
		#endregion Paint handlers

		// call when the calendar must be updated
		public void UpdateCalendar()
		{
			RecalculateDateLimits();
			Repaint2();
		}

		private void RecalculateDateLimits()
		{
			DateTime fd;
			DateTime ld;

			switch(style) {
				case MonthCalendarStyle.Week:
					fd = date;
					for(int i = 0; i < 7; i++) {
						// Steps back up to six days to the week's start, Monday when five days are
						// shown, otherwise FirstDayOfWeek; for a Thursday with DaysByWeek 5, the
						// range is Monday to Friday.
						fd = date.AddDays(-i);
						if(daysByWeek == 5) {
							if(fd.DayOfWeek == DayOfWeek.Monday)
								break;
						} else {
							if((uint)fd.DayOfWeek == firstDayOfWeek)
								break;
						}
					}
					ld = fd.AddDays(daysByWeek - 1);
					break;
				case MonthCalendarStyle.Month:
					// From the 1st, adding a month and subtracting that date's day number lands on
					// the last day of date's month.
					fd = date.AddDays(-(date.Day-1));
					ld = fd.AddMonths(1);
					ld = ld.AddDays(-ld.Day);
					break;
				// Day style, and any other value, highlights date alone.
				default:
					ld = date;
					fd = date;
					break;
			}
			
			// Moves the end to one second before midnight after ld, so any time on the last day
			// still falls in the range. date carries the time of day when it is set from Now (at
			// creation, by the Today button), so both ends are taken from their days' midnights.
			firstDateStyle = fd.Date;
			lastDateStyle = ld.Date.AddDays(1).AddSeconds(-1);
		}

		private void PaintBG(Graphics g, int pos, int begin, int end, Color color)
		{
			sb1.Color = color;
			pen1.Color = color;
			int start_x;
			// The row ends at columns 0 and 6 get small stepped rectangles and lines that round
			// the band's corners.
			if(begin == 0) {
				start_x = 10;
				g.FillRectangle(sb1, 8, pos, 2, 14); //Tile before curves
				g.FillRectangle(sb1, 6, pos+1, 2, 12);
				g.DrawLine(pen1, 5, pos+3, 5, pos+10);
				g.DrawLine(pen1, 4, pos+5, 4, pos+8);
			} else {
				start_x = limits[begin]-11;
			}
			
			int end_x;
			if(end == 6) {
				end_x = ClientRectangle.Width -10;
				g.FillRectangle(sb1, ClientRectangle.Width-10, pos, 2, 14); //Tile before curves
				g.FillRectangle(sb1, ClientRectangle.Width-8, pos+1, 2, 12);
				g.DrawLine(pen1, ClientRectangle.Width-6, pos+3, ClientRectangle.Width-6, pos+10);
				g.DrawLine(pen1, ClientRectangle.Width-5, pos+5, ClientRectangle.Width-5, pos+8);
			} else {
				end_x = limits[end]+8;
			}
			g.FillRectangle(sb1, start_x, pos-1, end_x-start_x, 16); //Tile middle
		}
		#region PaintMonth

		private int PaintMonth(Graphics g, DateTime date, int y)
		{
			int i;
			int start_y = y;
			DateTime ii = date;
			Font f = new Font("Tahoma", 8, FontStyle.Bold);
			StringFormat stringf = new StringFormat();

			stringf.Alignment = StringAlignment.Center;
			sb1.Color = Color.FromArgb(255, 0, 0, 0);
			g.DrawString(ii.ToString("MMMM yyyy"), f, sb1,
						ClientRectangle.Width/2, start_y, stringf);

			for(i = 0; i <= 6; i++) {
				if((uint)ii.AddDays(i).DayOfWeek == firstDayOfWeek)
					break;
			}

			start_y += 15; // Month text
			
			for(int column = 0; column <= 6; column++) {
				// First letter of the abbreviated day name in the current culture, starting from
				// the first week-start day on or after the given date.
				g.DrawString(ii.AddDays(i+column).ToString("ddd").ToCharArray()[0].ToString().ToUpper(), f, sb1, limits[column], 
												start_y, stringf);
			}
			f.Dispose();
			f = new Font("Tahoma", 8); // Weekday text
			stringf.Alignment = StringAlignment.Far;
			
			ii = ii.AddDays(-(ii.Day-1));
			for(i = 0; i <= 6; i++) {
				if((uint)ii.AddDays(i).DayOfWeek == firstDayOfWeek) {
					break;
				}
			}
			i = (-i+14)%7;
			start_y += 19; // Weekday text
			
			bool rowPainted = false;
			while(true) {
				if(!rowPainted) {
					// Each new week row gets a full-width light gray band first; selection and
					// today tiles are painted over it per cell.
					PaintBG(g, start_y, 0, 6, Color.FromArgb(255, 230, 230, 230));
					rowPainted = true;
				}

				if((firstDateStyle <= ii)&&(lastDateStyle >= ii)) {
					PaintBG(g, start_y, i, i, Color.FromArgb(255, 158, 158, 158));
					sb1.Color = Color.FromArgb(255, 255, 255, 255);
				} else {
					sb1.Color = Color.FromArgb(255, 0, 0, 0);
				}
			
				// Today's blue tile goes over any selection tile, and the text color chosen above
				// is restored for the number.
				if(ii.ToString("yyyyMMdd") == DateTime.Now.ToString("yyyyMMdd")) {
					Color cc = sb1.Color;
					PaintBG(g, start_y, i, i, Color.FromArgb(255, 94, 163, 237));
					sb1.Color = cc;
				}
				g.DrawString(ii.Day.ToString(), f, sb1, limits[i]+7, 
									start_y, stringf);
				
				ii = ii.AddDays(1); //Tile advancement
				if(ii.Day == 1)
					break;
				
				i++;
				if(i > 6) {
					rowPainted = false;
					start_y += 18; //New row tile
					i = 0;
				}
			}
			
			f.Dispose();
			stringf.Dispose();
			return start_y - y + 26;
		}
		#endregion PaintMonth
		
		#region PaintWidget
		private void PaintWidget(Graphics g)
		{
			//Widget
			int cur_y = 23;
			int monthsDrawed = 0;
			int blackgap_y = 173;
			int start_y = 0;
			int lastMonth_y = 0;
			DateTime ii = firstDate;
			// Draws months while the next would start within the client height, so the last one
			// drawn overruns the bottom.
			while(cur_y <= ClientRectangle.Height) {
				monthsDrawed++;
				start_y = blackgap_y;
				// Height for monthsDrawed months: 23 for the buttons, 150 for the first month, 132
				// for each further; start_y holds the figure for one month fewer. With three
				// months drawn, start_y is 305 and blackgap_y 437.
				blackgap_y = (monthsDrawed-1)*132 + 150 + 23; //132 + 150
				lastMonth_y = cur_y;
				cur_y += PaintMonth(g, ii, cur_y);
				ii = ii.AddMonths(1);
			}
			if(lastMonth_y != 0) {
				// Blanks the month started last, which did not fit, unless sizing.
				if(!sizing) {
					sb1.Color = Color.FromArgb(255, 255, 255, 255);
					g.FillRectangle(sb1, 0, lastMonth_y, ClientRectangle.Width, 
						ClientRectangle.Height-lastMonth_y);
				}
			}
			oldHeight = visibleHeight;
			if(sizing) {
				//Widget size for sizing
				if(Math.Abs(ClientRectangle.Height-start_y) 
					< 
					Math.Abs(ClientRectangle.Height-blackgap_y))
				{
					visibleHeight = start_y;
				}
				else
				{
					visibleHeight = blackgap_y;
				}
			}
			else
			{
				visibleHeight = start_y;
			}
			// Only whole months count; a single drawn month gives 0, which the setter raises to 1.
			MonthsViewed = monthsDrawed-1;
			if(oldHeight != visibleHeight && !sizing)
				OnSizeHeightChanged();
		}
		#endregion PaintWidget
		#region buttons
		private void ButtonTodayClick(object sender, System.EventArgs e)
		{
			// Stores the time of day too and leaves firstDate alone, so the view neither scrolls
			// nor repaints here.
			this.date = DateTime.Now;
			OnDateChanged();
		}

		private void ButtonMoreClick(object sender, System.EventArgs e)
		{
			// Repaint2 draws from the new firstDate; the highlighted range is not recomputed.
			firstDate = firstDate.AddMonths(1);
			Repaint2();
		}

		private void ButtonLessClick(object sender, System.EventArgs e)
		{
			firstDate = firstDate.AddMonths(-1);
			Repaint2();
		}
		#endregion buttons

		#region events
		protected virtual void OnDateChanged(){
			if(DateChanged != null)
				DateChanged (this, EventArgs.Empty);
		}

		protected virtual void OnSizeHeightChanged(){
			if(SizeHeightChanged != null)
				SizeHeightChanged (this, EventArgs.Empty);
		}
		#endregion events
	}

	#region MonthCalendarStyle

	/// <summary>
	/// Chooses what RecalculateDateLimits highlights: Day the date alone, Week a run of DaysByWeek
	/// days, Month the whole month.
	/// </summary>
	public enum MonthCalendarStyle : int
	{
		Day = 0,
		Week = 1,
		Month = 2
	}
	#endregion
}
