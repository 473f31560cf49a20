/*
 * Checks the program at start: the default calendars and the settings file for an empty folder,
 * the reading of .ics files already there, and the window size kept across a start. The .ics test
 * runs its checks after a first start and again after a restart, so the calendars must come back
 * the same after the program has written them itself.
 */
using System;
using System.IO;
using CalraVio;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class StartTest : AppTest
	{
		[Test]
		public void FirstStartMakesPersonalAndWorkAndWritesSettings()
		{
			Start();
			Assert.AreEqual(2, List.Items.Count);
			Assert.AreEqual("Personal", ItemText(0));
			Assert.AreEqual("Work", ItemText(1));
			Assert.AreEqual(2, View.CalendarData.Count);
			Assert.IsTrue(File.Exists(Path.Combine(configFolder, "settings.xml")));
			StringAssert.StartsWith("MonoCalendar ", app.Text);
			Assert.IsTrue(Pushed(5), "the week view is the first view");
		}

		[Test]
		public void SavedCalendarsAndEventsComeBackAtTheirLocalTimes()
		{
			Directory.CreateDirectory(configFolder);
			// Covers an escaped comma in the name, a folded line, escaped text, UTC, TZID and
			// date-only starts, an alarm with its own fields, and DURATION.
			File.WriteAllText(Path.Combine(configFolder, "a.ics"),
				"BEGIN:VCALENDAR\r\nVERSION:2.0\r\nX-WR-CALNAME:Home\\, garden\r\n" +
				"BEGIN:VEVENT\r\nUID:1\r\nDTSTART:20260310T090000Z\r\nDTEND:20260310T100000Z\r\n" +
				"SUMMARY:Long title that is\r\n  folded\\; with a\\nbreak\r\nEND:VEVENT\r\n" +
				"BEGIN:VEVENT\r\nUID:2\r\nDTSTART;TZID=\"Europe/Madrid\":20260311T140000\r\n" +
				"SUMMARY:Floating\r\nEND:VEVENT\r\n" +
				"BEGIN:VEVENT\r\nUID:3\r\nDTSTART;VALUE=DATE:20260312\r\nSUMMARY:All day\r\n" +
				"END:VEVENT\r\nBEGIN:VEVENT\r\nUID:4\r\nDTSTART:20260313T100000\r\nSUMMARY:Meeting\r\n" +
				"BEGIN:VALARM\r\nSUMMARY:Alarm mail\r\nUID:alarm-1\r\nEND:VALARM\r\nEND:VEVENT\r\n" +
				"BEGIN:VEVENT\r\nUID:5\r\nDTSTART:20260314T100000\r\nDURATION:P1DT1H30M\r\n" +
				"END:VEVENT\r\nEND:VCALENDAR\r\n");
			// Bare line feeds and no name, so the calendar is named after its file.
			File.WriteAllText(Path.Combine(configFolder, "Trips.ics"),
				"BEGIN:VCALENDAR\nBEGIN:VEVENT\nDTSTART:20260401T080000\nDTEND:20260401T093000\n" +
				"SUMMARY:Train\nEND:VEVENT\nEND:VCALENDAR\n");

			for (int run = 0; run < 2; run++)
			{
				if (run == 0)
					Start();
				else
					Restart();
				// Two files give two calendars, and the defaults are not added.
				Assert.AreEqual(2, List.Items.Count);
				CalData home = FindCalendar("Home, garden");
				CalData trips = FindCalendar("Trips");

				Assert.AreEqual(5, home.Events.Count);
				CalEvent utc = (CalEvent)home.Events[0];
				// Unfolding drops the line break and one leading space, so "that is" and " folded"
				// join as "that is folded"; "\;" becomes ";" and "\n" a line feed.
				Assert.AreEqual("Long title that is folded; with a\nbreak", utc.Summary);
				Assert.AreEqual(new DateTime(2026, 3, 10, 9, 0, 0, DateTimeKind.Utc).ToLocalTime(), utc.Start);
				Assert.AreEqual(utc.Start.AddHours(1), utc.End);
				CalEvent floating = (CalEvent)home.Events[1];
				// A TZID start keeps its clock time as written.
				Assert.AreEqual(new DateTime(2026, 3, 11, 14, 0, 0), floating.Start);
				Assert.AreEqual(new DateTime(2026, 3, 11, 15, 0, 0), floating.End, "no DTEND lasts an hour");
				CalEvent allDay = (CalEvent)home.Events[2];
				Assert.AreEqual(new DateTime(2026, 3, 12), allDay.Start);
				Assert.AreEqual(new DateTime(2026, 3, 13), allDay.End, "a date lasts the day");
				CalEvent meeting = (CalEvent)home.Events[3];
				Assert.AreEqual("4 Meeting", meeting.UID + " " + meeting.Summary, "an alarm keeps its own");
				// A 10:00 start plus one day, one hour and thirty minutes ends at 11:30 the next
				// day.
				Assert.AreEqual(new DateTime(2026, 3, 15, 11, 30, 0), ((CalEvent)home.Events[4]).End);
				Assert.AreEqual(new DateTime(2026, 4, 1, 9, 30, 0), ((CalEvent)trips.Events[0]).End);
			}
		}

		[Test]
		public void WindowPlaceIsKeptAcrossAStart()
		{
			Start();
			// The window is made normal, so the size set next is the one saved and restored.
			app.WindowState = System.Windows.Forms.FormWindowState.Normal;
			app.ClientSize = new System.Drawing.Size(700, 500);
			Restart();
			// The saved Width is the client width.
			Assert.AreEqual(700, (int)MonoCalendarApp.Config.Get("Width", 0));
			Assert.AreEqual(500, app.ClientSize.Height);
		}

		private CalData FindCalendar(string name)
		{
			foreach (CalData cal in View.CalendarData)
			{
				if (cal.CalendarName == name)
					return cal;
			}
			// Assert.Fail throws, so the return below it is never reached.
			Assert.Fail("no calendar " + name);
			return null;
		}
	}
}
