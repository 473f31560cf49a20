/*
 * Opens the Preferences, GPL and About dialogs without a modal loop and works their controls
 * through their private fields. The tests then check the running program, the settings file and a
 * restart. Find, Combo and Press look up a field by its name, so renaming a control field breaks
 * them only when the tests run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class DialogTest : AppTest
	{
		[Test]
		public void PreferencesOKAppliesTheValuesAtOnceAndCancelStoresNothing()
		{
			Start();
			// A Wednesday; with five days chosen, the week begins on the Monday two days earlier.
			View.Date = new DateTime(2026, 12, 17);
			Preferences preferences = new Preferences(0);
			// Show makes the buttons visible, which PerformClick needs before it raises Click.
			preferences.Show();
			Combo(preferences, "comboBoxDaysByWeek").SelectedIndex = 0;
			Combo(preferences, "comboBoxTimeFormat").SelectedIndex = 0;
			((NumericUpDown)Find(preferences, "numericStartHour")).Value = 7;
			Press(preferences, "buttonOK");
			preferences.Dispose();

			int columns;
			Assert.AreEqual(new DateTime(2026, 12, 14), View.FirstDay(out columns));
			Assert.AreEqual(5, columns);
			Assert.AreEqual(5, Picker.DaysByWeek);
			Assert.AreEqual(0, View.TimeFormat);
			Assert.AreEqual(7, View.StartHour);

			// The file's text before Cancel, which must be unchanged afterwards.
			string settings = File.ReadAllText(Path.Combine(configFolder, "settings.xml"));
			preferences = new Preferences(1);
			preferences.Show();
			Combo(preferences, "comboBoxDaysByWeek").SelectedIndex = 1;
			Combo(preferences, "comboBoxLanguage").SelectedIndex = 1;
			Press(preferences, "buttonCancel");
			preferences.Dispose();
			Assert.AreEqual(settings, File.ReadAllText(Path.Combine(configFolder, "settings.xml")));
			Assert.AreEqual(5, View.DaysByWeek);

			Restart();
			Assert.AreEqual(5, View.DaysByWeek);
			Assert.AreEqual(7, View.StartHour);
		}

		[Test]
		public void TheLanguagePageRetitlesMenusListAndHeadersAndEnglishBringsThemBack()
		{
			Start();
			// Index 1 is the first language after English; the checks below show that it is "es".
			ChooseLanguage(1);
			Assert.AreEqual("es", MonoCalendarApp.Config.Get("Language", ""));
			Assert.AreEqual("&Archivo", ((MenuItem)Field("menuItemFile")).Text);
			Assert.AreEqual("Semana", ((ToolBarButton)Field("toolBarButtonWeek")).Text);
			Assert.AreEqual("Calendarios", List.Title);
			// Dates are formatted in Spanish as well, so choosing a language also sets the
			// thread's culture.
			Assert.AreEqual("lunes", new DateTime(2026, 12, 14).ToString("dddd"));

			// English is stored because it differs from the language the dialog opened with.
			ChooseLanguage(0);
			Assert.AreEqual("&File", ((MenuItem)Field("menuItemFile")).Text);
			Assert.AreEqual("Calendars", List.Title);
		}

		[Test]
		public void TheGPLDialogShowsTheLicenceAndAboutTheVersion()
		{
			GPL gpl = new GPL();
			StringAssert.Contains("GNU GENERAL PUBLIC LICENSE", Find(gpl, "textBoxLicense").Text);
			gpl.Dispose();
			About about = new About();
			Version v = Assembly.GetEntryAssembly().GetName().Version;
			StringAssert.Contains(String.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build),
				Find(about, "labelName").Text);
			about.Dispose();
		}

		private static Control Find(Form form, string name)
		{
			// GetField returns null for an unknown name, so a misspelt field fails with a null
			// reference here.
			return (Control)form.GetType().GetField(name,
				BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static ComboBox Combo(Form form, string name)
		{
			return (ComboBox)Find(form, name);
		}

		private static void ChooseLanguage(int index)
		{
			Preferences preferences = new Preferences(1);
			preferences.Show();
			Combo(preferences, "comboBoxLanguage").SelectedIndex = index;
			Press(preferences, "buttonOK");
			preferences.Dispose();
		}

		private static void Press(Form form, string name)
		{
			((Button)Find(form, name)).PerformClick();
		}
	}
}
