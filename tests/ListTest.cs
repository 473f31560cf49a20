/*
 * Checks the calendar list: naming new calendars in turn, renaming them, deleting with the Delete
 * key and hiding with the check box. Rows are 18 pixels tall below a 20-pixel top, so y 25 hits
 * item 0 and y 43 item 1; x 8 falls on the check box and x 60 on the name.
 */
using System;
using System.Windows.Forms;
using CalraVio;
using NUnit.Framework;
using Item = MonoCalendar.ListView.ListViewItem;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class ListTest : AppTest
	{
		[Test]
		public void NewCalendarsAreNamedInTurnSelectedAndOpenForRenaming()
		{
			Start();
			// Toolbar button 0 adds a calendar, which becomes the third item after Personal and
			// Work.
			ClickToolBar(0);
			Assert.AreEqual("Without title", ItemText(2));
			Assert.AreSame(List.Items[2], List.Selected);
			Assert.IsTrue(((CalData)List.Selected.Tag).Selected);

			TextBox editBox = (TextBox)List.Controls[0];
			editBox.Text = "Holidays";
			// A new calendar commits the open rename; while "Without title" is still taken, it
			// gets "Without title 2".
			Click("menuItemNewCalendar");
			Assert.AreEqual("Holidays", ItemText(2), "a new edit ends the open one");
			Assert.AreEqual("Without title 2", ItemText(3));
			KeyDown(editBox, Keys.Enter);
			Click("menuItemNewCalendar");
			// With no calendar named "Without title" any more, the next one takes the bare name
			// again.
			Assert.AreEqual("Without title", ItemText(4));
			editBox.Text = "Holidays";
			KeyDown(editBox, Keys.Enter);

			Restart();
			Assert.AreEqual(5, List.Items.Count, "two calendars named alike are both kept");
			string names = "";
			foreach (Item item in List.Items)
				names += item.Text + "|";
			StringAssert.Contains("|Holidays|", "|" + names);
		}

		[Test]
		public void DeleteRemovesTheSelectedCalendarButNeverTheLast()
		{
			Start();
			Item work = (Item)List.Items[1];
			// x 60 on the second row selects Work by its name.
			MouseDown(List, 60, 20 + 18 + 5);
			Assert.AreSame(work, List.Selected);
			KeyDown(List, Keys.Delete);
			Assert.AreEqual(1, List.Items.Count);
			Assert.AreEqual(1, View.CalendarData.Count);
			Assert.AreSame(List.Items[0], List.Selected);
			// A second Delete does nothing, because the last calendar is never removed.
			KeyDown(List, Keys.Delete);
			Assert.AreEqual(1, List.Items.Count);
		}

		[Test]
		public void UncheckingHidesACalendarButTheSelectedOneStaysShown()
		{
			Start();
			Item personal = (Item)List.Items[0];
			Item work = (Item)List.Items[1];
			List.Selected = personal;
			// Clicking the check box on Work hides it without selecting it.
			MouseDown(List, 8, 20 + 18 + 5);
			Assert.IsFalse(work.Checked);
			Assert.IsFalse(((CalData)work.Tag).Visible);
			MouseDown(List, 8, 20 + 5);
			Assert.IsTrue(personal.Checked);
			Assert.IsTrue(((CalData)personal.Tag).Visible);
			// Selecting a hidden calendar shows it again.
			List.Selected = work;
			Assert.IsTrue(((CalData)work.Tag).Visible, "a selected calendar is shown again");
		}
	}
}
