/*
 * Edits the stored settings in a two-page dialog. The constructor reads each value from
 * MonoCalendarApp.Config with a default, turns it into a control state and builds the language
 * list. ButtonOKClick writes the controls back under the same keys, with the same mappings and
 * boxed types, so the two methods must change together. The page argument picks the tab shown
 * first.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace MonoCalendar
{
	/// <summary>
	/// The preferences: a general page and a language page. OK stores each value with
	/// MonoCalendarApp.Config.Set, which applies it at once; Cancel stores nothing.
	/// </summary>
	public class Preferences : Form
	{
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPageLanguage;
		private System.Windows.Forms.Label labelFirstDay;
		private System.Windows.Forms.ComboBox comboBoxFirstDay;
		private System.Windows.Forms.Label labelDaysByWeek;
		private System.Windows.Forms.ComboBox comboBoxDaysByWeek;
		private System.Windows.Forms.Label labelStartHour;
		private System.Windows.Forms.NumericUpDown numericStartHour;
		private System.Windows.Forms.Label labelEndHour;
		private System.Windows.Forms.NumericUpDown numericEndHour;
		private System.Windows.Forms.Label labelTimeFormat;
		private System.Windows.Forms.ComboBox comboBoxTimeFormat;
		private System.Windows.Forms.Label labelAlpha;
		private System.Windows.Forms.NumericUpDown numericAlpha;
		private System.Windows.Forms.Label labelCheckUpdate;
		private System.Windows.Forms.ComboBox comboBoxCheckUpdate;
		private System.Windows.Forms.CheckBox checkBoxNotifyIcon;
		private System.Windows.Forms.Label labelLanguage;
		private System.Windows.Forms.ComboBox comboBoxLanguage;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		// Culture names of the languages listed, "en" first.
		private ArrayList languages = new ArrayList();
		/// <summary>
		/// Index in comboBoxLanguage of the language in use when the dialog opened; it stays 0,
		/// English, when no listed name matches.
		/// </summary>
		private int language;

		public Preferences(int page)
		{
			InitializeComponent();
			Translate();

			MiniGConf config = MonoCalendarApp.Config;
			comboBoxFirstDay.Items.AddRange(CultureInfo.CurrentCulture.DateTimeFormat.DayNames);
			// The value is stored as a uint and unboxed as one before the int cast; it is a
			// DayOfWeek number, and it matches the DayNames index because both start at Sunday as
			// 0.
			comboBoxFirstDay.SelectedIndex = (int)(uint)config.Get("FirstDayOfWeek",
				(uint)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
			// Only a stored 5 selects the first item; any other number shows as 7.
			comboBoxDaysByWeek.SelectedIndex = ((int)config.Get("DaysByWeek", 7) == 5) ? 0 : 1;
			// The numeric boxes allow 0 to 24, and 0 to 255 for opacity, so a stored value outside
			// that range makes the Value setter throw.
			numericStartHour.Value = (int)config.Get("StartHour", 8);
			numericEndHour.Value = (int)config.Get("EndHour", 18);
			// Indexes follow the items Translate added: 0 is 12 hours and 1 is 24 hours; for
			// updates 0 is Never through 3 Monthly, with 2, Weekly, as the default.
			comboBoxTimeFormat.SelectedIndex = (int)config.Get("TimeFormat", 1);
			numericAlpha.Value = (int)config.Get("AlphaEvent", 200);
			comboBoxCheckUpdate.SelectedIndex = (int)config.Get("CheckUpdate", 2);
			checkBoxNotifyIcon.Checked = (bool)config.Get("NotifyIcon", false);

			string current = (string)config.Get("Language",
				Thread.CurrentThread.CurrentUICulture.Name);
			languages.Add("en");
			comboBoxLanguage.Items.Add("English");
			foreach (string name in i18n.tr.Languages())
			{
				// A listed name matches the exact culture or a culture under it, so with "es-ES"
				// stored, a listed "es" is chosen.
				if (current == name || current.StartsWith(name + "-"))
				{
					// The Count taken before the Add is the index the item gets, because languages
					// and the combo box always grow together.
					language = languages.Count;
				}
				languages.Add(name);
				comboBoxLanguage.Items.Add(new CultureInfo(name).NativeName);
			}
			comboBoxLanguage.SelectedIndex = language;

			tabControl1.SelectedIndex = page;
		}

		/// <summary>
		/// Appends the translated combo items, so it runs once, before the constructor selects
		/// their indexes.
		/// </summary>
		private void Translate()
		{
			this.Text = i18n.tr.GetString("Preferences");
			tabPageGeneral.Text = i18n.tr.GetString("General");
			tabPageLanguage.Text = i18n.tr.GetString("Language");
			labelFirstDay.Text = i18n.tr.GetString("First day of the week");
			labelDaysByWeek.Text = i18n.tr.GetString("Days a week");
			labelStartHour.Text = i18n.tr.GetString("Working hours from");
			labelEndHour.Text = i18n.tr.GetString("Working hours to");
			labelTimeFormat.Text = i18n.tr.GetString("Time format");
			comboBoxTimeFormat.Items.Add(i18n.tr.GetString("12 hours"));
			comboBoxTimeFormat.Items.Add(i18n.tr.GetString("24 hours"));
			labelAlpha.Text = i18n.tr.GetString("Event opacity");
			labelCheckUpdate.Text = i18n.tr.GetString("Check updates");
			comboBoxCheckUpdate.Items.Add(i18n.tr.GetString("Never"));
			comboBoxCheckUpdate.Items.Add(i18n.tr.GetString("Daily"));
			comboBoxCheckUpdate.Items.Add(i18n.tr.GetString("Weekly"));
			comboBoxCheckUpdate.Items.Add(i18n.tr.GetString("Monthly"));
			checkBoxNotifyIcon.Text = i18n.tr.GetString("Show an icon in the tray");
			labelLanguage.Text = i18n.tr.GetString("Language");
			buttonOK.Text = i18n.tr.GetString("OK");
			buttonCancel.Text = i18n.tr.GetString("Cancel");
		}

		/// <summary>
		/// Only OK has a Click handler; Cancel closes the dialog through its DialogResult alone, so
		/// it writes nothing.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.tabPageLanguage = new System.Windows.Forms.TabPage();
			this.labelFirstDay = new System.Windows.Forms.Label();
			this.comboBoxFirstDay = new System.Windows.Forms.ComboBox();
			this.labelDaysByWeek = new System.Windows.Forms.Label();
			this.comboBoxDaysByWeek = new System.Windows.Forms.ComboBox();
			this.labelStartHour = new System.Windows.Forms.Label();
			this.numericStartHour = new System.Windows.Forms.NumericUpDown();
			this.labelEndHour = new System.Windows.Forms.Label();
			this.numericEndHour = new System.Windows.Forms.NumericUpDown();
			this.labelTimeFormat = new System.Windows.Forms.Label();
			this.comboBoxTimeFormat = new System.Windows.Forms.ComboBox();
			this.labelAlpha = new System.Windows.Forms.Label();
			this.numericAlpha = new System.Windows.Forms.NumericUpDown();
			this.labelCheckUpdate = new System.Windows.Forms.Label();
			this.comboBoxCheckUpdate = new System.Windows.Forms.ComboBox();
			this.checkBoxNotifyIcon = new System.Windows.Forms.CheckBox();
			this.labelLanguage = new System.Windows.Forms.Label();
			this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageGeneral);
			this.tabControl1.Controls.Add(this.tabPageLanguage);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.Size = new System.Drawing.Size(384, 276);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.labelFirstDay, this.comboBoxFirstDay,
						this.labelDaysByWeek, this.comboBoxDaysByWeek,
						this.labelStartHour, this.numericStartHour,
						this.labelEndHour, this.numericEndHour,
						this.labelTimeFormat, this.comboBoxTimeFormat,
						this.labelAlpha, this.numericAlpha,
						this.labelCheckUpdate, this.comboBoxCheckUpdate,
						this.checkBoxNotifyIcon});
			this.tabPageGeneral.Name = "tabPageGeneral";
			// 
			// tabPageLanguage
			// 
			this.tabPageLanguage.Controls.Add(this.labelLanguage);
			this.tabPageLanguage.Controls.Add(this.comboBoxLanguage);
			this.tabPageLanguage.Name = "tabPageLanguage";
			// 
			// the labels on the left, the values on the right, a row every 28 pixels
			// 
			this.labelFirstDay.SetBounds(8, 12, 180, 20);
			this.comboBoxFirstDay.SetBounds(196, 10, 170, 21);
			this.comboBoxFirstDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.labelDaysByWeek.SetBounds(8, 40, 180, 20);
			this.comboBoxDaysByWeek.SetBounds(196, 38, 170, 21);
			this.comboBoxDaysByWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDaysByWeek.Items.AddRange(new object[] {"5", "7"});
			this.labelStartHour.SetBounds(8, 68, 180, 20);
			this.numericStartHour.SetBounds(196, 66, 170, 21);
			this.numericStartHour.Maximum = 24;
			this.labelEndHour.SetBounds(8, 96, 180, 20);
			this.numericEndHour.SetBounds(196, 94, 170, 21);
			this.numericEndHour.Maximum = 24;
			this.labelTimeFormat.SetBounds(8, 124, 180, 20);
			this.comboBoxTimeFormat.SetBounds(196, 122, 170, 21);
			this.comboBoxTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.labelAlpha.SetBounds(8, 152, 180, 20);
			this.numericAlpha.SetBounds(196, 150, 170, 21);
			this.numericAlpha.Maximum = 255;
			this.labelCheckUpdate.SetBounds(8, 180, 180, 20);
			this.comboBoxCheckUpdate.SetBounds(196, 178, 170, 21);
			this.comboBoxCheckUpdate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.checkBoxNotifyIcon.SetBounds(8, 208, 358, 24);
			this.labelLanguage.SetBounds(8, 12, 180, 20);
			this.comboBoxLanguage.SetBounds(196, 10, 170, 21);
			this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(216, 292);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(84, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(308, 292);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(84, 24);
			this.buttonCancel.TabIndex = 2;
			// 
			// Preferences
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 324);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Preferences";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Writes every general value whether it changed or not, boxed as the constructor unboxes
		/// it: a uint for the first day, an int for each number or index, and a bool for the tray
		/// icon.
		/// </summary>
		private void ButtonOKClick(object sender, System.EventArgs e)
		{
			MiniGConf config = MonoCalendarApp.Config;
			config.Set("FirstDayOfWeek", (uint)comboBoxFirstDay.SelectedIndex);
			// This inverts the mapping in the constructor: index 0 stores 5 and index 1 stores 7.
			config.Set("DaysByWeek", (comboBoxDaysByWeek.SelectedIndex == 0) ? 5 : 7);
			config.Set("StartHour", (int)numericStartHour.Value);
			config.Set("EndHour", (int)numericEndHour.Value);
			config.Set("TimeFormat", comboBoxTimeFormat.SelectedIndex);
			config.Set("AlphaEvent", (int)numericAlpha.Value);
			config.Set("CheckUpdate", comboBoxCheckUpdate.SelectedIndex);
			config.Set("NotifyIcon", checkBoxNotifyIcon.Checked);
			// The language is stored only when another one is chosen, so a culture such as
			// "en-GB" is kept while English stays selected.
			if (comboBoxLanguage.SelectedIndex != language)
			{
				config.Set("Language", (string)languages[comboBoxLanguage.SelectedIndex]);
			}
		}
	}
}
