/*
 * Drives the calendar view inside the running program: working out where a week starts from the
 * settings, opening a day from a header click, and adding, editing, deleting and selecting events
 * together with the calendar list. Each test starts with an empty settings folder, so the default
 * Personal and Work calendars are items 0 and 1. Click points are worked out from the view's size,
 * taking 50 and 17 pixels off the width and 20 off the height.
 */
using System;
using System.Windows.Forms;
using CalraVio;
using CalWidget;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class CalendarViewTest : AppTest
	{
		[Test]
		public void AWeekStartsOnTheFirstDayOfWeekOrOnMondayWithFiveDays()
		{
			Start();
			int columns;
			View.Date = new DateTime(2026, 12, 16);
			MonoCalendarApp.Config.Set("FirstDayOfWeek", (uint)DayOfWeek.Tuesday);
			// The date is a Wednesday, so with Tuesday first the week begins the day before; the
			// week has 7 columns by default.
			Assert.AreEqual(new DateTime(2026, 12, 15), View.FirstDay(out columns));
			Assert.AreEqual(7, columns);
			MonoCalendarApp.Config.Set("DaysByWeek", 5);
			// Five-day weeks begin on the Monday, two days back, even though FirstDayOfWeek still
			// says Tuesday.
			Assert.AreEqual(new DateTime(2026, 12, 14), View.FirstDay(out columns));
			Assert.AreEqual(5, columns);
			MonoCalendarApp.Config.Set("FirstDayOfWeek", (uint)DayOfWeek.Monday);
			Click("menuItemViewMonths");
			// The month view starts at the week holding the first of the month; that first is a
			// Tuesday, so a Monday start reaches back into the previous month.
			Assert.AreEqual(new DateTime(2026, 11, 30), View.FirstDay(out columns), "the month's first week");
		}

		[Test]
		public void AClickOnAWeekDayHeaderOpensThatDay()
		{
			Start();
			View.Date = new DateTime(2026, 12, 16);
			int columns;
			DateTime first = View.FirstDay(out columns);
			// With a width of 767 and 7 columns, (767 - 67) / 7 = 100, so x = 50 + 200 + 50 = 300,
			// the middle of the third column, two days after the first.
			int columnWidth = (View.Width - 50 - 17) / columns;
			MouseDown(View, 50 + columnWidth * 2 + columnWidth / 2, 10);
			Assert.IsTrue(Pushed(4));
			Assert.AreEqual(CalendarStyle.Days, View.Style);
			// The -1 default makes this fail when no style was stored.
			Assert.AreEqual((int)CalendarStyle.Days, MonoCalendarApp.Config.Get("CalendarStyle", -1));
			Assert.AreEqual(first.AddDays(2), View.Date);
			Assert.AreEqual(first.AddDays(2), Picker.Date);
		}

		[Test]
		public void AnEventAddedInTheViewLandsInTheSelectedCalendarAndIsKept()
		{
			Start();
			Click("menuItemViewDays");
			List.Selected = (MonoCalendar.ListView.ListViewItem)List.Items[1];
			View.StartHour = 0;
			View.HoursViewed = 24;
			int hourHeight = (View.Height - 20) / 24;
			// With a height of 500, hourHeight = (500 - 20) / 24 = 20, so y = 20 + 180 + 10 = 210,
			// the middle of the 9:00 row.
			MouseDown(View, 100, 20 + hourHeight * 9 + hourHeight / 2);
			Raise(View, "OnDoubleClick", EventArgs.Empty);
			TextBox editBox = (TextBox)View.Controls[1];
			editBox.Text = "Dentist";
			KeyDown(editBox, Keys.Enter);

			CalData work = (CalData)View.CalendarData[1];
			Assert.AreEqual(1, work.Events.Count);
			Assert.AreEqual(0, ((CalData)View.CalendarData[0]).Events.Count);
			Restart();
			CalEvent ev = (CalEvent)((CalData)View.CalendarData[1]).Events[0];
			Assert.AreEqual("Dentist", ev.Summary);
			Assert.AreEqual(DateTime.Today.AddHours(9), ev.Start);
			Assert.AreEqual(DateTime.Today.AddHours(10), ev.End);
		}

		[Test]
		public void FileNewEventAddsAtTheStartHourAndDeleteRemovesIt()
		{
			Start();
			// Point (8, 25) falls on the first item's check box, which hides Personal while no
			// calendar is selected, so New event must pick and show one itself.
			MouseDown(List, 8, 20 + 5);
			Click("menuItemNewEvent");
			CalData personal = (CalData)View.CalendarData[0];
			Assert.AreEqual(1, personal.Events.Count, "the first calendar while none is selected");
			Assert.IsTrue(List.Selected == List.Items[0] && List.Selected.Checked && personal.Visible,
				"a hidden calendar given an event is selected and shown");
			CalEvent ev = (CalEvent)personal.Events[0];
			Assert.AreEqual(DateTime.Today.AddHours(8), ev.Start);
			TextBox editBox = (TextBox)View.Controls[1];
			Assert.IsTrue(editBox.Visible);
			editBox.Text = "Dentist";
			// Starting a second new event commits the text typed into the first; Escape then
			// leaves the second with its default summary.
			Click("menuItemNewEvent");
			Assert.AreEqual("Dentist", ev.Summary, "a new edit ends the open one");
			KeyDown(editBox, Keys.Escape);
			Assert.AreEqual("New event", ((CalEvent)personal.Events[1]).Summary);
			KeyDown(View, Keys.Delete);
			Assert.AreEqual(1, personal.Events.Count);
		}

		[Test]
		public void AClickOnAnotherCalendarsEventSelectsThatCalendar()
		{
			Start();
			Click("menuItemViewDays");
			View.StartHour = 0;
			View.HoursViewed = 24;
			CalData work = (CalData)View.CalendarData[1];
			// An event added straight to the data is drawn only after UpdateCalendar, and this one
			// covers 12:00 to 14:00.
			work.Events.Add(new CalEvent(DateTime.Today.AddHours(12), DateTime.Today.AddHours(14), "Lunch"));
			List.Selected = (MonoCalendar.ListView.ListViewItem)List.Items[0];
			View.UpdateCalendar();
			int hourHeight = (View.Height - 20) / 24;
			// The top of the 13:00 row lies inside Lunch, so the click selects Work rather than
			// the Personal calendar selected before.
			MouseDown(View, 100, 20 + hourHeight * 13);
			Assert.AreSame(List.Items[1], List.Selected);
			Assert.IsTrue(work.Selected);
			Assert.IsFalse(((CalData)View.CalendarData[0]).Selected);
		}
	}
}
