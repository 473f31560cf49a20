/*
 * Checks a remote version number and offers a download link. CheckVersion calls TestNewVersion,
 * which builds the running version from the entry assembly, sends it with the culture to the
 * server, and keeps the trimmed reply in checkedVersion. A newer reply raises NewVersion;
 * otherwise the show flag decides whether a message box reports that there is no update or that
 * the server could not be reached. Translate formats the title and label from currentVersion and
 * checkedVersion, so it shows them only after a check has filled them.
 */
namespace MonoCalendar {
	using System;
	using System.Net;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// Description: Check for new MonoCalendar version.
	/// </summary>
	public class UpdateMonoCalendar : Form{
        public delegate void CheckVersionDelegate (bool show);
        public event EventHandler NewVersion;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.LinkLabel linkLabel1;
        private string windowsCulture;
        public string checkedVersion = "";
        public string currentVersion = "";

        public UpdateMonoCalendar (string windowsCulture) {
            this.windowsCulture = windowsCulture;
			InitializeComponent();
            // Positions are computed once here from the label sizes at construction; Translate
            // changes the texts later without running this layout again.
            label1.Left = 10;
            label1.Top = 10;
            linkLabel1.Left = label1.Right + 10;
            linkLabel1.Top = 10;
            buttonClose.Top = label1.Bottom + 25;
            // Centres the button within the span from 0 to linkLabel1.Right, which, plus a
            // 10-pixel margin, also sets the client width.
            buttonClose.Left = (linkLabel1.Right - buttonClose.Width) / 2;
            SetClientSizeCore ( linkLabel1.Right + 10, buttonClose.Bottom + 10 );
        }

        public void Translate () {
            buttonClose.Text = MonoCalendar.i18n.tr.GetString ("Close");
            this.Text = String.Format ("MonoCalendar {0}", currentVersion);
            label1.Text = String.Format (MonoCalendar.i18n.tr.GetString ("Available version {0}. Download it from:"), checkedVersion);
        }

		private void InitializeComponent() {
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.linkLabel1.Location = new System.Drawing.Point(144, 48);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(157, 16);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "http://www.app-updates.example";
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel1LinkClicked);
			// 
			// buttonClose
			// 
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(144, 80);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "button1";
			this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(104, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(201, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Available version {0}. Download it from:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// UpdateMonoCalendar
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 113);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateMonoCalendar";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Any failure in the request or the read is caught and reported as no new version, and
		/// sets checkedVersion to null.
		/// </summary>
		bool TestNewVersion () {
            WebClient wc = new WebClient ();
            try {
                Version v = Assembly.GetEntryAssembly().GetName().Version;
                // Only major, minor and build are kept, so the running version's revision takes no
                // part in the query or the comparison.
                currentVersion = String.Format ("{0}.{1}.{2}", v.Major, v.Minor, v.Build);
                string url = String.Format ("http://www.app-updates.example/version.php?version={0}&lang={1}", currentVersion, windowsCulture);
                System.IO.Stream stream = wc.OpenRead (url);
                System.IO.StreamReader reader = new System.IO.StreamReader (stream);
                checkedVersion = reader.ReadToEnd ().Trim ();
                stream.Close ();
                reader.Close ();
                // Only a higher version number counts as newer; an empty or malformed reply fails
                // like an unreachable server.
                if (new Version (checkedVersion) > new Version (currentVersion)) {
                    return true;
                }
            }
            catch { 
                Console.WriteLine ("Url not found");
                checkedVersion = null;
            }
            return false;
		}

        public void CheckVersion (bool show) {
            if (TestNewVersion ()) {
                if (NewVersion != null) NewVersion (this, null);
            }
            else if (show) {
                // A null checkedVersion marks a failed check and selects the "Url not found" text;
                // otherwise the current-version message is shown with currentVersion in its
                // placeholder.
                string msg = String.Format (MonoCalendar.i18n.tr.GetString (checkedVersion == null ? "Url not found" : "This version of MonoCalendar ({0}) is the current"), currentVersion);
                string title = "MonoCalendar";
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBox.Show (this, msg, title, buttons, MessageBoxIcon.Information);
            }
        }

		private void ButtonCloseClick(object sender, System.EventArgs e) {
			this.Close();
		}

		private void LinkLabel1LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            System.Diagnostics.Process.Start("http://www.app-updates.example/downloads.html");
		}
	}
}
