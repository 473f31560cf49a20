using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CalraVio;

namespace CalWidget
{
	public enum CalendarStyle : int
	{
		Days = 0,
		Weeks = 1,
		Months = 2
	}

	/// <summary>
	/// Day, week and month views of the events of every visible calendar, drawn in each
	/// calendar's colour. A click on a day's header opens that day, a click on an event selects it
	/// and its calendar, a double-click on a free hour adds an event, on an event edits its title,
	/// and Delete removes the selected event.
	/// </summary>
	public class Calendar : MonoCalendar.OffScreenControl
	{
		const int headerHeight = 20;
		const int hoursWidth = 50;

		static Color[] palette = new Color[] {
			Color.FromArgb(255, 94, 163, 237),
			Color.FromArgb(255, 110, 190, 90),
			Color.FromArgb(255, 240, 150, 50),
			Color.FromArgb(255, 220, 80, 80),
			Color.FromArgb(255, 160, 100, 200),
			Color.FromArgb(255, 70, 180, 180)};

		ArrayList calendarData = new ArrayList();
		Hashtable texts = new Hashtable();
		// What the last paint drew, for the mouse: events, day headers and hour columns.
		ArrayList eventBoxes = new ArrayList();
		ArrayList headerBoxes = new ArrayList();
		ArrayList columnBoxes = new ArrayList();
		CalendarStyle style;
		DateTime date = DateTime.Now;
		uint firstDayOfWeek;
		int daysByWeek = 7;
		int startHour = 8;
		int endHour = 18;
		int timeFormat = 1;
		int alpha = 200;
		uint hoursViewed = 12;
		float hourHeight = 1;
		int colorIndex;
		Point mouseDownPoint;
		CalEvent selectedEvent;
		CalEvent editedEvent;
		VScrollBar scrollBar;
		MonoCalendar.EditBox editBox;

		public event EventHandler DateChanged;
		public new event EventHandler StyleChanged;
		public event EventHandler CalendarChanged;

		public Calendar()
		{
			texts["NewEvent"] = "New event";
			texts["DateFormatShort"] = "M/%d";
			texts["DateFormatNormal"] = "ddd %d";
			texts["DateFormatLong"] = "ddd, MMM %d";
			texts["DateFormatLong2"] = "dddd, MMMM %d";

			// The scroll bar's value is the first hour shown; LargeChange is the hours shown.
			scrollBar = new VScrollBar();
			scrollBar.Dock = DockStyle.Right;
			scrollBar.Minimum = 0;
			scrollBar.Maximum = 23;
			scrollBar.LargeChange = (int)hoursViewed;
			scrollBar.Value = startHour;
			scrollBar.ValueChanged += new EventHandler(ScrollBarValueChanged);
			this.Controls.Add(scrollBar);

			editBox = new MonoCalendar.EditBox();
			editBox.EditEnded += new MonoCalendar.EditBox.EndHandler(EditBoxEditEnded);
			this.Controls.Add(editBox);

			this.MouseDown += new MouseEventHandler(CalendarMouseDown);
			this.DoubleClick += new EventHandler(CalendarDoubleClick);
			this.KeyDown += new KeyEventHandler(CalendarKeyDown);
		}

		#region Properties
		/// <summary>
		/// Setting it in code raises nothing; only a click on a day raises StyleChanged.
		/// </summary>
		public CalendarStyle Style
		{
			set
			{
				style = value;
				scrollBar.Visible = (style != CalendarStyle.Months);
				UpdateCalendar();
			}
			get
			{
				return style;
			}
		}

