/*
 * Holds the shared test setup. Setup runs once before the tests and points http_proxy at a
 * loopback port that was free a moment earlier. AppTest gives each test a new settings folder
 * through XDG_CONFIG_HOME and the en-US culture, starts MonoCalendarApp and reaches its private
 * fields and protected event methods by reflection. TearDown disposes the window and deletes the
 * folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	/// <summary>
	/// Before any test: http_proxy points at a free local port, where only the update test starts
	/// the stand-in server, so nothing reaches the network.
	/// </summary>
	[SetUpFixture]
	public class Setup
	{
		/// <summary>
		/// Public so that a test can listen on the same port that http_proxy names.
		/// </summary>
		public static int ProxyPort;

		[SetUp]
		public void PointProxyHere()
		{
			// Port 0 lets the system pick a free port; the listener is stopped after reading it,
			// so the port is free again for a later server.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			ProxyPort = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ProxyPort);
		}
	}

	/// <summary>
	/// Starts the program as Main does, with its settings folder in a new temporary folder, and
	/// reaches its private parts.
	/// </summary>
	public class AppTest
	{
		protected string configFolder;
		private string home;
		protected MonoCalendarApp app;

		[SetUp]
		public void NewConfigFolder()
		{
			// The GUID is written as 32 hex digits without dashes, giving every test a folder of
			// its own.
			home = Path.Combine(Path.GetTempPath(), "mc-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
			configFolder = Path.Combine(Path.Combine(home, ".config"), "MonoCalendar");
			// A fixed culture keeps English text and English day names, whatever the machine
			// running the tests uses.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
		}

		[TearDown]
		public void CloseApp()
		{
			if (app != null && !app.IsDisposed)
			{
				Set("notifyIcon1", "Visible", false);
				app.Dispose();
			}
			app = null;
			if (Directory.Exists(home))
			{
				Directory.Delete(home, true);
			}
		}

		protected MonoCalendarApp Start()
		{
			if (app != null && !app.IsDisposed)
			{
				app.Dispose();
			}
			new i18n.tr();
			// The UI culture name is passed in, so a test that sets "es-ES" before Start gets
			// Spanish on a first start.
			app = new MonoCalendarApp(Thread.CurrentThread.CurrentUICulture.Name);
			app.Show();
			// Lets pending window messages run before the test clicks or measures anything.
			Application.DoEvents();
			return app;
		}

		/// <summary>
		/// File > Close, then a new start.
		/// </summary>
		protected MonoCalendarApp Restart()
		{
			// Closing through the menu saves as a user's close would, so Start reads back what was
			// written.
			Click("menuItemClose");
			return Start();
		}

		protected object Field(string name)
		{
			return typeof(MonoCalendarApp).GetField(name,
				BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
		}

		protected void Set(string field, string property, object value)
		{
			object o = Field(field);
			o.GetType().GetProperty(property).SetValue(o, value, null);
		}

		protected void Click(string menuItem)
		{
			((MenuItem)Field(menuItem)).PerformClick();
		}

		/// <summary>
		/// Calls the private click handler with the chosen button's event arguments, as a real
		/// toolbar click would.
		/// </summary>
		protected void ClickToolBar(int button)
		{
			ToolBar toolBar = (ToolBar)Field("toolBar1");
			typeof(MonoCalendarApp).GetMethod("ToolBar1ButtonClick",
				BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, new object[] {
				toolBar, new ToolBarButtonClickEventArgs(toolBar.Buttons[button])});
		}

		protected bool Pushed(int button)
		{
			return ((ToolBar)Field("toolBar1")).Buttons[button].Pushed;
		}

		protected CalWidget.Calendar View
		{
			// wc, listView2 and monthCalendar2 are the program's private field names and must
			// match them exactly.
			get { return (CalWidget.Calendar)Field("wc"); }
		}

		protected MonoCalendar.ListView.ListView List
		{
			get { return (MonoCalendar.ListView.ListView)Field("listView2"); }
		}

		protected MonoCalendar.MonthCalendar.MonthCalendar Picker
		{
			get { return (MonoCalendar.MonthCalendar.MonthCalendar)Field("monthCalendar2"); }
		}

		protected string ItemText(int i)
		{
			return ((MonoCalendar.ListView.ListViewItem)List.Items[i]).Text;
		}

		/// <summary>
		/// Raises a control's mouse or key event as the user's action would.
		/// </summary>
		protected static void Raise(Control c, string on, EventArgs e)
		{
			// Finds a protected On method of Control by name, so an override in the control runs
			// as it would for real input.
			typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(c, new object[] {e});
		}

		protected static void MouseDown(Control c, int x, int y)
		{
			// A single left-button click with no wheel movement.
			Raise(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		protected static void KeyDown(Control c, Keys key)
		{
			Raise(c, "OnKeyDown", new KeyEventArgs(key));
		}
	}
}
