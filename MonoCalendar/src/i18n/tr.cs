using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace MonoCalendar.i18n
{
	/// <summary>
	/// Translates the program's texts, keyed by their English text. Each translation is an
	/// embedded resource "i18n.LANGUAGE.txt" of lines "English text", a tab, "translated text".
	/// </summary>
	public class tr
	{
		private static tr me;
		private Hashtable texts = new Hashtable();

		public tr()
		{
			me = this;
		}

		public static tr Me
		{
			get
			{
				return me;
			}
		}

		/// <summary>
		/// Loads the translation for a culture name such as "es-ES", falling back to its language
		/// "es"; English or a language with no translation leaves every text as its key. The
		/// culture also becomes the thread's, so dates are written in that language.
		/// </summary>
		public void LoadLanguage(string cultureName)
		{
			texts.Clear();

			try
			{
				CultureInfo culture = CultureInfo.CreateSpecificCulture(cultureName);
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
			}
			catch (ArgumentException)
			{
			}

			Assembly a = Assembly.GetExecutingAssembly();
			Stream str = a.GetManifestResourceStream(String.Format("i18n.{0}.txt", cultureName));
			if (str == null && cultureName.IndexOf('-') > 0)
			{
				str = a.GetManifestResourceStream(String.Format("i18n.{0}.txt",
					cultureName.Substring(0, cultureName.IndexOf('-'))));
			}
			if (str == null)
			{
				return;
			}

			StreamReader reader = new StreamReader(str, Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
				{
					texts[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			reader.Close();
		}

		/// <summary>
		/// The languages that have a translation, as their culture names ("es").
		/// </summary>
		public static string[] Languages()
		{
			ArrayList names = new ArrayList();
			foreach (string name in Assembly.GetExecutingAssembly().GetManifestResourceNames())
			{
				if (name.StartsWith("i18n.") && name.EndsWith(".txt"))
				{
					names.Add(name.Substring(5, name.Length - 9));
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		public static string GetString(string text)
		{
			string translated = (string)me.texts[text];
			if (translated == null)
			{
				return text;
			}
			return translated;
		}
	}
}
