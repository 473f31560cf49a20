/*
 * Builds and runs the main calendar window, keeping settings and calendars in a MonoCalendar
 * folder under the user's ApplicationData. The constructor creates the settings store and loads a
 * language. It then loads each saved .ics file into wc and the side list, and applies the stored
 * settings. Config.OnChange is the shared hub: menu, toolbar and preference changes store a value
 * with Config.Set, and OnChangeConfig pushes it into the widgets. The month picker and wc keep the
 * same date through their DateChanged handlers. Closing saves window geometry, deletes the old
 * .ics files, writes each calendar again and exits the message loop.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Globalization;
using MonoCalendar.ListView;
using System.Text;
using CalraVio;
using CalWidget;
using MonoCalendar.MonthCalendar;

namespace MonoCalendar
{
	/// <summary>
	/// The designer fields are built in InitializeComponent. The constructor itself creates the
	/// three splitters, updateCalendar and version.
	/// </summary>
	public class MonoCalendarApp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItemNewEvent;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		/// <summary>
		/// Each item's Tag holds the CalData it shows, and every handler here casts Tag back to
		/// CalData, so items must only be added with a CalData tag.
		/// </summary>
		private MonoCalendar.ListView.ListView listView2;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.ToolBarButton toolBarButtonWeek;
		private System.Windows.Forms.Panel panelCalendar;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItemViewMonths;
		private System.Windows.Forms.ToolBarButton toolBarButtonPrev;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItemGPL;
		private MonoCalendar.info info1;
		private System.Windows.Forms.MenuItem menuItemViewToday;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemNotifyExit;
		private System.Windows.Forms.Panel panelListView;
		/// <summary>
		/// Every calendar in the program comes from wc.NewCalData. Code here walks wc.CalendarData
		/// to name, save and select calendars.
		/// </summary>
		private CalWidget.Calendar wc;
		private System.Windows.Forms.MenuItem menuItemViewPrev;
		private System.Windows.Forms.ToolBarButton toolBarButtonListView;
		/// <summary>
		/// Public and static, but only assigned in the constructor, so it is null until the first
		/// MonoCalendarApp has been built.
		/// </summary>
		public static MiniGConf Config;
		private System.Windows.Forms.MenuItem menuItemPreferences;
		private System.Windows.Forms.ToolBarButton toolBarButtonInfo;
		private System.Windows.Forms.MenuItem menuItemNewCalendar;
		private System.Windows.Forms.ToolBarButton toolBarButtonZoomLess;
		private System.Windows.Forms.ToolBarButton toolBarButtonZoomMore;
		private System.Windows.Forms.MenuItem menuItemClose;
		private System.Windows.Forms.ContextMenu contextMenuNotifyIcon;
		private System.Windows.Forms.Panel panelInfo;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.ToolBarButton toolBarButtonNewCalendar;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.MenuItem menuItemLanguage;
		private System.Windows.Forms.MenuItem menuItemHelp;
		/// <summary>
		/// The navigation handlers step this picker's Date first and then copy it into wc.Date.
		/// </summary>
		private MonoCalendar.MonthCalendar.MonthCalendar monthCalendar2;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemViewDays;
		private System.Windows.Forms.Panel panelMonthCalendar;
		private System.Windows.Forms.MenuItem menuItemViewWeeks;
		private System.Windows.Forms.ToolBarButton toolBarButtonDay;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemCheckUpdate;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItemViewNext;
		private System.Windows.Forms.ToolBarButton toolBarButtonNext;
		/// <summary>
		/// Its Visible flag also acts as the tray mode switch. MonoCalendarAppClosing reads it to
		/// decide whether closing only hides the window.
		/// </summary>
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.MenuItem menuItemOpenMC;
		private System.Windows.Forms.ToolBarButton toolBarButtonMonth;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton3;

		// Estos items redimencionan entre si automaticamente.
		// Para que se rediemencionen se necesita calcular las
		// proporciones que deseas de cada control antes de que
		// haga un cambio, y luego cuando haga el cambio poner las
		// nuevas proporciones de cada control.
		private ControlSplitter controlSplitter1;
		/// <summary>
		/// Pairs the calendar panel with the info panel. It starts with the info panel hidden at
		/// position 200, and ResizeInfo resets that position after each drag.
		/// </summary>
		private ControlSplitter controlSplitter2;
		/// <summary>
		/// Holds controlSplitter1 and controlSplitter2. The toolbar's index 1 toggles its
		/// ControlHidden to show or hide the side column.
		/// </summary>
		private ControlSplitter controlSplitterAll;
		/// <summary>
		/// Created near the end of the constructor with the UI culture name passed from Main. Its
		/// NewVersion event is handled by UpdateNewVersion.
		/// </summary>
		private UpdateMonoCalendar updateCalendar;
		/// <summary>
		/// Major.Minor.Build of the entry assembly. It is shown in the title bar and compared with
		/// the stored Version key at load.
		/// </summary>
		private string version;

		/// <summary>
		/// Calendars are loaded into wc before any setting is applied. The stored view style is
		/// applied last, through the View menu handlers, so toolbar state and settings agree.
		/// </summary>
		public MonoCalendarApp(string windowsCulture)
		{
			string configFolder;

			// Settings and calendar files live in ApplicationData\.config\MonoCalendar, created on
			// first run.
			configFolder = Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.ApplicationData), ".config");
			// CloseMonoCalendar builds this same path again, so a change here must also be made
			// there.
			configFolder = Path.Combine(configFolder, "MonoCalendar");
			
			DirectoryInfo di = new DirectoryInfo(configFolder);
			
			if (!di.Exists)
			{
				// DirectoryInfo.Create also creates a missing .config parent, so a first run needs
				// no folders to exist beforehand.
				di.Create();
			}
			
			// Values come back from Get as object and are cast at each use, so each key must
			// always be stored with one type: int, uint, bool or string.
			Config = new MiniGConf(Path.Combine(configFolder, "settings.xml"));

			// The language is loaded before InitializeComponent and before Translate runs at the
			// end of the constructor.
			i18n.tr.Me.LoadLanguage((string)Config.Get("Language", 
				Thread.CurrentThread.CurrentUICulture.Name));

			InitializeComponent();
			
			//events from listview
			listView2.OnCheckedChanged += new ItemHandler(ListView2CheckedChanged);
			listView2.OnSelectedChanged += new EventHandler(ListView2SelectedChanged);
			// Renames in the list are copied into CalendarName, which also decides the .ics file
			// name written at exit.
			listView2.OnAfterLabelEdit += new ItemHandler(ListView2AfterLabelEdit);

			//Imagelist
			System.Windows.Forms.ImageList imageList1 = new ImageList();
			imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			imageList1.ImageSize = new System.Drawing.Size(16, 16);
			imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// Each name must match an embedded manifest resource exactly; otherwise the stream is
			// null and loading the image throws, which stops the constructor.
			imageList1.Images.Add(GetResourceImage("plus.png"));
			imageList1.Images.Add(GetResourceImage("viewList.png"));
			imageList1.Images.Add(GetResourceImage("left.png"));
			imageList1.Images.Add(GetResourceImage("day.png"));
			imageList1.Images.Add(GetResourceImage("week.png"));
			imageList1.Images.Add(GetResourceImage("month.png"));
			imageList1.Images.Add(GetResourceImage("right.png"));
			imageList1.Images.Add(GetResourceImage("information.png"));
			imageList1.Images.Add(GetResourceImage("zoom-less.png"));
			imageList1.Images.Add(GetResourceImage("zoom-more.png"));
			
			// Image indices follow the order the images were added to imageList1 above.
			toolBarButtonNewCalendar.ImageIndex = 0;
			toolBarButtonListView.ImageIndex = 1;
			toolBarButtonPrev.ImageIndex = 2;
			toolBarButtonDay.ImageIndex = 3;
			toolBarButtonWeek.ImageIndex = 4;
			toolBarButtonMonth.ImageIndex = 5;
			toolBarButtonNext.ImageIndex = 6;
			toolBarButtonInfo.ImageIndex = 7;
			toolBarButtonZoomLess.ImageIndex = 8;
			toolBarButtonZoomMore.ImageIndex = 9;

			// The Info toggle starts hidden, matching controlSplitter2, which starts with its info
			// panel hidden.
			toolBarButtonInfo.Visible = false;

			toolBar1.ImageList = imageList1;
			
			// Must follow InitializeComponent, because the splitters take over the four panels
			// that the designer had added to the form.
			setControlSplitters();

			Version v;
			v =  Assembly.GetEntryAssembly().GetName().Version;
			version = String.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build);
			this.Text = String.Format("MonoCalendar {0}", version);

			//Load MonthCalendar.
			monthCalendar2.Date = DateTime.Now;
			// Both dates start out equal, and the DateChanged handlers keep them that way
			// afterwards.
			wc.Date = monthCalendar2.Date;
			
			//Load Calendars.
			string[] files = Directory.GetFiles(configFolder, "*.ics");
			// Each .ics file becomes one checked, and so visible, calendar. The list order is
			// whatever GetFiles returns, which is not guaranteed to be sorted.
			foreach(string f in files)
			{
				CalData cal = wc.NewCalData();
				cal.LoadICS(f);
				
				MonoCalendar.ListView.ListViewItem item = 
					new MonoCalendar.ListView.ListViewItem();
				item.Checked = true;
				// The list text is the name read from the file's contents, not the file name.
				item.Text = cal.CalendarName;
				item.Color = cal.ColorBorder;
				item.Tag = cal;
				listView2.Items.Add(item);
			}
			
			// With no saved .ics files, two default calendars are created so the list is never
			// empty.
			if(listView2.Items.Count < 1)
			{
				CalData cal = wc.NewCalData();
				// These default names are translated, so their language depends on the one loaded
				// above.
				cal.CalendarName = i18n.tr.GetString("Personal");
			
				MonoCalendar.ListView.ListViewItem item = 
					new MonoCalendar.ListView.ListViewItem();
				item.Text = cal.CalendarName;
				item.Color = cal.ColorBorder;
				item.Checked = true;
				item.Tag = cal;
				listView2.Items.Add(item);				

				cal = wc.NewCalData();
				cal.CalendarName = i18n.tr.GetString("Work");
			
				item = new MonoCalendar.ListView.ListViewItem();
				item.Text = cal.CalendarName;
				item.Color = cal.ColorBorder;
				item.Checked = true;
				item.Tag = cal;
				listView2.Items.Add(item);
			}

			wc.UpdateCalendar();
			
			// The handler is attached before the Set calls below, so storing each value also
			// pushes it into the calendar widgets.
			Config.OnChange += new MiniGConf.KeyHandler(OnChangeConfig);
			
			//Take the values of config
			DateTimeFormatInfo dtfi = 
				CultureInfo.CurrentCulture.DateTimeFormat;
			
			// Reading and writing back each value stores the default the first time, so
			// settings.xml always holds these keys.
			Config.Set("FirstDayOfWeek", (uint)Config.Get("FirstDayOfWeek", 
				(uint)dtfi.FirstDayOfWeek));
			// DaysByWeek is read twice with the same default, so wc and the picker agree even when
			// the key is missing.
			wc.DaysByWeek = (int)Config.Get("DaysByWeek", 7);
			wc.TimeFormat = (int)Config.Get("TimeFormat", 1);
			monthCalendar2.DaysByWeek = (int)Config.Get("DaysByWeek", 7);
			wc.Alpha = (int)Config.Get("AlphaEvent", 200);
			wc.StartHour = (int)Config.Get("StartHour", 8);
			wc.EndHour = (int)Config.Get("EndHour", 18);
			// HoursViewed is stored as uint, and the (uint)12 default keeps the cast valid when
			// the key is missing.
			wc.HoursViewed = (uint)Config.Get("HoursViewed", (uint)12);
			// The values written back are the ones read from wc, so settings.xml holds whatever wc
			// kept.
			Config.Set("StartHour", wc.StartHour);
			Config.Set("EndHour", wc.EndHour);
			Config.Set("HoursViewed", wc.HoursViewed);
			// This Set raises OnChangeConfig, which shows the tray icon when the stored flag is
			// true.
			Config.Set("NotifyIcon", (bool)Config.Get("NotifyIcon", false));

			// PerformClick updates the toolbar buttons and stores CalendarStyle, which through
			// OnChangeConfig sets the view style of both calendars.
			switch ((CalendarStyle)Config.Get("CalendarStyle", 
				(int)CalendarStyle.Weeks))
			{
				case CalendarStyle.Days:
					menuItemViewDays.PerformClick();
					break;
				case CalendarStyle.Months:
					menuItemViewMonths.PerformClick();
					break;
				// Any unknown stored style number falls back to weeks.
				default:
					menuItemViewWeeks.PerformClick();
					break;
			}
			
			updateCalendar = new UpdateMonoCalendar(windowsCulture);
			updateCalendar.NewVersion += new EventHandler(UpdateNewVersion);

			// Runs last, so the Spanish texts set by InitializeComponent are replaced by the
			// loaded language.
			Translate();
		}

		/// <summary>
		/// Builds a tree of three splitters. controlSplitter1 joins the list panel and the month
		/// picker panel, controlSplitter2 joins the calendar panel and the info panel, and
		/// controlSplitterAll holds both.
		/// </summary>
		private void setControlSplitters()
		{
			base.SuspendLayout();
			
			controlSplitter1 = new ControlSplitter();
			controlSplitter1.Orientation = Orientation.Horizontal;
			controlSplitter1.Controls.Add(this.panelListView);
			controlSplitter1.Controls.Add(this.panelMonthCalendar);
			// These are the drag limits for the list and picker split; MonoCalendarAppResize later
			// recomputes MaxPos from the window height.
			controlSplitter1.MinPos = 100;
			controlSplitter1.MaxPos = 500;
			controlSplitter1.BeginResize += 
				new EventHandler(controlSplitter1BeginResize);
			controlSplitter1.FinishResize += 
				new EventHandler(controlSplitter1FinishResize);

			controlSplitter2 = new ControlSplitter();
			controlSplitter2.Controls.Add(this.panelCalendar);
			controlSplitter2.Controls.Add(this.panelInfo);
			controlSplitter2.ControlHidden = true;
			controlSplitter2.Pos = 200;
			controlSplitter2.MaxPos = 250;
			controlSplitter2.FinishResize += new EventHandler(controlSplitter2FinishResize);

			controlSplitterAll = new ControlSplitter();
			controlSplitterAll.Controls.Add(controlSplitter1);
			controlSplitterAll.Controls.Add(controlSplitter2);
			controlSplitterAll.ControlBigger = 1;
			controlSplitterAll.Resizable = false;
			controlSplitterAll.Pos = 168;
			// Only controlSplitterAll is added to the form; the other two reach the form as its
			// children.
			this.Controls.Add(controlSplitterAll);
			
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Replaces every visible text with the current language. It runs at the end of the
		/// constructor and again when the Language setting changes.
		/// </summary>
		private void Translate()
		{
			menuItemClose.Text = i18n.tr.GetString("&Close");
			menuItemNotifyExit.Text = i18n.tr.GetString("&Close");
			menuItemOpenMC.Text = i18n.tr.GetString("&Open MonoCalendar");

			menuItemFile.Text = i18n.tr.GetString("&File");
			menuItemEdit.Text = i18n.tr.GetString("&Edit");
			menuItemView.Text = i18n.tr.GetString("&View");
			menuItemHelp.Text = i18n.tr.GetString("&Help");

			menuItemNewEvent.Text = i18n.tr.GetString("New &event");
			menuItemNewCalendar.Text = i18n.tr.GetString("New c&alendar");
			menuItemImport.Text = i18n.tr.GetString("&Import...");
			menuItemExport.Text = i18n.tr.GetString("E&xport...");
			menuItemPreferences.Text = i18n.tr.GetString("&Preferences");
			menuItemGPL.Text = i18n.tr.GetString("&GPL...");
			menuItemAbout.Text = i18n.tr.GetString("&About us...");

			toolBarButtonDay.Text = i18n.tr.GetString("Day");
			toolBarButtonWeek.Text = i18n.tr.GetString("Week");
			toolBarButtonMonth.Text = i18n.tr.GetString("Month");
			toolBarButtonListView.Text = i18n.tr.GetString("Lateral");			
			toolBarButtonNewCalendar.ToolTipText = 
				i18n.tr.GetString("New Calendar");
			toolBarButtonNext.ToolTipText = i18n.tr.GetString("Next");
			toolBarButtonPrev.ToolTipText = i18n.tr.GetString("Previous");
			toolBarButtonInfo.ToolTipText = 
				i18n.tr.GetString("Information");
			toolBarButtonZoomLess.ToolTipText = i18n.tr.GetString("Zoom out");
			toolBarButtonZoomMore.ToolTipText = i18n.tr.GetString("Zoom in");

			listView2.Title = i18n.tr.GetString("Calendars");

			menuItemCheckUpdate.Text = i18n.tr.GetString("&Check updates");

			menuItemViewToday.Text = i18n.tr.GetString("&Go Today");
			menuItemViewDays.Text = i18n.tr.GetString("View &days");
			menuItemViewMonths.Text = i18n.tr.GetString("View &months");
			menuItemViewWeeks.Text = i18n.tr.GetString("View &weeks");
			menuItemViewNext.Text = i18n.tr.GetString("&Next");
			menuItemViewPrev.Text = i18n.tr.GetString("&Previous");

			menuItemLanguage.Text = i18n.tr.GetString("&Select Language");

			//translate in calendar formats
			wc.Translate("NewEvent", i18n.tr.GetString("New event"));
			// The arguments are .NET custom date patterns, translated so each language can reorder
			// day and month; %d is the day-of-month specifier.
			wc.Translate("DateFormatShort",  i18n.tr.GetString("M/%d"));
			wc.Translate("DateFormatNormal",  i18n.tr.GetString("ddd %d"));
			wc.Translate("DateFormatLong", i18n.tr.GetString("ddd, MMM %d"));
			wc.Translate("DateFormatLong2", i18n.tr.GetString("dddd, MMMM %d"));
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			bool notAppOpen;

			// The named mutex allows a single running instance; a second start finds it owned and
			// exits without showing a window.
			Mutex mutex = new Mutex(true, "MonoCalendar", out notAppOpen);

			if (notAppOpen)
			{
				// The translator instance must exist before the form is built, because the
				// constructor loads a language through i18n.tr.Me.
				new i18n.tr();

				MonoCalendarApp app = new MonoCalendarApp(
					Thread.CurrentThread.CurrentUICulture.Name);
				// Blocks until the message loop ends, which CloseMonoCalendar triggers through
				// Application.Exit.
				Application.Run(app);

				// The mutex is held for the whole run and released only after the window's message
				// loop has returned.
				mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Reads an embedded image by its manifest name from the calling assembly; the constructor
		/// is the caller here, so this is this program's own assembly.
		/// </summary>
		private Image GetResourceImage(string name)
		{
			Assembly a = Assembly.GetCallingAssembly();
			System.IO.Stream str = a.GetManifestResourceStream(name);
			return Image.FromStream(str);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
   			  System.Resources.ResourceManager resources =
						new System.Resources.ResourceManager(typeof(MonoCalendarApp));
   			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
   			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
   			this.toolBarButtonMonth = new System.Windows.Forms.ToolBarButton();
   			this.menuItemOpenMC = new System.Windows.Forms.MenuItem();
   			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
   			this.toolBarButtonNext = new System.Windows.Forms.ToolBarButton();
   			this.menuItemViewNext = new System.Windows.Forms.MenuItem();
   			this.menuItem8 = new System.Windows.Forms.MenuItem();
   			this.menuItem9 = new System.Windows.Forms.MenuItem();
   			this.menuItemFile = new System.Windows.Forms.MenuItem();
   			this.menuItemCheckUpdate = new System.Windows.Forms.MenuItem();
   			this.menuItem7 = new System.Windows.Forms.MenuItem();
   			this.menuItem1 = new System.Windows.Forms.MenuItem();
   			this.menuItem2 = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonDay = new System.Windows.Forms.ToolBarButton();
   			this.menuItemViewWeeks = new System.Windows.Forms.MenuItem();
   			this.panelMonthCalendar = new System.Windows.Forms.Panel();
   			this.menuItemViewDays = new System.Windows.Forms.MenuItem();
   			this.menuItemExit = new System.Windows.Forms.MenuItem();
   			this.monthCalendar2 = new MonoCalendar.MonthCalendar.MonthCalendar();
   			this.menuItemHelp = new System.Windows.Forms.MenuItem();
   			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
   			this.toolBar1 = new System.Windows.Forms.ToolBar();
   			this.menuItemView = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonNewCalendar = new System.Windows.Forms.ToolBarButton();
   			this.menuItemExport = new System.Windows.Forms.MenuItem();
   			this.panelInfo = new System.Windows.Forms.Panel();
   			this.contextMenuNotifyIcon = new System.Windows.Forms.ContextMenu();
   			this.menuItemClose = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonZoomMore = new System.Windows.Forms.ToolBarButton();
   			this.toolBarButtonZoomLess = new System.Windows.Forms.ToolBarButton();
   			this.menuItemNewCalendar = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonInfo = new System.Windows.Forms.ToolBarButton();
   			this.menuItemPreferences = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonListView = new System.Windows.Forms.ToolBarButton();
   			this.menuItemViewPrev = new System.Windows.Forms.MenuItem();
   			this.wc = new CalWidget.Calendar();
   			this.panelListView = new System.Windows.Forms.Panel();
   			this.menuItemNotifyExit = new System.Windows.Forms.MenuItem();
   			this.menuItemAbout = new System.Windows.Forms.MenuItem();
   			this.mainMenu1 = new System.Windows.Forms.MainMenu();
   			this.menuItemViewToday = new System.Windows.Forms.MenuItem();
   			this.info1 = new MonoCalendar.info();
   			this.menuItemGPL = new System.Windows.Forms.MenuItem();
   			this.menuItem11 = new System.Windows.Forms.MenuItem();
   			this.toolBarButtonPrev = new System.Windows.Forms.ToolBarButton();
   			this.menuItemViewMonths = new System.Windows.Forms.MenuItem();
   			this.menuItem12 = new System.Windows.Forms.MenuItem();
   			this.panelCalendar = new System.Windows.Forms.Panel();
   			this.toolBarButtonWeek = new System.Windows.Forms.ToolBarButton();
   			this.menuItemEdit = new System.Windows.Forms.MenuItem();
   			this.menuItemImport = new System.Windows.Forms.MenuItem();
   			this.listView2 = new MonoCalendar.ListView.ListView();
   			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
   			this.menuItemNewEvent = new System.Windows.Forms.MenuItem();
   			this.panelMonthCalendar.SuspendLayout();
   			this.panelInfo.SuspendLayout();
   			this.panelListView.SuspendLayout();
   			this.panelCalendar.SuspendLayout();
   			this.SuspendLayout();
   			// 
   			// toolBarButton3
   			// 
   			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
   			this.toolBarButton3.Visible = false;
   			// 
   			// toolBarButton2
   			// 
   			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
   			// 
   			// toolBarButtonMonth
   			// 
   			this.toolBarButtonMonth.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
   			this.toolBarButtonMonth.Text = "Mes";
   			// 
   			// menuItemOpenMC
   			// 
   			this.menuItemOpenMC.DefaultItem = true;
   			this.menuItemOpenMC.Index = 0;
   			this.menuItemOpenMC.Text = "&Open MonoCalendar";
   			this.menuItemOpenMC.Click += new System.EventHandler(this.MenuItemOpenMCClick);
   			// 
   			// notifyIcon1
   			// 
   			this.notifyIcon1.ContextMenu = this.contextMenuNotifyIcon;
   			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
   			this.notifyIcon1.Text = "MonoCalendar";
   			this.notifyIcon1.DoubleClick += new System.EventHandler(this.NotifyIcon1DoubleClick);
   			// 
   			// toolBarButtonNext
   			// 
   			this.toolBarButtonNext.ToolTipText = "Siguiente";
   			// 
   			// menuItemViewNext
   			// 
   			this.menuItemViewNext.Index = 6;
   			this.menuItemViewNext.Text = "Siguie&nte";
   			this.menuItemViewNext.Click += new System.EventHandler(this.MenuItemViewNextClick);
   			// 
   			// menuItem8
   			// 
   			this.menuItem8.Index = 1;
   			this.menuItem8.Text = "-";
   			// 
   			// menuItem9
   			// 
   			this.menuItem9.Index = 2;
   			this.menuItem9.Text = "-";
   			// 
   			// menuItemFile
   			// 
   			this.menuItemFile.Index = 0;
   			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemNewEvent,
   						this.menuItemNewCalendar,
   						this.menuItem9,
   						this.menuItemImport,
   						this.menuItemExport,
   						this.menuItem7,
   						this.menuItemClose});
   			this.menuItemFile.Text = "&Archivo";
   			// 
   			// menuItemCheckUpdate
   			// 
   			this.menuItemCheckUpdate.Index = 2;
   			this.menuItemCheckUpdate.Text = "&Buscar actualizaciones";
   			this.menuItemCheckUpdate.Click += new System.EventHandler(this.MenuItemCheckUpdateClick);
   			// 
   			// menuItem7
   			// 
   			this.menuItem7.Index = 5;
   			this.menuItem7.Text = "-";
   			// 
   			// menuItem1
   			// 
   			this.menuItem1.Index = 1;
   			this.menuItem1.Text = "-";
   			// 
   			// menuItem2
   			// 
   			this.menuItem2.Index = 1;
   			this.menuItem2.Text = "-";
   			// 
   			// toolBarButtonDay
   			// 
   			this.toolBarButtonDay.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
   			this.toolBarButtonDay.Text = "Día";
   			// 
   			// menuItemViewWeeks
   			// 
   			this.menuItemViewWeeks.Index = 3;
   			this.menuItemViewWeeks.Shortcut = System.Windows.Forms.Shortcut.Ctrl2;
   			this.menuItemViewWeeks.Text = "Ver por &semanas";
   			this.menuItemViewWeeks.Click += new System.EventHandler(this.MenuItemViewWeeksClick);
   			// 
   			// panelMonthCalendar
   			// 
   			this.panelMonthCalendar.BackColor = System.Drawing.Color.White;
   			this.panelMonthCalendar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   			this.panelMonthCalendar.Controls.Add(this.monthCalendar2);
   			this.panelMonthCalendar.Location = new System.Drawing.Point(8, 264);
   			this.panelMonthCalendar.Name = "panelMonthCalendar";
   			this.panelMonthCalendar.Size = new System.Drawing.Size(141, 160);
   			this.panelMonthCalendar.TabIndex = 3;
   			// 
   			// menuItemViewDays
   			// 
   			this.menuItemViewDays.Index = 2;
   			this.menuItemViewDays.Shortcut = System.Windows.Forms.Shortcut.Ctrl1;
   			this.menuItemViewDays.Text = "Ver por &das";
   			this.menuItemViewDays.Click += new System.EventHandler(this.MenuItemViewDaysClick);
   			// 
   			// menuItemExit
   			// 
   			this.menuItemExit.Index = -1;
   			this.menuItemExit.Text = "";
   			// 
   			// monthCalendar2
   			// 
   			this.monthCalendar2.Date = new System.DateTime(2005, 3, 22, 0, 0, 0, 0);
   			this.monthCalendar2.DaysByWeek = 7;
   			this.monthCalendar2.Dock = System.Windows.Forms.DockStyle.Fill;
   			this.monthCalendar2.Location = new System.Drawing.Point(0, 0);
   			this.monthCalendar2.MonthsViewed = 1;
   			this.monthCalendar2.Name = "monthCalendar2";
   			this.monthCalendar2.OldHeight = 173;
   			this.monthCalendar2.Size = new System.Drawing.Size(137, 156);
   			this.monthCalendar2.Sizing = false;
   			this.monthCalendar2.Style = MonoCalendar.MonthCalendar.MonthCalendarStyle.Week;
   			this.monthCalendar2.TabIndex = 12;
   			this.monthCalendar2.Text = "monthCalendar2";
   			this.monthCalendar2.VisibleHeight = 173;
   			this.monthCalendar2.SizeHeightChanged += new System.EventHandler(this.MonthCalendar2SizeHeightChanged);
   			this.monthCalendar2.DateChanged += new System.EventHandler(this.MonthCalendar2DateChanged);
   			// 
   			// menuItemHelp
   			// 
   			this.menuItemHelp.Index = 3;
   			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemGPL,
   						this.menuItem2,
   						this.menuItemCheckUpdate,
   						this.menuItem11,
   						this.menuItemAbout});
   			this.menuItemHelp.Text = "&Ayuda";
   			// 
   			// menuItemLanguage
   			// 
   			this.menuItemLanguage.Index = 0;
   			this.menuItemLanguage.Text = "&Select Language";
   			this.menuItemLanguage.Click += new System.EventHandler(this.MenuItemLanguageClick);
   			// 
   			// toolBar1
   			// 
   			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
   			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
   						this.toolBarButtonNewCalendar,
   						this.toolBarButtonListView,
   						this.toolBarButton1,
   						this.toolBarButtonPrev,
   						this.toolBarButtonDay,
   						this.toolBarButtonWeek,
   						this.toolBarButtonMonth,
   						this.toolBarButtonNext,
   						this.toolBarButton2,
   						this.toolBarButtonZoomLess,
   						this.toolBarButtonZoomMore,
   						this.toolBarButton3,
   						this.toolBarButtonInfo});
   			this.toolBar1.DropDownArrows = true;
   			this.toolBar1.Location = new System.Drawing.Point(0, 0);
   			this.toolBar1.Name = "toolBar1";
   			this.toolBar1.ShowToolTips = true;
   			this.toolBar1.Size = new System.Drawing.Size(592, 28);
   			this.toolBar1.TabIndex = 9;
   			this.toolBar1.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
   			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar1ButtonClick);
   			// 
   			// menuItemView
   			// 
   			this.menuItemView.Index = 2;
   			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemViewToday,
   						this.menuItem8,
   						this.menuItemViewDays,
   						this.menuItemViewWeeks,
   						this.menuItemViewMonths,
   						this.menuItem12,
   						this.menuItemViewNext,
   						this.menuItemViewPrev});
   			this.menuItemView.Text = "&Ver";
   			// 
   			// toolBarButtonNewCalendar
   			// 
   			this.toolBarButtonNewCalendar.ToolTipText = "Nuevo Calendario";
   			// 
   			// menuItemExport
   			// 
   			this.menuItemExport.Index = 4;
   			this.menuItemExport.Text = "Exportar...";
   			this.menuItemExport.Click += new System.EventHandler(this.MenuItemExportClick);
   			// 
   			// panelInfo
   			// 
   			this.panelInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   			this.panelInfo.Controls.Add(this.info1);
   			this.panelInfo.Location = new System.Drawing.Point(560, 48);
   			this.panelInfo.Name = "panelInfo";
   			this.panelInfo.Size = new System.Drawing.Size(120, 376);
   			this.panelInfo.TabIndex = 11;
   			// 
   			// contextMenuNotifyIcon
   			// 
   			this.contextMenuNotifyIcon.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemOpenMC,
   						this.menuItemNotifyExit});
   			// 
   			// menuItemClose
   			// 
   			this.menuItemClose.Index = 6;
   			this.menuItemClose.Text = "&Cerrar";
   			this.menuItemClose.Click += new System.EventHandler(this.MenuItemCloseClick);
   			// 
   			// toolBarButtonZoomMore
   			// 
   			this.toolBarButtonZoomMore.ToolTipText = "Zoom +";
   			// 
   			// toolBarButtonZoomLess
   			// 
   			this.toolBarButtonZoomLess.ToolTipText = "Zoom -";
   			// 
   			// menuItemNewCalendar
   			// 
   			this.menuItemNewCalendar.Index = 1;
   			this.menuItemNewCalendar.Text = "Nuevo calendario";
   			this.menuItemNewCalendar.Click += new System.EventHandler(this.MenuItemNewCalendarClick);
   			// 
   			// toolBarButtonInfo
   			// 
   			this.toolBarButtonInfo.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
   			this.toolBarButtonInfo.ToolTipText = "Informacin";
   			this.toolBarButtonInfo.Visible = false;
   			// 
   			// menuItemPreferences
   			// 
   			this.menuItemPreferences.Index = 2;
   			this.menuItemPreferences.Text = "&Preferencias";
   			this.menuItemPreferences.Click += new System.EventHandler(this.MenuItemPreferencesClick);
   			// 
   			// toolBarButtonListView
   			// 
   			this.toolBarButtonListView.Pushed = true;
   			this.toolBarButtonListView.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
   			this.toolBarButtonListView.Text = "Lateral";
   			// 
   			// menuItemViewPrev
   			// 
   			this.menuItemViewPrev.Index = 7;
   			this.menuItemViewPrev.Text = "&Anterior";
   			this.menuItemViewPrev.Click += new System.EventHandler(this.MenuItemViewPrevClick);
   			// 
   			// wc
   			// 
   			this.wc.Alpha = 50;
   			this.wc.Date = new System.DateTime(2005, 2, 17, 0, 0, 0, 0);
   			this.wc.DaysByWeek = 7;
   			this.wc.Dock = System.Windows.Forms.DockStyle.Fill;
   			this.wc.EndHour = 24;
   			this.wc.Location = new System.Drawing.Point(0, 0);
   			this.wc.Name = "wc";
   			this.wc.Size = new System.Drawing.Size(388, 372);
   			this.wc.StartHour = 0;
   			this.wc.Style = CalWidget.CalendarStyle.Weeks;
   			this.wc.TabIndex = 0;
   			this.wc.TimeFormat = 1;
   			this.wc.StyleChanged += new System.EventHandler(this.WcStyleChanged);
   			this.wc.CalendarChanged += new System.EventHandler(this.WcCalendarChanged);
   			this.wc.DateChanged += new System.EventHandler(this.WcDateChanged);
   			// 
   			// panelListView
   			// 
   			this.panelListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   			this.panelListView.Controls.Add(this.listView2);
   			this.panelListView.Location = new System.Drawing.Point(8, 48);
   			this.panelListView.Name = "panelListView";
   			this.panelListView.Size = new System.Drawing.Size(141, 208);
   			this.panelListView.TabIndex = 0;
   			// 
   			// menuItemNotifyExit
   			// 
   			this.menuItemNotifyExit.Index = 1;
   			this.menuItemNotifyExit.Text = "&Exit";
   			this.menuItemNotifyExit.Click += new System.EventHandler(this.MenuItemNotifyExitClick);
   			// 
   			// menuItemAbout
   			// 
   			this.menuItemAbout.Index = 4;
   			this.menuItemAbout.Text = "&Acerca de...";
   			this.menuItemAbout.Click += new System.EventHandler(this.MenuItemAboutClick);
   			// 
   			// mainMenu1
   			// 
   			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemFile,
   						this.menuItemEdit,
   						this.menuItemView,
   						this.menuItemHelp});
   			// 
   			// menuItemViewToday
   			// 
   			this.menuItemViewToday.Index = 0;
   			this.menuItemViewToday.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
   			this.menuItemViewToday.Text = "&Ir a Hoy";
   			this.menuItemViewToday.Click += new System.EventHandler(this.MenuItemViewTodayClick);
   			// 
   			// info1
   			// 
   			this.info1.BackColor = System.Drawing.Color.White;
   			this.info1.Dock = System.Windows.Forms.DockStyle.Fill;
   			this.info1.Location = new System.Drawing.Point(0, 0);
   			this.info1.Name = "info1";
   			this.info1.Size = new System.Drawing.Size(116, 372);
   			this.info1.TabIndex = 0;
   			// 
   			// menuItemGPL
   			// 
   			this.menuItemGPL.Index = 0;
   			this.menuItemGPL.Text = "&GPL...";
   			this.menuItemGPL.Click += new System.EventHandler(this.MenuItemGPLClick);
   			// 
   			// menuItem11
   			// 
   			this.menuItem11.Index = 3;
   			this.menuItem11.Text = "-";
   			// 
   			// toolBarButtonPrev
   			// 
   			this.toolBarButtonPrev.ToolTipText = "Anterior";
   			// 
   			// menuItemViewMonths
   			// 
   			this.menuItemViewMonths.Index = 4;
   			this.menuItemViewMonths.Shortcut = System.Windows.Forms.Shortcut.Ctrl3;
   			this.menuItemViewMonths.Text = "Ver por &meses";
   			this.menuItemViewMonths.Click += new System.EventHandler(this.MenuItemViewMonthsClick);
   			// 
   			// menuItem12
   			// 
   			this.menuItem12.Index = 5;
   			this.menuItem12.Text = "-";
   			// 
   			// panelCalendar
   			// 
   			this.panelCalendar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   			this.panelCalendar.Controls.Add(this.wc);
   			this.panelCalendar.Cursor = System.Windows.Forms.Cursors.Arrow;
   			this.panelCalendar.Location = new System.Drawing.Point(160, 48);
   			this.panelCalendar.Name = "panelCalendar";
   			this.panelCalendar.Size = new System.Drawing.Size(392, 376);
   			this.panelCalendar.TabIndex = 2;
   			// 
   			// toolBarButtonWeek
   			// 
   			this.toolBarButtonWeek.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
   			this.toolBarButtonWeek.Text = "Semana";
   			// 
   			// menuItemEdit
   			// 
   			this.menuItemEdit.Index = 1;
   			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
   						this.menuItemLanguage,
   						this.menuItem1,
   						this.menuItemPreferences});
   			this.menuItemEdit.Text = "&Editar";
   			// 
   			// menuItemImport
   			// 
   			this.menuItemImport.Index = 3;
   			this.menuItemImport.Text = "Importar...";
   			this.menuItemImport.Click += new System.EventHandler(this.MenuItemImportClick);
   			// 
   			// listView2
   			// 
   			this.listView2.Dock = System.Windows.Forms.DockStyle.Fill;
   			this.listView2.Location = new System.Drawing.Point(0, 0);
   			this.listView2.Name = "listView2";
   			this.listView2.Size = new System.Drawing.Size(137, 204);
   			this.listView2.TabIndex = 1;
   			this.listView2.Text = "listView2";
   			this.listView2.Title = "";
   			this.listView2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView2KeyDown);
   			// 
   			// toolBarButton1
   			// 
   			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
   			// 
   			// menuItemNewEvent
   			// 
   			this.menuItemNewEvent.Index = 0;
   			this.menuItemNewEvent.Text = "Nuevo evento";
   			this.menuItemNewEvent.Click += new System.EventHandler(this.MenuItemNewEventClick);
   			// 
   			// MonoCalendarApp
   			// 
   			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
   			this.ClientSize = new System.Drawing.Size(592, 423);
   			this.Controls.Add(this.panelInfo);
   			this.Controls.Add(this.panelListView);
   			this.Controls.Add(this.panelMonthCalendar);
   			this.Controls.Add(this.panelCalendar);
   			this.Controls.Add(this.toolBar1);
   			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
   			this.Menu = this.mainMenu1;
   			this.MinimumSize = new System.Drawing.Size(600, 450);
   			this.Name = "MonoCalendarApp";
   			this.Text = "MonoCalendar";
   			this.Resize += new System.EventHandler(this.MonoCalendarAppResize);
   			this.Closing += new System.ComponentModel.CancelEventHandler(this.MonoCalendarAppClosing);
   			this.Load += new System.EventHandler(this.MonoCalendarAppLoad);
   			this.Closed += new System.EventHandler(this.MonoCalendarAppClosed);
   			this.panelMonthCalendar.ResumeLayout(false);
   			this.panelInfo.ResumeLayout(false);
   			this.panelListView.ResumeLayout(false);
   			this.panelCalendar.ResumeLayout(false);
   			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Applies a changed setting to the widgets; keys not listed here are only stored.
		/// </summary>
		private void OnChangeConfig(string key, object value)
		{
			// Each cast must match the type its key was stored with: uint for FirstDayOfWeek and
			// HoursViewed, bool for NotifyIcon, string for Language, and int for the rest,
			// including CalendarStyle.
			switch (key)
			{
				case "NotifyIcon":
					notifyIcon1.Visible = (bool)value;
					break;
				case "FirstDayOfWeek":
					// Both calendars receive the same value, so they never disagree on the first
					// day of the week.
					wc.FirstDayOfWeek = (uint)value;
					monthCalendar2.FirstDayOfWeek = (uint)value;
					break;
				case "DaysByWeek":
					wc.DaysByWeek = (int)value;
					monthCalendar2.DaysByWeek = (int)value;
					break;
				case "StartHour":
					wc.StartHour = (int)value;
					break;
				case "EndHour":
					wc.EndHour = (int)value;
					break;
				case "Language":
					// Changing the language reloads the texts and redraws both calendars, because
					// wc's date formats are set inside Translate.
					i18n.tr.Me.LoadLanguage((string)value);
					
					Translate();

					monthCalendar2.UpdateCalendar();
					wc.UpdateCalendar();
					break;
				case "TimeFormat":
					wc.TimeFormat = (int)value;
					break;
				case "CalendarStyle":
					// The month picker style follows the main view; any style other than Weeks or
					// Months maps to days.
					wc.Style = (CalendarStyle) value;
					
					switch ((CalendarStyle)value)
					{
						case CalendarStyle.Weeks:
							monthCalendar2.Style = 
								MonthCalendarStyle.Week;
							break;
						case CalendarStyle.Months:
							monthCalendar2.Style = 
								MonthCalendarStyle.Month;
							break;
						default:
							monthCalendar2.Style = 
								MonthCalendarStyle.Day;
							break;
					}
					break;
				case "HoursViewed":
					wc.HoursViewed = (uint) value;
					break;
				case "AlphaEvent":
					wc.Alpha = (int) value;
					break;
			}
		}

		/// <summary>
		/// Runs on window resize, at the end of a controlSplitter1 drag and when the picker reports
		/// a new height, so the split always snaps back to the picker's height.
		/// </summary>
		private void ResizeMonthCalendar()
		{
			// The splitter is placed at the picker's visible height plus the panel border
			// thickness (outer minus client height) plus 3 pixels. Example: 173 visible and a 4
			// pixel border give 180.
			controlSplitter1.Pos = monthCalendar2.VisibleHeight + 
				panelMonthCalendar.Height - 
				panelMonthCalendar.ClientRectangle.Height+ 3;
		}

		/// <summary>
		/// Runs after a controlSplitter2 drag and on every window resize.
		/// </summary>
		private void ResizeInfo()
		{
			// An open info panel dragged narrower than 100 pixels is hidden; afterwards the width
			// is always reset to 200.
			if (!this.controlSplitter2.ControlHidden)
			{
				if (this.controlSplitter2.Pos < 100)
				{
					this.controlSplitter2.ControlHidden = true;
				}
			}
			
			// Even a hidden panel is given 200, so reopening it shows the default width.
			this.controlSplitter2.Pos = 200;

			// Buttons[12] is the Info toggle.
			this.toolBar1.Buttons[12].Pushed = 
				!this.controlSplitter2.ControlHidden;
		}

		private void controlSplitter1BeginResize(object sender, EventArgs e)
		{
			// Stays true for the whole drag of controlSplitter1; controlSplitter1FinishResize
			// clears it after snapping the split.
			monthCalendar2.Sizing = true;
		}

		private void controlSplitter1FinishResize(object sender, EventArgs e)
		{
			ResizeMonthCalendar();
			monthCalendar2.Sizing = false;
		}

		private void MonthCalendar2SizeHeightChanged(object sender, EventArgs e)
		{
			ResizeMonthCalendar();
		}

		private void controlSplitter2FinishResize(object sender, EventArgs e)
		{
			ResizeInfo();
		}

		private void MonoCalendarAppResize(object sender, System.EventArgs e)
		{
			int margin;

			// Minimized windows and zero client sizes are skipped so no splitter is set to a
			// negative or zero range.
			if (this.WindowState == FormWindowState.Minimized)
			{
				return;
			}

			if ((this.ClientRectangle.Width == 0) || 
				(this.ClientRectangle.Height == 0))
			{
				return;
			}
			
			// A 5 pixel gap is kept on every side of controlSplitterAll and below the toolbar.
			margin = 5;
			
			// The upper panel may grow only until 159 pixels remain below it for the month picker.
			controlSplitter1.MaxPos = this.ClientRectangle.Height -
				(this.toolBar1.Bottom + 159);

			// The left column width is 137 plus the month panel's horizontal border plus 2, so the
			// picker's client area stays 137 pixels wide.
			controlSplitterAll.Pos = 137 + 
				panelMonthCalendar.Width - 
				panelMonthCalendar.ClientRectangle.Width + 2;

			// Example: a 592 by 423 client area with the toolbar ending at 28 gives bounds of 5,
			// 33, 582 and 385.
			this.controlSplitterAll.SetBounds(margin, 
				this.toolBar1.Bottom + margin,
				this.ClientRectangle.Width - (margin * 2), 
				this.ClientRectangle.Height - this.toolBar1.Bottom - (margin * 2));						

			// The snaps run last, so they use the bounds just set.
			ResizeMonthCalendar();
			ResizeInfo();
		}

		private void MenuItemNewEventClick(object sender, System.EventArgs e)
		{
			wc.NewEvent();
		}

		private void MenuItemNewCalendarClick(object sender, System.EventArgs e)
		{
			bool notFound = true;

			int i = 1;
			string name = "";

			// Finds the first unused default name: "Without title", then "Without title 2",
			// "Without title 3", and so on. Each pass restarts the scan after a clash, so the loop
			// ends only when no calendar has the name.
			while (notFound)
			{
				notFound = false;

				if (i == 1)
				{
					name = i18n.tr.GetString("Without title");
				}
				else
				{
					name = String.Format("{0} {1}", 
						i18n.tr.GetString("Without title"), i);
				}

				// Example: with "Without title" and "Without title 2" already present, the first
				// pass raises i to 2 and the second raises it to 3. The third pass finds no clash
				// and ends the loop.
				foreach (CalData cal in wc.CalendarData)
				{
					if (name == cal.CalendarName)
					{
						notFound = true;
						i++;
					}
				}

			}
			
			// The new calendar is added, selected and opened for label editing; the edited name
			// reaches CalendarName in ListView2AfterLabelEdit.
			CalData c = wc.NewCalData();
			c.CalendarName = name;

			MonoCalendar.ListView.ListViewItem item = 
				new MonoCalendar.ListView.ListViewItem();
			item.Text = c.CalendarName;
			item.Checked = true;
			item.Color = c.ColorBorder;
			item.Tag = c;
			listView2.Items.Add(item);
			listView2.Selected = item;			
			listView2.EditLabel();
		}

		private void ToolBar1ButtonClick(object sender, 
			System.Windows.Forms.ToolBarButtonClickEventArgs
			e)
		{
			// Cases are toolbar indices, so they depend on the button order added in
			// InitializeComponent; indices 2, 8 and 11 are separators and have no case.
			switch (toolBar1.Buttons.IndexOf(e.Button))
			{
				case 0:
					menuItemNewCalendar.PerformClick();
					break;
				// Index 1 hides or shows the whole side column by toggling controlSplitterAll.
				case 1:
					this.controlSplitterAll.ControlHidden = 
						!this.controlSplitterAll.ControlHidden;
					break;
				case 3:
					menuItemViewPrev.PerformClick();
					break;
				case 4:
					menuItemViewDays.PerformClick();
					break;
				case 5:
					menuItemViewWeeks.PerformClick();
					break;
				case 6:
					menuItemViewMonths.PerformClick();
					break;
				case 7:
					menuItemViewNext.PerformClick();
					break;
				// Button 9 is the zoom-out button and adds an hour to the visible range, while
				// button 10 (zoom in) removes one. The view keeps HoursViewed within 1 to 24, so
				// the decrement at 1 stays at 1.
				case 9:
					wc.HoursViewed += 1;
					// Stores the value wc now holds; OnChangeConfig then assigns that same value
					// back to wc.
					Config.Set("HoursViewed", wc.HoursViewed);
					break;
				case 10:
					wc.HoursViewed -= 1;
					Config.Set("HoursViewed", wc.HoursViewed);
					break;
				case 12:
					this.controlSplitter2.ControlHidden = 
						!this.controlSplitter2.ControlHidden;
					break;
			}
		}

		/// <summary>
		/// Any style change coming from the calendar widget switches the view to days.
		/// </summary>
		private void WcStyleChanged(object sender, EventArgs e)
		{
			// Going through PerformClick keeps the toolbar toggles and the stored CalendarStyle
			// consistent with wc.
			menuItemViewDays.PerformClick();
		}

		private void MenuItemViewDaysClick(object sender, System.EventArgs e)
		{
			// Buttons 4, 5 and 6 are Day, Week and Month; exactly one stays pushed, and Next and
			// Previous read that state to pick the step size.
			toolBar1.Buttons[4].Pushed = true;
			toolBar1.Buttons[5].Pushed = false;
			toolBar1.Buttons[6].Pushed = false;
			// Storing the style is what actually switches both views, through OnChangeConfig.
			Config.Set("CalendarStyle", (int)CalendarStyle.Days);
		}

		private void MenuItemViewWeeksClick(object sender, System.EventArgs e)
		{
			toolBar1.Buttons[4].Pushed = false;
			toolBar1.Buttons[5].Pushed = true;	
			toolBar1.Buttons[6].Pushed = false;
			Config.Set("CalendarStyle", (int)CalendarStyle.Weeks);
		}

		private void MenuItemViewMonthsClick(object sender, System.EventArgs e)
		{
			toolBar1.Buttons[4].Pushed = false;
			toolBar1.Buttons[5].Pushed = false;	
			toolBar1.Buttons[6].Pushed = true;
			Config.Set("CalendarStyle", (int)CalendarStyle.Months);
		}

		/// <summary>
		/// Moves by one day, seven days or one calendar month according to the pushed view button;
		/// with no view button pushed nothing happens.
		/// </summary>
		private void MenuItemViewNextClick(object sender, System.EventArgs e)
		{
			if (toolBar1.Buttons[4].Pushed)
			{
				// Only the picker's date is stepped; wc.Date is then copied from it, so both show
				// the same day.
				monthCalendar2.Date = monthCalendar2.Date.AddDays(1);
				wc.Date = monthCalendar2.Date;
				return;
			}
			
			if (toolBar1.Buttons[5].Pushed)
			{
				monthCalendar2.Date = monthCalendar2.Date.AddDays(7);
				wc.Date = monthCalendar2.Date;
				return;
			}
			
			if (toolBar1.Buttons[6].Pushed)
			{
				// AddMonths clamps to the month's last day; for example, 31 January steps to 28
				// February in a common year.
				monthCalendar2.Date = monthCalendar2.Date.AddMonths(1);
				wc.Date = monthCalendar2.Date;
				return;
			}
		}

		private void MenuItemViewPrevClick(object sender, System.EventArgs e)
		{
			if (toolBar1.Buttons[4].Pushed)
			{
				monthCalendar2.Date = monthCalendar2.Date.AddDays(-1);
				wc.Date = monthCalendar2.Date;
				return;
			}
			
			if (toolBar1.Buttons[5].Pushed)
			{
				monthCalendar2.Date = monthCalendar2.Date.AddDays(-7);
				wc.Date = monthCalendar2.Date;
				return;
			}
			
			if (toolBar1.Buttons[6].Pushed)
			{
				monthCalendar2.Date = monthCalendar2.Date.AddMonths(-1);
				wc.Date = monthCalendar2.Date;
				return;
			}
		}

		private void MenuItemViewTodayClick(object sender, System.EventArgs e)
		{
			// Today has no time part, unlike the DateTime.Now used at startup.
			monthCalendar2.Date = DateTime.Today;
			wc.Date = monthCalendar2.Date;
		}

		private void MenuItemPreferencesClick(object sender, System.EventArgs e)
		{
			// The dialog is disposed as soon as it closes, because ShowDialog does not dispose
			// modal forms on its own.
			Preferences preferences = new Preferences(0);
			preferences.ShowDialog(this);
			preferences.Dispose();
		}

		private void MenuItemAboutClick(object sender, System.EventArgs e)
		{
			About aboutForm = new About();
			aboutForm.ShowDialog(this);
			aboutForm.Dispose();
		}

		private void MenuItemGPLClick(object sender, System.EventArgs e)
		{
			GPL gplForm = new GPL();
			gplForm.ShowDialog(this);
			gplForm.Dispose();
		}

		/// <summary>
		/// Selecting a calendar makes it the only selected one and forces it visible and checked,
		/// which keeps the rule that the selection is never hidden.
		/// </summary>
		private void ListView2SelectedChanged(object sender, EventArgs ea)
		{
			MonoCalendar.ListView.ListViewItem item = listView2.Selected;
			
			if (item != null)
			{
				// Clearing every flag first keeps at most one calendar Selected in wc.
				foreach (CalData cal in wc.CalendarData)
				{
					cal.Selected = false;
				}
				CalData c = (CalData) item.Tag;
				c.Selected = true;
				c.Visible = true;
				item.Checked = true;
				wc.UpdateCalendar();
			}
		}

		private void ListView2CheckedChanged(MonoCalendar.ListView.ListViewItem item)
		{
			if (item != null)
			{
				// The selected calendar cannot be hidden: unchecking it is undone at once, and
				// only other calendars change visibility.
				if (item != listView2.Selected)
				{
					CalData c = (CalData) item.Tag;
					c.Visible = item.Checked;
					wc.UpdateCalendar();
				}
				else
				{
					item.Checked = true;
				}
			}
		}

		/// <summary>
		/// Shared by File Close, the tray Exit item and the form's Closed event. It saves settings
		/// and calendars, then ends the message loop.
		/// </summary>
		private void CloseMonoCalendar()
		{
			// Maximized must be read before the state is forced to Normal, because Left, Top and
			// the client size stored next are only meaningful for the restored window.
			Config.Set("Maximized", 
				(this.WindowState == FormWindowState.Maximized));
			this.WindowState = FormWindowState.Normal;

			Config.Set("Left", this.Left);
			Config.Set("Top", this.Top);
			// The client size is stored, not the outer size, matching how MonoCalendarAppLoad
			// restores it through ClientSize.
			Config.Set("Width", this.ClientSize.Width);
			Config.Set("Height", this.ClientSize.Height);
					
			string configFolder;

			configFolder = Path.Combine(Environment.GetFolderPath(
				Environment.SpecialFolder.ApplicationData), ".config");
			configFolder = Path.Combine(configFolder, "MonoCalendar");
			
			// Every saved .ics file is deleted before the current calendars are written, so a
			// renamed or removed calendar leaves no stale file behind. A calendar whose name maps
			// to a file already written here gets a numbered file name ("Work 2.ics").
			string[] files = Directory.GetFiles(configFolder, "*.ics");
			foreach(string f in files)
			{
				File.Delete(f);
			}

			foreach(CalData cal in wc.CalendarData)
			{
				string file = Path.Combine(configFolder, CalendarFileName(cal.CalendarName));
				// Names that differ only in replaced characters collide too: "A/B" and "A_B" both
				// map to A_B.ics, so the second one is written as A_B 2.ics.
				for(int n = 2; File.Exists(file); n++)
				{
					file = Path.Combine(configFolder, CalendarFileName(cal.CalendarName + " " + n));
				}
				cal.SaveICS(file);
			}

			notifyIcon1.Visible = false;
			Application.Exit();
		}

		/// <summary>
		/// Turns a calendar name into a file name by replacing each character that Windows forbids
		/// in file names with an underscore. Example: "Work/Home" becomes "Work_Home.ics".
		/// </summary>
		private static string CalendarFileName(string calendarName)
		{
			StringBuilder sb = new StringBuilder(calendarName);
			// The character set comes from the running platform, so fewer characters may be
			// replaced outside Windows.
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				sb.Replace(c, '_');
			}
			return String.Format("{0}.ics", sb.ToString());
		}

		private void MenuItemCloseClick(object sender, System.EventArgs e)
		{
			CloseMonoCalendar();
		}

		/// <summary>
		/// Runs after any close that was not cancelled, so closing the window while no tray icon is
		/// shown also saves everything.
		/// </summary>
		private void MonoCalendarAppClosed(object sender, System.EventArgs e)
		{
			CloseMonoCalendar();
		}

		/// <summary>
		/// Only the CalData name changes here; the file name follows at the next save in
		/// CloseMonoCalendar.
		/// </summary>
		private void ListView2AfterLabelEdit(MonoCalendar.ListView.ListViewItem item)
		{
			if (item != null)
			{
				CalData cal = (CalData) item.Tag;
				cal.CalendarName = item.Text;
			}
		}

		private void MenuItemExportClick(object sender, System.EventArgs e)
		{
			MonoCalendar.ListView.ListViewItem item = listView2.Selected;
			
			if (item != null)
			{
				CalData cal = (CalData) item.Tag;
				
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Filter = "Calendarios (*.ics)|*.ics";
				// The suggested name is the raw calendar name, without the character replacement
				// that CalendarFileName applies.
				sfd.FileName = cal.CalendarName + ".ics";

				if (sfd.ShowDialog() == DialogResult.OK)
				{
					cal.SaveICS(sfd.FileName);
				}
				
				sfd.Dispose();
			}
		}

		private void MenuItemImportClick(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Calendarios (*.ics)|*.ics";

			if (ofd.ShowDialog() == DialogResult.OK)
			{
				// The imported calendar is only held in memory; it is written to the config folder
				// at exit like the others.
				CalData cal = wc.NewCalData();
				cal.LoadICS(ofd.FileName);

				MonoCalendar.ListView.ListViewItem item = 
					new MonoCalendar.ListView.ListViewItem();
				item.Text = cal.CalendarName;
				item.Checked = true;
				item.Color = cal.ColorBorder;
				item.Tag = cal;
				listView2.Items.Add(item);
				listView2.Selected = item;
			}
			
			ofd.Dispose();
			// Redraws even when the dialog was cancelled.
			wc.UpdateCalendar();
		}

		private void MenuItemCheckUpdateClick(object sender, System.EventArgs e)
		{
			// Passes true, while the automatic check in MonoCalendarAppLoad passes false.
			updateCalendar.CheckVersion(true);
		}

		/// <summary>
		/// Raised when a newer version is found; the dialog is translated just before it is shown
		/// so it uses the current language.
		/// </summary>
		private void UpdateNewVersion(object sender, System.EventArgs e)
		{
			updateCalendar.Translate();
			updateCalendar.ShowDialog(this);
		}

		private void MonoCalendarAppLoad(object sender, System.EventArgs e)
		{
			// CheckUpdate 0 disables checks, 1 is daily, 3 monthly, and 2 or any other positive
			// value weekly.
			int typeCheck = (int)Config.Get("CheckUpdate", 2);
			
			if (typeCheck > 0)
			{
				string s;
				// LastCheckUpdate is stored as yyyyMMdd; the fixed substrings need at least 8
				// digits in that order.
				s = (string)Config.Get("LastCheckUpdate", "20050101");
				DateTime lastCheck = new DateTime(int.Parse(s.Substring(0, 4)), 
					int.Parse(s.Substring(4, 2)),
					int.Parse(s.Substring(6, 2)));
				
				bool checkUpdate = false;
				switch (typeCheck)
				{
					case 1: // Daily
						// The daily test compares strings, so any stored day other than today
						// triggers a check, even a later one.
						checkUpdate = (s != DateTime.Now.ToString("yyyyMMdd"));
						break;
					case 3: // once a month
						checkUpdate = lastCheck.AddMonths(1) < DateTime.Now;
						break;
					case 2: // once a week
					default:
						checkUpdate = lastCheck.AddDays(7) < DateTime.Now;
						break;
				}

				//check always if is a new version.
				if (version != (string)Config.Get("Version", "0.0.0"))
				{
					// The new version is stored before the check, so the forced check happens only
					// on the first start after the version changes.
					Config.Set("Version", version);
					checkUpdate = true;
				}
				
				if (checkUpdate)
				{
					updateCalendar.CheckVersion(false);
					// LastCheckUpdate is written right after CheckVersion returns, whatever it
					// reported.
					Config.Set("LastCheckUpdate", DateTime.Now.ToString("yyyyMMdd"));
				}
			}
			
			//Restore size
			this.ClientSize = new Size((int)Config.Get("Width", 680), 
				(int)Config.Get("Height", 430));
			this.Left = (int)Config.Get("Left", 0);
			this.Top = (int)Config.Get("Top", 0);
			
			// The window state is applied after restoring size and position, so the normal bounds
			// are kept under the maximized window. With no stored value it starts maximized.
			if (((bool)Config.Get("Maximized", true)))
			{
				this.WindowState = FormWindowState.Maximized;
			}
		}

		private void ListView2KeyDown(object sender, 
			System.Windows.Forms.KeyEventArgs e)
		{
			MonoCalendar.ListView.ListViewItem item;
			int pos;
			CalData cal;
			switch(e.KeyCode)
			{
				case System.Windows.Forms.Keys.Delete:
					// At least one calendar must always remain, so Delete is ignored when only one
					// is listed.
					if (listView2.Items.Count > 1)
					{
						item = listView2.Selected;
						if (listView2.Selected != null)
						{
							pos = listView2.Items.IndexOf(item);
							cal = (CalData) item.Tag;
							// wc drops the calendar before the list item is removed. Its .ics file
							// disappears at exit, because CloseMonoCalendar deletes and rewrites
							// the folder.
							wc.RemoveCalendar(cal);
							listView2.Items.Remove(item);
							// After removal, a deleted item that was last (or next to last) falls
							// back to the new last index; otherwise the item that slid into its
							// slot is selected. Example: 4 items, delete index 3, 3 remain, pos
							// becomes 2.
							if (pos >= listView2.Items.Count - 1)
							{
								// Otherwise pos is kept. Example: with 4 items and index 1
								// deleted, 3 remain, and the item formerly third, now at index 1,
								// is selected.
								pos = listView2.Items.Count - 1;
							}
							listView2.Selected = 
								(MonoCalendar.ListView.ListViewItem)
								listView2.Items[pos];
						}
					}
					break;
			}
		}

		private void MonthCalendar2DateChanged(object sender, System.EventArgs e)
		{
			wc.Date = monthCalendar2.Date;
		}

		/// <summary>
		/// Date is kept in step both ways between the picker and the main view.
		/// </summary>
		private void WcDateChanged(object sender, System.EventArgs e)
		{
			monthCalendar2.Date = wc.Date;
		}

		/// <summary>
		/// Mirrors the calendar selected inside the widget into the side list.
		/// </summary>
		private void WcCalendarChanged(object sender, System.EventArgs e)
		{
			// If several calendars were flagged, the last match wins; ListView2SelectedChanged
			// keeps the flags exclusive.
			foreach (CalData cal in wc.CalendarData)
			{
				if (cal.Selected)
				{
					foreach(MonoCalendar.ListView.ListViewItem item in 
						this.listView2.Items)
					{
						if (cal == item.Tag)
						{
							listView2.Selected = item;
						}
					}
				}
			}
		}

		private void MenuItemLanguageClick(object sender, System.EventArgs e)
		{
			Preferences preferences = new Preferences(1);
			preferences.ShowDialog(this);
			preferences.Dispose();
		}

		private void NotifyIcon1DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking the tray icon does the same as its Open item.
			menuItemOpenMC.PerformClick();
		}

		private void MonoCalendarAppClosing(object sender, 
			System.ComponentModel.CancelEventArgs e)
		{
			// With the tray icon shown, closing only hides the window; the real exit goes through
			// the tray Exit item or File Close.
			if (notifyIcon1.Visible)
			{
				this.Hide();
				e.Cancel = true;
			}
		}

		private void MenuItemNotifyExitClick(object sender, System.EventArgs e)
		{
			CloseMonoCalendar();
		}

		private void MenuItemOpenMCClick(object sender, System.EventArgs e)
		{
			// Show undoes the Hide done in MonoCalendarAppClosing, and Activate brings the window
			// to the front.
			this.Show();
			this.Activate();
		}
	}
}
