/*
 * Runs the update check against a Python script started for each call on Setup.ProxyPort,
 * asserting that NewVersion fires for a higher served version and not for the running one. Check
 * starts the server, waits for its port, runs CheckVersion and reads the outcome from the
 * newVersion field set by UpdateNewVersion; the server is killed whether or not the check throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using NUnit.Framework;

namespace MonoCalendar.Tests
{
	/// <summary>
	/// The update check against the stand-in server of stubs/, reached through http_proxy.
	/// </summary>
	[TestFixture]
	public class UpdateTest
	{
		/// <summary>
		/// Reset before each check and set only by the NewVersion handler.
		/// </summary>
		private bool newVersion;

		[Test]
		public void ANewerServedVersionRaisesNewVersionAndTheSameOneDoesNot()
		{
			new i18n.tr();
			Version v = Assembly.GetEntryAssembly().GetName().Version;
			// Major.Minor.Build, the same three-part form handed to the script, so the second
			// check serves exactly the running version.
			string current = String.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build);

			Assert.IsTrue(Check("99.0.0"));
			Assert.IsFalse(Check(current));
		}

		private bool Check(string servedVersion)
		{
			string stub = Path.Combine(Path.GetDirectoryName(typeof(UpdateTest).Assembly.Location),
				"../../../stubs/update_server.py");
			Process server = Process.Start("python3", String.Format("\"{0}\" {1} {2}",
				stub, Setup.ProxyPort, servedVersion));
			try
			{
				WaitForPort();
				UpdateMonoCalendar update = new UpdateMonoCalendar("en");
				newVersion = false;
				update.NewVersion += new EventHandler(UpdateNewVersion);
				update.CheckVersion(false);
				update.Dispose();
				return newVersion;
			}
			finally
			{
				server.Kill();
				server.WaitForExit();
			}
		}

		private static void WaitForPort()
		{
			// Polls up to 100 times, 50 ms apart, about five seconds in all, then returns even if
			// nothing is listening.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", Setup.ProxyPort).Close();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
		}

		private void UpdateNewVersion(object sender, EventArgs e)
		{
			newVersion = true;
		}
	}
}
