/*
 * Shows a fixed-size dialog with the program name and version, a translated licence note and one
 * Close button that both Enter and Escape trigger.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// The program's name and version, and its licence.
	/// </summary>
	public class About : Form
	{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelLicense;
		private System.Windows.Forms.Button buttonClose;

		public About()
		{
			InitializeComponent();
			Version v = Assembly.GetEntryAssembly().GetName().Version;
			labelName.Text = String.Format("MonoCalendar {0}.{1}.{2}", v.Major, v.Minor, v.Build);
			labelLicense.Text = i18n.tr.GetString(
				"This program is free software under the GNU General Public License.");
			buttonClose.Text = i18n.tr.GetString("Close");
			this.Text = i18n.tr.GetString("About MonoCalendar");
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelLicense = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold);
			this.labelName.Location = new System.Drawing.Point(8, 12);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(344, 24);
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelLicense
			// 
			this.labelLicense.Location = new System.Drawing.Point(8, 44);
			this.labelLicense.Name = "labelLicense";
			this.labelLicense.Size = new System.Drawing.Size(344, 40);
			this.labelLicense.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location = new System.Drawing.Point(136, 92);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 0;
			// 
			// About
			// 
			this.AcceptButton = this.buttonClose;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(360, 124);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelLicense);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
