/*
 * Checks that MiniGConf keeps the type of each value through settings.xml, and that the UI culture
 * at first start chooses the translations. The first test uses MiniGConf on a file directly,
 * without starting the program.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	[TestFixture]
	public class SettingsTest : AppTest
	{
		[Test]
		public void SettingsWrittenByOneAreReadBackWithTheirTypesByAnother()
		{
			Directory.CreateDirectory(configFolder);
			string path = Path.Combine(configFolder, "settings.xml");
			MiniGConf first = new MiniGConf(path);
			first.Set("Width", 680);
			first.Set("FirstDayOfWeek", (uint)1);
			first.Set("Maximized", true);
			first.Set("Language", "es-ES");
			// Get returns the default for a missing key and stores nothing, as the second instance
			// shows.
			Assert.AreEqual(7, first.Get("DaysByWeek", 7));

			MiniGConf second = new MiniGConf(path);
			Assert.AreEqual(680, (int)second.Get("Width", 0));
			// A uint comes back as a uint; unboxing it as an int would throw.
			Assert.AreEqual(1u, (uint)second.Get("FirstDayOfWeek", 0u));
			Assert.IsTrue((bool)second.Get("Maximized", false));
			Assert.AreEqual("es-ES", (string)second.Get("Language", ""));
			Assert.AreEqual(5, second.Get("DaysByWeek", 5), "Get stores nothing");
		}

		[Test]
		public void SpanishAtTheFirstStartNamesTheDefaultCalendarsInSpanishAndAnUnknownLanguageIsEnglish()
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture =
				new System.Globalization.CultureInfo("es-ES");
			Start();
			Assert.AreEqual("Trabajo", ItemText(1));
			Assert.AreEqual("&Ver", ((MenuItem)Field("menuItemView")).Text);
			// A language with no translation falls back to the English text.
			i18n.tr.Me.LoadLanguage("de-DE");
			Assert.AreEqual("Without title", i18n.tr.GetString("Without title"));
		}
	}
}
