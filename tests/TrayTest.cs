/*
 * Checks that with the NotifyIcon setting on, closing the main window only hides it and writes no
 * calendars, while exiting from the tray menu saves two .ics files.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class TrayTest : AppTest
	{
		[Test]
		public void WithTheTrayIconClosingHidesAndTheTrayExitSaves()
		{
			Start();
			MonoCalendarApp.Config.Set("NotifyIcon", true);
			app.Close();
			Assert.IsFalse(app.IsDisposed);
			Assert.IsFalse(app.Visible);
			Assert.AreEqual(0, Directory.GetFiles(configFolder, "*.ics").Length);

			Click("menuItemOpenMC");
			Assert.IsTrue(app.Visible);
			Click("menuItemNotifyExit");
			Assert.AreEqual(2, Directory.GetFiles(configFolder, "*.ics").Length);
		}
	}
}
