/*
 * Drives the main window through its menu and toolbar to check that the calendar view and the
 * month picker stay in step on style, date, clicked day, zoom range and the side panel. Restart
 * and MonoCalendarApp.Config show which choices are kept.
 */
using System;
using CalWidget;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class ViewTest : AppTest
	{
		[Test]
		public void EachViewPushesItsButtonSetsBothCalendarsAndIsKept()
		{
			Start();
			Click("menuItemViewMonths");
			Assert.IsTrue(Pushed(6));
			Assert.IsFalse(Pushed(5));
			Assert.AreEqual(CalendarStyle.Months, View.Style);
			Assert.AreEqual(MonoCalendar.MonthCalendar.MonthCalendarStyle.Month, Picker.Style);

			Click("menuItemViewDays");
			// After Restart the Days choice must still be in force, so the view setting is kept
			// across starts.
			Restart();
			Assert.IsTrue(Pushed(4));
			Assert.AreEqual(CalendarStyle.Days, View.Style);
			Assert.AreEqual(MonoCalendar.MonthCalendar.MonthCalendarStyle.Day, Picker.Style);
		}

		[Test]
		public void NextAndPreviousStepByTheViewAndTodayComesBack()
		{
			Start();
			DateTime today = DateTime.Today;
			Click("menuItemViewNext");
			// The starting view steps by a week; after switching, Months steps back a month and
			// Days forward one day.
			Assert.AreEqual(today.AddDays(7), View.Date.Date);
			Assert.AreEqual(View.Date, Picker.Date);
			Click("menuItemViewMonths");
			Click("menuItemViewPrev");
			Assert.AreEqual(today.AddDays(7).AddMonths(-1), View.Date.Date);
			Click("menuItemViewDays");
			Click("menuItemViewNext");
			Assert.AreEqual(today.AddDays(7).AddMonths(-1).AddDays(1), Picker.Date);
			Click("menuItemViewToday");
			Assert.AreEqual(today, View.Date.Date);
			Assert.AreEqual(today, Picker.Date);
		}

		[Test]
		public void AClickOnADayInThePickerShowsThatDayInBothCalendars()
		{
			Start();
			Click("menuItemViewDays");
			View.Date = new DateTime(2031, 6, 18);
			// The picker brought June 2031 into view; its third week row holds the 15th to 21st.
			MouseDown(Picker, Picker.Width / 2, 23 + 15 + 19 + 2 * 18 + 5);
			Assert.AreEqual(new DateTime(2031, 6, 18), Picker.Date);
			Assert.AreEqual(Picker.Date, View.Date);
		}

		[Test]
		public void ZoomKeepsTheHoursWithinOneToTwentyFour()
		{
			Start();
			View.HoursViewed = 2;
			// Button 10 lowers HoursViewed: 2 becomes 1, and a second click leaves it at 1.
			ClickToolBar(10);
			ClickToolBar(10);
			Assert.AreEqual(1u, View.HoursViewed);
			View.HoursViewed = 24;
			// Button 9 raises it but not past 24; one click of 10 then gives 23, and that value is
			// stored in the config.
			ClickToolBar(9);
			Assert.AreEqual(24u, View.HoursViewed);
			ClickToolBar(10);
			Assert.AreEqual(23u, (uint)MonoCalendarApp.Config.Get("HoursViewed", 0u));
		}

		[Test]
		public void TheLateralToggleHidesTheSideColumn()
		{
			Start();
			ClickToolBar(1);
			Assert.IsFalse(((System.Windows.Forms.Control)Field("panelListView")).Visible);
		}
	}
}
