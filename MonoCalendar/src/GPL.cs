/*
 * Shows the licence text from the embedded resource in a read-only monospace box that grows with
 * the window, with Close staying at the bottom right and answering both Enter and Escape.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// The text of the GNU General Public License version 2, shipped as the embedded resource
	/// "gpl-2.0.txt".
	/// </summary>
	public class GPL : Form
	{
		private System.Windows.Forms.TextBox textBoxLicense;
		private System.Windows.Forms.Button buttonClose;

		public GPL()
		{
			InitializeComponent();
			StreamReader reader = new StreamReader(
				Assembly.GetExecutingAssembly().GetManifestResourceStream("gpl-2.0.txt"));
			// Line feeds become Environment.NewLine so the multiline box breaks every line of the
			// resource.
			textBoxLicense.Text = reader.ReadToEnd().Replace("\n", Environment.NewLine);
			reader.Close();
			buttonClose.Text = i18n.tr.GetString("Close");
			this.Text = i18n.tr.GetString("GNU General Public License");
		}

		private void InitializeComponent()
		{
			this.textBoxLicense = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxLicense
			// 
			this.textBoxLicense.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
				System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxLicense.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9);
			this.textBoxLicense.Location = new System.Drawing.Point(8, 8);
			this.textBoxLicense.Multiline = true;
			this.textBoxLicense.Name = "textBoxLicense";
			this.textBoxLicense.ReadOnly = true;
			this.textBoxLicense.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxLicense.Size = new System.Drawing.Size(584, 400);
			this.textBoxLicense.TabIndex = 1;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location = new System.Drawing.Point(504, 416);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 0;
			// 
			// GPL
			// 
			this.AcceptButton = this.buttonClose;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(600, 448);
			this.Controls.Add(this.textBoxLicense);
			this.Controls.Add(this.buttonClose);
			this.Name = "GPL";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