		public DateTime Date
		{
			set
			{
				if(date == value)
					return;
				date = value;
				UpdateCalendar();
				OnDateChanged();
			}
			get
			{
				return date;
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

		/// <summary>
		/// The first working hour; the day and week views scroll to it.
		/// </summary>
		public int StartHour
		{
			set
			{
				startHour = value;
				ScrollTo(startHour);
				UpdateCalendar();
			}
			get
			{
				return startHour;
			}
		}

		public int EndHour
		{
			set
			{
				endHour = value;
				UpdateCalendar();
			}
			get
			{
				return endHour;
			}
		}

		/// <summary>
		/// 1 writes the hours as "13:00", 0 as "1 PM".
		/// </summary>
		public int TimeFormat
		{
			set
			{
				timeFormat = value;
				UpdateCalendar();
			}
			get
			{
				return timeFormat;
			}
		}

		/// <summary>
		/// The opacity of the events' fill, 0 to 255.
		/// </summary>
		public int Alpha
		{
			set
			{
				alpha = value;
				UpdateCalendar();
			}
			get
			{
				return alpha;
			}
		}

		/// <summary>
		/// The hours that fill the height of the day and week views, kept within 1 to 24.
		/// </summary>
		public uint HoursViewed
		{
			set
			{
				hoursViewed = Math.Max(1, Math.Min(value, 24));
				scrollBar.LargeChange = (int)hoursViewed;
				ScrollTo(scrollBar.Value);
				UpdateCalendar();
			}
			get
			{
				return hoursViewed;
			}
		}

		/// <summary>
		/// The CalData of every calendar, in the order they were added.
		/// </summary>
		public ArrayList CalendarData
		{
			get
			{
				return calendarData;
			}
		}
		#endregion Properties

		/// <summary>
		/// Sets a text the view shows: "NewEvent" titles new events; "DateFormatShort",
		/// "DateFormatNormal", "DateFormatLong" and "DateFormatLong2" write the days' headers.
		/// </summary>
		public void Translate(string key, string text)
		{
			texts[key] = text;
			UpdateCalendar();
		}

		public CalData NewCalData()
		{
			CalData cal = new CalData();
			cal.ColorBorder = palette[colorIndex % palette.Length];
			colorIndex++;
			calendarData.Add(cal);
			return cal;
		}

		public void RemoveCalendar(CalData cal)
		{
			calendarData.Remove(cal);
			selectedEvent = null;
			UpdateCalendar();
		}

		/// <summary>
		/// Adds a one-hour event on Date at StartHour and opens its title for editing.
		/// </summary>
		public void NewEvent()
		{
			AddEvent(date.Date.AddHours(startHour));
		}

		// call when the calendar must be updated
		public void UpdateCalendar()
		{
			Repaint();
		}

		protected override void PaintWidget(Graphics g)
		{
			eventBoxes.Clear();
			headerBoxes.Clear();
			columnBoxes.Clear();
			if(style == CalendarStyle.Months)
				PaintMonth(g);
			else
				PaintDays(g);
		}

		/// <summary>
		/// The first day shown and how many columns: Date alone; the week holding Date from
		/// FirstDayOfWeek, or Monday to Friday with five days a week; or the weeks of Date's month.
		/// </summary>
		public DateTime FirstDay(out int columns)
		{
			DateTime fd = date.Date;
			columns = 1;
			if(style == CalendarStyle.Days)
				return fd;
			if(style == CalendarStyle.Months)
				fd = fd.AddDays(-(fd.Day - 1));
			columns = (style == CalendarStyle.Weeks) ? daysByWeek : 7;
			// A five-day week always starts on Monday, whatever FirstDayOfWeek says.
			DayOfWeek first = (columns == 5) ? DayOfWeek.Monday : (DayOfWeek)firstDayOfWeek;
			for(int i = 0; i < 6 && fd.DayOfWeek != first; i++)
				fd = fd.AddDays(-1);
			return fd;
		}

		private int AreaWidth()
		{
			return ClientRectangle.Width - (scrollBar.Visible ? scrollBar.Width : 0);
		}

		private void ScrollTo(int hour)
		{
			scrollBar.Value = Math.Max(0, Math.Min(hour, 24 - (int)hoursViewed));
		}

		#region Paint
		private void PaintDays(Graphics g)
		{
			int columns;
			DateTime first = FirstDay(out columns);
			int width = AreaWidth();
			float colWidth = (float)(width - hoursWidth) / columns;
			int firstHour = scrollBar.Value;
			hourHeight = (float)(ClientRectangle.Height - headerHeight) / hoursViewed;
			Font f = new Font("Tahoma", 8);
			SolidBrush sb1 = new SolidBrush(Color.Black);
			Pen pen1 = new Pen(Color.FromArgb(255, 210, 210, 210));
			string format = HeaderFormat(g, f, first, columns, (int)colWidth);

			for(int h = firstHour; h < 24; h++) {
				float y = headerHeight + (h - firstHour) * hourHeight;
				// Working hours stay white; the rest is shaded.
				sb1.Color = (h >= startHour && h < endHour) ? Color.White : Color.FromArgb(255, 240, 240, 230);
				g.FillRectangle(sb1, hoursWidth, y, width - hoursWidth, hourHeight);
				g.DrawLine(pen1, 0, y, width, y);
				sb1.Color = Color.Black;
				string hour = DateTime.Today.AddHours(h).ToString((timeFormat == 1) ? "H:00" : "h tt");
				g.DrawString(hour, f, sb1, 2, y + 1);
			}

			for(int i = 0; i < columns; i++) {
				DateTime day = first.AddDays(i);
				int x = hoursWidth + (int)(i * colWidth);
				Rectangle column = new Rectangle(x, headerHeight, (int)colWidth, ClientRectangle.Height - headerHeight);
				PaintHeader(g, f, new Rectangle(x, 0, (int)colWidth, headerHeight), day, format);
				columnBoxes.Add(new Box(column, day, null, null));
				g.DrawLine(pen1, x, 0, x, ClientRectangle.Height);

				foreach(CalData cal in calendarData) {
					if(!cal.Visible)
						continue;
					foreach(CalEvent ev in cal.Events) {
						if(ev.Start >= day.AddDays(1) || ev.End <= day)
							continue;
						double start = Math.Max((ev.Start - day).TotalHours, 0) - firstHour;
						double end = Math.Min((ev.End - day).TotalHours, 24) - firstHour;
						float y1 = headerHeight + (float)Math.Max(start, 0) * hourHeight;
						float y2 = headerHeight + (float)end * hourHeight;
						if(y2 <= headerHeight)
							continue;
						PaintEvent(g, f, new Rectangle(x + 2, (int)y1, (int)colWidth - 4, Math.Max((int)(y2 - y1), 4)), ev, cal);
					}
				}
			}
			f.Dispose();
			sb1.Dispose();
			pen1.Dispose();
		}

		private void PaintMonth(Graphics g)
		{
			int columns;
			DateTime first = FirstDay(out columns);
			DateTime monthStart = date.Date.AddDays(-(date.Day - 1));
			int rows = ((monthStart - first).Days + DateTime.DaysInMonth(date.Year, date.Month) + 6) / 7;
			int width = AreaWidth();
			float colWidth = (float)width / 7;
			float rowHeight = (float)(ClientRectangle.Height - headerHeight) / rows;
			Font f = new Font("Tahoma", 8);
			SolidBrush sb1 = new SolidBrush(Color.FromArgb(255, 230, 230, 230));
			Pen pen1 = new Pen(Color.FromArgb(255, 210, 210, 210));

			g.FillRectangle(sb1, 0, 0, width, headerHeight);
			StringFormat stringf = new StringFormat();
			stringf.Alignment = StringAlignment.Center;
			sb1.Color = Color.Black;
			for(int i = 0; i < 7; i++) {
				g.DrawString(first.AddDays(i).ToString("dddd"), f, sb1,
					new RectangleF(i * colWidth, 3, colWidth, headerHeight - 3), stringf);
			}

			for(int i = 0; i < rows * 7; i++) {
				DateTime day = first.AddDays(i);
				int x = (int)((i % 7) * colWidth);
				int y = headerHeight + (int)((i / 7) * rowHeight);
				// Days of the other months are shaded; today's number is highlighted.
				if(day.Month != date.Month) {
					sb1.Color = Color.FromArgb(255, 245, 245, 245);
					g.FillRectangle(sb1, x, y, colWidth, rowHeight);
				}
				Rectangle number = new Rectangle(x, y, (int)colWidth, 15);
				if(day == DateTime.Today) {
					sb1.Color = Color.FromArgb(255, 94, 163, 237);
					g.FillRectangle(sb1, number);
				}
				sb1.Color = (day.Month == date.Month) ? Color.Black : Color.Gray;
				g.DrawString(day.Day.ToString(), f, sb1, x + 2, y + 1);
				headerBoxes.Add(new Box(number, day, null, null));
				g.DrawRectangle(pen1, x, y, colWidth, rowHeight);

				// The titles of the day's events, one line each, as many as fit.
				int line = y + 16;
				foreach(CalData cal in calendarData) {
					if(!cal.Visible)
						continue;
					foreach(CalEvent ev in cal.Events) {
						if(ev.Start >= day.AddDays(1) || ev.End <= day || line + 14 > y + rowHeight)
							continue;
						PaintEvent(g, f, new Rectangle(x + 2, line, (int)colWidth - 4, 13), ev, cal);
						line += 14;
					}
				}
			}
			f.Dispose();
			sb1.Dispose();
			pen1.Dispose();
		}

		/// <summary>
		/// The longest of the date formats in which every column's header fits its width.
		/// </summary>
		private string HeaderFormat(Graphics g, Font f, DateTime first, int columns, int width)
		{
			string format = "";
			foreach(string key in new string[] {"DateFormatLong2", "DateFormatLong", "DateFormatNormal", "DateFormatShort"}) {
				format = (string)texts[key];
				bool fits = true;
				for(int i = 0; i < columns; i++)
					fits = fits && g.MeasureString(first.AddDays(i).ToString(format), f).Width <= width;
				if(fits)
					break;
			}
			return format;
		}

		private void PaintHeader(Graphics g, Font f, Rectangle rect, DateTime day, string format)
		{
			SolidBrush sb1 = new SolidBrush(Color.FromArgb(255, 230, 230, 230));
			if(day == DateTime.Today)
				sb1.Color = Color.FromArgb(255, 94, 163, 237);
			g.FillRectangle(sb1, rect);
			string text = day.ToString(format);
			StringFormat stringf = new StringFormat();
			stringf.Alignment = StringAlignment.Center;
			sb1.Color = (day == DateTime.Today) ? Color.White : Color.Black;
			g.DrawString(text, f, sb1, new RectangleF(rect.X, rect.Y + 3, rect.Width, rect.Height - 3), stringf);
			sb1.Dispose();
			headerBoxes.Add(new Box(rect, day, null, null));
		}

		/// <summary>
		/// An event: a box in its calendar's colour at Alpha opacity, bordered and titled; the
		/// selected event has a thicker border.
		/// </summary>
		private void PaintEvent(Graphics g, Font f, Rectangle rect, CalEvent ev, CalData cal)
		{
			SolidBrush sb1 = new SolidBrush(Color.FromArgb(alpha, cal.ColorBorder));
			Pen pen1 = new Pen(cal.ColorBorder, (ev == selectedEvent) ? 3 : 1);
			g.FillRectangle(sb1, rect);
			g.DrawRectangle(pen1, rect);
			sb1.Color = Color.Black;
			// A box of one line cuts its title instead of wrapping it out of sight.
			StringFormat stringf = new StringFormat();
			if(rect.Height < 28)
				stringf.FormatFlags = StringFormatFlags.NoWrap;
			g.DrawString(ev.Summary, f, sb1, new RectangleF(rect.X + 2, rect.Y + 1, rect.Width - 4, rect.Height - 1), stringf);
			sb1.Dispose();
			pen1.Dispose();
			eventBoxes.Add(new Box(rect, ev.Start.Date, ev, cal));
		}
		#endregion Paint

		#region Events
		private Box BoxAt(ArrayList boxes, Point p)
		{
			// The last one drawn lies on top.
			for(int i = boxes.Count - 1; i >= 0; i--) {
				if(((Box)boxes[i]).Rect.Contains(p))
					return (Box)boxes[i];
			}
			return null;
		}

		private void CalendarMouseDown(object sender, MouseEventArgs e)
		{
			this.Focus();
			mouseDownPoint = new Point(e.X, e.Y);
			if(e.Button != MouseButtons.Left)
				return;

			Box box = BoxAt(eventBoxes, mouseDownPoint);
			if(box != null) {
				selectedEvent = box.Event;
				foreach(CalData cal in calendarData)
					cal.Selected = (cal == box.Cal);
				UpdateCalendar();
				if(CalendarChanged != null)
					CalendarChanged(this, EventArgs.Empty);
				return;
			}
			selectedEvent = null;

			box = BoxAt(headerBoxes, mouseDownPoint);
			if(box != null && style != CalendarStyle.Days) {
				Style = CalendarStyle.Days;
				Date = box.Day;
				if(StyleChanged != null)
					StyleChanged(this, EventArgs.Empty);
				return;
			}
			UpdateCalendar();
		}

		private void CalendarDoubleClick(object sender, EventArgs e)
		{
			Box box = BoxAt(eventBoxes, mouseDownPoint);
			if(box != null) {
				EditEvent(box.Event);
				return;
			}
			box = BoxAt(columnBoxes, mouseDownPoint);
			if(box != null) {
				int hour = scrollBar.Value + (int)((mouseDownPoint.Y - headerHeight) / hourHeight);
				AddEvent(box.Day.AddHours(hour));
			}
		}

		private void CalendarKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode != Keys.Delete || selectedEvent == null || editedEvent != null)
				return;
			foreach(CalData cal in calendarData)
				cal.Events.Remove(selectedEvent);
			selectedEvent = null;
			UpdateCalendar();
		}

