using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace CalraVio
{
	/// <summary>
	/// A calendar: its name, colour, state in the views and events, read from and written to an
	/// iCalendar (.ics) file.
	/// </summary>
	public class CalData
	{
		string calendarName = "";
		Color colorBorder;
		bool selected;
		bool visible = true;
		ArrayList events = new ArrayList();
		// The seconds in a week, day, hour, minute and second, the units of a DURATION.
		static int[] unitSeconds = new int[] {604800, 86400, 3600, 60, 1};

		public string CalendarName
		{
			set
			{
				calendarName = value;
			}
			get
			{
				return calendarName;
			}
		}

		public Color ColorBorder
		{
			set
			{
				colorBorder = value;
			}
			get
			{
				return colorBorder;
			}
		}

		public bool Selected
		{
			set
			{
				selected = value;
			}
			get
			{
				return selected;
			}
		}

		public bool Visible
		{
			set
			{
				visible = value;
			}
			get
			{
				return visible;
			}
		}

		/// <summary>
		/// The CalEvent items of the calendar.
		/// </summary>
		public ArrayList Events
		{
			get
			{
				return events;
			}
		}

		/// <summary>
		/// Reads the calendar's name (X-WR-CALNAME, else the file's name) and its VEVENTs with
		/// UID, DTSTART, DTEND, DURATION and SUMMARY; anything else in the file, components
		/// nested in an event (such as VALARM) among them, is passed over.
		/// </summary>
		public void LoadICS(string path)
		{
			calendarName = Path.GetFileNameWithoutExtension(path);

			// Unfolds the lines: a line break followed by a space or a tab continues the line.
			string text = File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\n");
			text = text.Replace("\n ", "").Replace("\n\t", "");

			CalEvent ev = null;
			bool endSet = false;
			bool allDay = false;
			TimeSpan duration = TimeSpan.Zero;
			bool durationSet = false;
			// How deep the line lies in components nested in the event.
			int nested = 0;
			foreach (string line in text.Split('\n'))
			{
				string name, param, value;
				SplitLine(line, out name, out param, out value);

				switch (name)
				{
					case "X-WR-CALNAME":
						calendarName = Unescape(value);
						break;
					case "BEGIN":
						if (ev != null)
						{
							nested++;
						}
						else if (value.ToUpper() == "VEVENT")
						{
							ev = new CalEvent(DateTime.Today, DateTime.Today, "");
							endSet = false;
							allDay = false;
							durationSet = false;
						}
						break;
					case "END":
						if (nested > 0)
						{
							nested--;
						}
						else if (value.ToUpper() == "VEVENT" && ev != null)
						{
							// Without DTEND an event lasts its DURATION, else an hour, or the day
							// for a DATE start.
							if (!endSet)
							{
								ev.End = durationSet ? ev.Start + duration
									: allDay ? ev.Start.AddDays(1) : ev.Start.AddHours(1);
							}
							events.Add(ev);
							ev = null;
						}
						break;
				}

				if (ev == null || nested > 0)
				{
					continue;
				}

				switch (name)
				{
					case "UID":
						ev.UID = value;
						break;
					case "SUMMARY":
						ev.Summary = Unescape(value);
						break;
					case "DTSTART":
						ev.Start = ParseDate(param, value, out allDay);
						break;
					case "DTEND":
						bool endAllDay;
						ev.End = ParseDate(param, value, out endAllDay);
						endSet = true;
						break;
					case "DURATION":
						duration = ParseDuration(value);
						durationSet = true;
						break;
				}
			}
		}

		public void SaveICS(string path)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("BEGIN:VCALENDAR\r\n");
			sb.Append("VERSION:2.0\r\n");
			sb.Append("PRODID:-//MonoCalendar//MonoCalendar//EN\r\n");
			sb.AppendFormat("X-WR-CALNAME:{0}\r\n", Escape(calendarName));
			string stamp = FormatDate(DateTime.Now);
			foreach (CalEvent ev in events)
			{
				sb.Append("BEGIN:VEVENT\r\n");
				sb.AppendFormat("UID:{0}\r\n", ev.UID);
				sb.AppendFormat("DTSTAMP:{0}\r\n", stamp);
				sb.AppendFormat("DTSTART:{0}\r\n", FormatDate(ev.Start));
				sb.AppendFormat("DTEND:{0}\r\n", FormatDate(ev.End));
				sb.AppendFormat("SUMMARY:{0}\r\n", Escape(ev.Summary));
				sb.Append("END:VEVENT\r\n");
			}
			sb.Append("END:VCALENDAR\r\n");
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Splits "NAME;PARAM=X:value" at the first colon outside quotes.
		/// </summary>
		private static void SplitLine(string line, out string name, out string param, out string value)
		{
			bool quoted = false;
			int colon = -1;
			for (int i = 0; i < line.Length && colon < 0; i++)
			{
				if (line[i] == '"')
					quoted = !quoted;
				else if (line[i] == ':' && !quoted)
					colon = i;
			}
			if (colon < 0)
			{
				name = param = value = "";
				return;
			}
			value = line.Substring(colon + 1);
			name = line.Substring(0, colon);
			param = "";
			int semicolon = name.IndexOf(';');
			if (semicolon >= 0)
			{
				param = name.Substring(semicolon + 1).ToUpper();
				name = name.Substring(0, semicolon);
			}
			name = name.ToUpper();
		}

		/// <summary>
		/// Reads a DATE (yyyyMMdd) or a DATE-TIME, in UTC when it ends in Z, else taken as local
		/// time (a TZID is taken as local time too).
		/// </summary>
		private static DateTime ParseDate(string param, string value, out bool allDay)
		{
			value = value.Trim();
			allDay = (param.IndexOf("VALUE=DATE") >= 0 && param.IndexOf("VALUE=DATE-TIME") < 0)
				|| value.Length == 8;
			if (allDay)
			{
				return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture);
			}
			if (value.EndsWith("Z"))
			{
				return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
			}
			return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads a duration such as "PT1H30M", "P1DT2H" or "P2W" (weeks, days, hours, minutes,
		/// seconds), negative when it starts with "-".
		/// </summary>
		private static TimeSpan ParseDuration(string value)
		{
			value = value.Trim().ToUpper();
			TimeSpan span = TimeSpan.Zero;
			int number = 0;
			foreach (char c in value)
			{
				if (Char.IsDigit(c))
				{
					number = number * 10 + (c - '0');
					continue;
				}
				// A unit letter ends a number; "P" and "T" only start a part.
				int unit = "WDHMS".IndexOf(c);
				if (unit >= 0)
				{
					span += TimeSpan.FromSeconds((double)number * unitSeconds[unit]);
				}
				number = 0;
			}
			return value.StartsWith("-") ? span.Negate() : span;
		}

		private static string FormatDate(DateTime date)
		{
			return date.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
				.Replace("\r\n", "\\n").Replace("\n", "\\n");
		}

		private static string Unescape(string text)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\' && i + 1 < text.Length)
				{
					i++;
					sb.Append((text[i] == 'n' || text[i] == 'N') ? '\n' : text[i]);
				}
				else
				{
					sb.Append(text[i]);
				}
			}
			return sb.ToString();
		}
	}
}