		/// <summary>
		/// Adds a one-hour event to the selected calendar, scrolls to it and opens its title for
		/// editing. While none is selected, the first is selected and CalendarChanged raised, so
		/// that it is shown as a selected calendar always is.
		/// </summary>
		private void AddEvent(DateTime start)
		{
			if(calendarData.Count == 0)
				return;
			CalData cal = null;
			foreach(CalData c in calendarData) {
				if(c.Selected) {
					cal = c;
					break;
				}
			}
			if(cal == null) {
				cal = (CalData)calendarData[0];
				cal.Selected = true;
				if(CalendarChanged != null)
					CalendarChanged(this, EventArgs.Empty);
			}
			CalEvent ev = new CalEvent(start, start.AddHours(1), (string)texts["NewEvent"]);
			cal.Events.Add(ev);
			selectedEvent = ev;
			if(start.Hour < scrollBar.Value || start.Hour >= scrollBar.Value + hoursViewed)
				ScrollTo(start.Hour);
			UpdateCalendar();
			EditEvent(ev);
		}

		private void EditEvent(CalEvent ev)
		{
			foreach(Box box in eventBoxes) {
				if(box.Event == ev) {
					// An edit still open ends first, its text going to its own event.
					editBox.Edit(new Rectangle(box.Rect.X, box.Rect.Y, box.Rect.Width,
						Math.Max(box.Rect.Height, 20)), ev.Summary);
					editedEvent = ev;
					return;
				}
			}
		}

		private void EditBoxEditEnded(bool keep)
		{
			if(keep)
				editedEvent.Summary = editBox.Text;
			editedEvent = null;
			UpdateCalendar();
			this.Focus();
		}

		private void ScrollBarValueChanged(object sender, EventArgs e)
		{
			UpdateCalendar();
		}

		protected virtual void OnDateChanged()
		{
			if(DateChanged != null)
				DateChanged(this, EventArgs.Empty);
		}
		#endregion Events

		/// <summary>
		/// A place drawn on the view: an event of a calendar, or a day's header or column.
		/// </summary>
		class Box
		{
			public Rectangle Rect;
			public DateTime Day;
			public CalEvent Event;
			public CalData Cal;

			public Box(Rectangle rect, DateTime day, CalEvent ev, CalData cal)
			{
				Rect = rect;
				Day = day;
				Event = ev;
				Cal = cal;
			}
		}
	}
}
