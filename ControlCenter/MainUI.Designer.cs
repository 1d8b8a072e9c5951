using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter {
	internal sealed partial class MainUI : System.Windows.Forms.Form {
		/// <summary>
		/// Designer-generated layout; all content panels share the fill area and only the visible
		/// one shows, so edit through the designer.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainUI));
			LorroMex.PelveLix.Client.XpControls.XpToggleColumnHeader xpToggleColumnHeader1 = new LorroMex.PelveLix.Client.XpControls.XpToggleColumnHeader();
			LorroMex.PelveLix.Client.XpControls.XpToggleColumnHeader xpToggleColumnHeader2 = new LorroMex.PelveLix.Client.XpControls.XpToggleColumnHeader();
			this.tlbMain = new System.Windows.Forms.ToolBar();
			this.tlbbtnBack = new System.Windows.Forms.ToolBarButton();
			this.tlbbtnForward = new System.Windows.Forms.ToolBarButton();
			this.tlbbtnHome = new System.Windows.Forms.ToolBarButton();
			this.tlbbtnHelp = new System.Windows.Forms.ToolBarButton();
			this.ctxmnuHelp = new LorroMex.PelveLix.Client.XpControls.XpContextMenu();
			this.ilsMenu = new System.Windows.Forms.ImageList(this.components);
			this.mnuHelpContent = new LorroMex.PelveLix.Client.XpControls.XpMenuItem();
			this.mnuHelpSep1 = new LorroMex.PelveLix.Client.XpControls.XpMenuItem();
			this.mnuHelpWeb = new LorroMex.PelveLix.Client.XpControls.XpMenuItem();
			this.mnuHelpSep2 = new LorroMex.PelveLix.Client.XpControls.XpMenuItem();
			this.mnuHelpAbout = new LorroMex.PelveLix.Client.XpControls.XpMenuItem();
			this.ilsToolbar = new System.Windows.Forms.ImageList(this.components);
			this.taskPane = new LorroMex.PelveLix.Client.XpControls.XpTaskPane();
			this.taskContainer = new LorroMex.PelveLix.Client.XpControls.XpExpando();
			this.taskQuit = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.taskSetting = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.taskQuarantine = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.taskUpdate = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.taskReport = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.taskScan = new LorroMex.PelveLix.Client.XpControls.XpTaskItem();
			this.pnlScanMethod = new System.Windows.Forms.Panel();
			this.grpScanMethod = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.optScanMethodFull = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
			this.optScanMethodShallow = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
			this.cmdScanMethodStart = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.pnlScanning = new System.Windows.Forms.Panel();
			this.aniScanning = new AviPlayer();
			this.grpScanning = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.lblScanningProcessText = new System.Windows.Forms.Label();
			this.lblScanningRegistryText = new System.Windows.Forms.Label();
			this.lblScanningDirectoryText = new System.Windows.Forms.Label();
			this.lblScanningFileText = new System.Windows.Forms.Label();
			this.lblScanningProcessCount = new System.Windows.Forms.Label();
			this.lblScanningRegistryCount = new System.Windows.Forms.Label();
			this.lblScanningDirectoryCount = new System.Windows.Forms.Label();
			this.lblScanningFileCount = new System.Windows.Forms.Label();
			this.cmdScanningCancel = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdScanningPauseResume = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblScanningObject = new System.Windows.Forms.Label();
			this.lblScanningText = new System.Windows.Forms.Label();
			this.pnlScanResult = new System.Windows.Forms.Panel();
			this.cmdScanResultIgnore = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdScanResultClean = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblScanResultCleaningObject = new System.Windows.Forms.Label();
			this.lblScanResultCleaningText = new System.Windows.Forms.Label();
			this.cmdScanResultCleanAll = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lvwScanResultList = new LorroMex.PelveLix.Client.XpControls.XpTreeListView();
			this.ilsScanResult = new System.Windows.Forms.ImageList(this.components);
			this.lblScanResultText = new System.Windows.Forms.Label();
			this.pnlHome = new System.Windows.Forms.Panel();
			this.lblHomeSpyShieldInfo = new System.Windows.Forms.Label();
			this.imgHomeLicense = new System.Windows.Forms.Label();
			this.imgHomeDefinition = new System.Windows.Forms.Label();
			this.imgHomeAutoUpdate = new System.Windows.Forms.Label();
			this.imgHomeSpyShield = new System.Windows.Forms.Label();
			this.lblHomeLicenseInfo = new System.Windows.Forms.Label();
			this.lblHomeRunLicense = new System.Windows.Forms.Label();
			this.lblHomeLicense = new System.Windows.Forms.Label();
			this.lblHomeDefinitionInfo = new System.Windows.Forms.Label();
			this.lblHomeRunDefinition = new System.Windows.Forms.Label();
			this.lblHomeDefinition = new System.Windows.Forms.Label();
			this.lblHomeRunAutoUpdate = new System.Windows.Forms.Label();
			this.lblHomeRunSpyShield = new System.Windows.Forms.Label();
			this.lblHomeAutoUpdate = new System.Windows.Forms.Label();
			this.lblHomeSpyShield = new System.Windows.Forms.Label();
			this.tmrSpyShield = new System.Windows.Forms.Timer(this.components);
			this.pnlBanner = new LorroMex.PelveLix.Client.XpControls.XpGradientPanel();
			this.imgTitle = new System.Windows.Forms.Label();
			this.imgLogo = new System.Windows.Forms.Label();
			this.pnlBackup = new System.Windows.Forms.Panel();
			this.lblBackupRestoringObject = new System.Windows.Forms.Label();
			this.lblBackupRestoringText = new System.Windows.Forms.Label();
			this.cmdBackupRestore = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdBackupDelete = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdBackupDeleteAll = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lvwBackupList = new LorroMex.PelveLix.Client.XpControls.XpListView();
			this.colBackupDate = new System.Windows.Forms.ColumnHeader();
			this.colBackupTime = new System.Windows.Forms.ColumnHeader();
			this.colBackupSize = new System.Windows.Forms.ColumnHeader();
			this.lblBackupText = new System.Windows.Forms.Label();
			this.pnlSetting = new System.Windows.Forms.Panel();
			this.cmdSettingSave = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.tabSetting = new LorroMex.PelveLix.Client.XpControls.XpTabControl();
			this.tabPreference = new System.Windows.Forms.TabPage();
			this.grpSettingInternet = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.txtProxyPort = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
			this.lblSettingProxyPort = new System.Windows.Forms.Label();
			this.txtProxyAddress = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
			this.lblSettingProxyAddress = new System.Windows.Forms.Label();
			this.chkUseProxy = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.grpSettingUpdate = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.optUpdateInquiry = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
			this.optUpdateManual = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
			this.optUpdateAutomatic = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
			this.grpSettingPrompt = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.chkPromptQuarantineDelete = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.chkPromptRestore = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.chkPromptClean = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.chkPromptIgnore = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.grpSettingGeneral = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.chkGeneralLog = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.chkGeneralAutoStart = new LorroMex.PelveLix.Client.XpControls.XpCheckBox();
			this.tabIgnoreList = new System.Windows.Forms.TabPage();
			this.cmdIgnoreListRemove = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblIgnoreList = new System.Windows.Forms.Label();
			this.lstIgnore = new LorroMex.PelveLix.Client.XpControls.XpCheckedListBox();
			this.pnlUpdateCurrent = new System.Windows.Forms.Panel();
			this.busyUpdate = new LorroMex.PelveLix.Client.XpControls.XpBusyBar();
			this.cmdUpdateCheck = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblUpdateCurrentFiles = new System.Windows.Forms.Label();
			this.lvwUpdateCurrent = new LorroMex.PelveLix.Client.XpControls.XpListView();
			this.colCurrentFile = new System.Windows.Forms.ColumnHeader();
			this.colCurrentVersion = new System.Windows.Forms.ColumnHeader();
			this.pnlUpdateUpdate = new System.Windows.Forms.Panel();
			this.cmdUpdateDownload = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblUpdateUpdateFiles = new System.Windows.Forms.Label();
			this.lvwUpdateUpdate = new LorroMex.PelveLix.Client.XpControls.XpListView();
			this.colUpdateFile = new System.Windows.Forms.ColumnHeader();
			this.colUpdateVersion = new System.Windows.Forms.ColumnHeader();
			this.colUpdateSize = new System.Windows.Forms.ColumnHeader();
			this.pnlUpdateProgress = new System.Windows.Forms.Panel();
			this.grpUpdateProgress = new LorroMex.PelveLix.Client.XpControls.XpGroupBox();
			this.lblUpdateRead = new System.Windows.Forms.Label();
			this.lblUpdateTotal = new System.Windows.Forms.Label();
			this.prgDownload = new System.Windows.Forms.ProgressBar();
			this.cmdUpdateCancel = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lblUpdateProgress = new System.Windows.Forms.Label();
			this.pnlReport = new System.Windows.Forms.Panel();
			this.cmdReportView = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdReportDelete = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.cmdReportDeleteAll = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.lvwReport = new LorroMex.PelveLix.Client.XpControls.XpListView();
			this.colReportDate = new System.Windows.Forms.ColumnHeader();
			this.colReportTime = new System.Windows.Forms.ColumnHeader();
			this.lblReportScan = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.taskPane)).BeginInit();
			this.taskPane.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.taskContainer)).BeginInit();
			this.taskContainer.SuspendLayout();
			this.pnlScanMethod.SuspendLayout();
			this.grpScanMethod.SuspendLayout();
			this.pnlScanning.SuspendLayout();
			this.grpScanning.SuspendLayout();
			this.pnlScanResult.SuspendLayout();
			this.pnlHome.SuspendLayout();
			this.pnlBanner.SuspendLayout();
			this.pnlBackup.SuspendLayout();
			this.pnlSetting.SuspendLayout();
			this.tabSetting.SuspendLayout();
			this.tabPreference.SuspendLayout();
			this.grpSettingInternet.SuspendLayout();
			this.grpSettingUpdate.SuspendLayout();
			this.grpSettingPrompt.SuspendLayout();
			this.grpSettingGeneral.SuspendLayout();
			this.tabIgnoreList.SuspendLayout();
			this.pnlUpdateCurrent.SuspendLayout();
			this.pnlUpdateUpdate.SuspendLayout();
			this.pnlUpdateProgress.SuspendLayout();
			this.grpUpdateProgress.SuspendLayout();
			this.pnlReport.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbMain
			// 
			this.tlbMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.tlbbtnBack,
																					   this.tlbbtnForward,
																					   this.tlbbtnHome,
																					   this.tlbbtnHelp});
			this.tlbMain.DropDownArrows = true;
			this.tlbMain.ImageList = this.ilsToolbar;
			this.tlbMain.Location = new System.Drawing.Point(0, 0);
			this.tlbMain.Name = "tlbMain";
			this.tlbMain.ShowToolTips = true;
			this.tlbMain.Size = new System.Drawing.Size(634, 36);
			this.tlbMain.TabIndex = 0;
			this.tlbMain.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tlbMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolbarButtonClicked);
			// 
			// tlbbtnBack
			// 
			this.tlbbtnBack.ImageIndex = 0;
			this.tlbbtnBack.Text = "Back";
			// 
			// tlbbtnForward
			// 
			this.tlbbtnForward.ImageIndex = 1;
			// 
			// tlbbtnHome
			// 
			this.tlbbtnHome.ImageIndex = 2;
			this.tlbbtnHome.Text = "Home";
			// 
			// tlbbtnHelp
			// 
			this.tlbbtnHelp.DropDownMenu = this.ctxmnuHelp;
			this.tlbbtnHelp.ImageIndex = 3;
			this.tlbbtnHelp.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tlbbtnHelp.Text = "Help";
			// 
			// ctxmnuHelp
			// 
			this.ctxmnuHelp.IconImageList = this.ilsMenu;
			this.ctxmnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuHelpContent,
																					   this.mnuHelpSep1,
																					   this.mnuHelpWeb,
																					   this.mnuHelpSep2,
																					   this.mnuHelpAbout});
			// 
			// ilsMenu
			// 
			this.ilsMenu.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilsMenu.ImageSize = new System.Drawing.Size(16, 16);
			this.ilsMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsMenu.ImageStream")));
			this.ilsMenu.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mnuHelpContent
			// 
			this.mnuHelpContent.DefaultItem = true;
			this.mnuHelpContent.IconIndex = 0;
			this.mnuHelpContent.Index = 0;
			this.mnuHelpContent.Text = "&Contents and Index...";
			this.mnuHelpContent.Click += new System.EventHandler(this.HelpContentClicked);
			// 
			// mnuHelpSep1
			// 
			this.mnuHelpSep1.IconIndex = -1;
			this.mnuHelpSep1.Index = 1;
			this.mnuHelpSep1.Text = "-";
			// 
			// mnuHelpWeb
			// 
			this.mnuHelpWeb.IconIndex = 1;
			this.mnuHelpWeb.Index = 2;
			this.mnuHelpWeb.Text = "SpywareKill™ on the &Web";
			this.mnuHelpWeb.Click += new System.EventHandler(this.HelpOnWebClicked);
			// 
			// mnuHelpSep2
			// 
			this.mnuHelpSep2.IconIndex = -1;
			this.mnuHelpSep2.Index = 3;
			this.mnuHelpSep2.Text = "-";
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.IconIndex = -1;
			this.mnuHelpAbout.Index = 4;
			this.mnuHelpAbout.Text = "&About SpywareKill™...";
			this.mnuHelpAbout.Click += new System.EventHandler(this.HelpAboutClicked);
			// 
			// ilsToolbar
			// 
			this.ilsToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilsToolbar.ImageSize = new System.Drawing.Size(24, 24);
			this.ilsToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsToolbar.ImageStream")));
			this.ilsToolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// taskPane
			// 
			this.taskPane.Animate = true;
			this.taskPane.AutoScroll = true;
			this.taskPane.AutoScrollMargin = new System.Drawing.Size(12, 12);
			this.taskPane.Controls.Add(this.taskContainer);
			this.taskPane.Dock = System.Windows.Forms.DockStyle.Left;
			this.taskPane.Location = new System.Drawing.Point(0, 81);
			this.taskPane.Name = "taskPane";
			this.taskPane.Size = new System.Drawing.Size(200, 367);
			this.taskPane.TabIndex = 4;
			// 
			// taskContainer
			// 
			this.taskContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskContainer.CanCollapse = null;
			this.taskContainer.Controls.Add(this.taskQuit);
			this.taskContainer.Controls.Add(this.taskSetting);
			this.taskContainer.Controls.Add(this.taskQuarantine);
			this.taskContainer.Controls.Add(this.taskUpdate);
			this.taskContainer.Controls.Add(this.taskReport);
			this.taskContainer.Controls.Add(this.taskScan);
			this.taskContainer.ExpandedHeight = 178;
			this.taskContainer.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.taskContainer.Location = new System.Drawing.Point(12, 12);
			this.taskContainer.Name = "taskContainer";
			this.taskContainer.Size = new System.Drawing.Size(176, 178);
			this.taskContainer.SpecialGroup = true;
			this.taskContainer.TabIndex = 5;
			this.taskContainer.TaskPane = this.taskPane;
			this.taskContainer.Text = "Task";
			this.taskContainer.TitleImage = ((System.Drawing.Image)(resources.GetObject("taskContainer.TitleImage")));
			// 
			// taskQuit
			// 
			this.taskQuit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskQuit.BackColor = System.Drawing.Color.Transparent;
			this.taskQuit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskQuit.Expando = this.taskContainer;
			this.taskQuit.Image = ((System.Drawing.Image)(resources.GetObject("taskQuit.Image")));
			this.taskQuit.Location = new System.Drawing.Point(12, 142);
			this.taskQuit.Name = "taskQuit";
			this.taskQuit.Size = new System.Drawing.Size(56, 16);
			this.taskQuit.TabIndex = 11;
			this.taskQuit.Text = "Quit";
			this.taskQuit.Click += new System.EventHandler(this.QuitClicked);
			// 
			// taskSetting
			// 
			this.taskSetting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskSetting.BackColor = System.Drawing.Color.Transparent;
			this.taskSetting.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskSetting.Expando = this.taskContainer;
			this.taskSetting.Image = ((System.Drawing.Image)(resources.GetObject("taskSetting.Image")));
			this.taskSetting.Location = new System.Drawing.Point(12, 122);
			this.taskSetting.Name = "taskSetting";
			this.taskSetting.Size = new System.Drawing.Size(70, 16);
			this.taskSetting.TabIndex = 10;
			this.taskSetting.Text = "Setting";
			this.taskSetting.Click += new System.EventHandler(this.SettingClicked);
			// 
			// taskQuarantine
			// 
			this.taskQuarantine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskQuarantine.BackColor = System.Drawing.Color.Transparent;
			this.taskQuarantine.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskQuarantine.Expando = this.taskContainer;
			this.taskQuarantine.Image = ((System.Drawing.Image)(resources.GetObject("taskQuarantine.Image")));
			this.taskQuarantine.Location = new System.Drawing.Point(12, 82);
			this.taskQuarantine.Name = "taskQuarantine";
			this.taskQuarantine.Size = new System.Drawing.Size(90, 16);
			this.taskQuarantine.TabIndex = 8;
			this.taskQuarantine.Text = "Quarantine";
			this.taskQuarantine.Click += new System.EventHandler(this.QuarantineClicked);
			// 
			// taskUpdate
			// 
			this.taskUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskUpdate.BackColor = System.Drawing.Color.Transparent;
			this.taskUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskUpdate.Expando = this.taskContainer;
			this.taskUpdate.Image = ((System.Drawing.Image)(resources.GetObject("taskUpdate.Image")));
			this.taskUpdate.Location = new System.Drawing.Point(12, 102);
			this.taskUpdate.Name = "taskUpdate";
			this.taskUpdate.Size = new System.Drawing.Size(106, 16);
			this.taskUpdate.TabIndex = 9;
			this.taskUpdate.Text = "Online Update";
			this.taskUpdate.Click += new System.EventHandler(this.OnlineUpdateClicked);
			// 
			// taskReport
			// 
			this.taskReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskReport.BackColor = System.Drawing.Color.Transparent;
			this.taskReport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskReport.Expando = this.taskContainer;
			this.taskReport.Image = ((System.Drawing.Image)(resources.GetObject("taskReport.Image")));
			this.taskReport.Location = new System.Drawing.Point(12, 62);
			this.taskReport.Name = "taskReport";
			this.taskReport.Size = new System.Drawing.Size(97, 16);
			this.taskReport.TabIndex = 7;
			this.taskReport.Text = "Scan History";
			this.taskReport.Click += new System.EventHandler(this.ReportClicked);
			// 
			// taskScan
			// 
			this.taskScan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.taskScan.BackColor = System.Drawing.Color.Transparent;
			this.taskScan.Cursor = System.Windows.Forms.Cursors.Hand;
			this.taskScan.Expando = this.taskContainer;
			this.taskScan.Image = ((System.Drawing.Image)(resources.GetObject("taskScan.Image")));
			this.taskScan.Location = new System.Drawing.Point(12, 42);
			this.taskScan.Name = "taskScan";
			this.taskScan.Size = new System.Drawing.Size(85, 16);
			this.taskScan.TabIndex = 6;
			this.taskScan.Text = "Scan Now";
			this.taskScan.Click += new System.EventHandler(this.ScanNowClicked);
			// 
			// pnlScanMethod
			// 
			this.pnlScanMethod.Controls.Add(this.grpScanMethod);
			this.pnlScanMethod.Controls.Add(this.cmdScanMethodStart);
			this.pnlScanMethod.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlScanMethod.Location = new System.Drawing.Point(200, 81);
			this.pnlScanMethod.Name = "pnlScanMethod";
			this.pnlScanMethod.Size = new System.Drawing.Size(434, 367);
			this.pnlScanMethod.TabIndex = 28;
			this.pnlScanMethod.Visible = false;
			// 
			// grpScanMethod
			// 
			this.grpScanMethod.Controls.Add(this.optScanMethodFull);
			this.grpScanMethod.Controls.Add(this.optScanMethodShallow);
			this.grpScanMethod.Location = new System.Drawing.Point(12, 38);
			this.grpScanMethod.Name = "grpScanMethod";
			this.grpScanMethod.Size = new System.Drawing.Size(411, 100);
			this.grpScanMethod.TabIndex = 29;
			this.grpScanMethod.TabStop = false;
			this.grpScanMethod.Text = "Select a Scan Method";
			// 
			// optScanMethodFull
			// 
			this.optScanMethodFull.Checked = true;
			this.optScanMethodFull.Location = new System.Drawing.Point(25, 55);
			this.optScanMethodFull.Name = "optScanMethodFull";
			this.optScanMethodFull.Size = new System.Drawing.Size(134, 16);
			this.optScanMethodFull.TabIndex = 31;
			this.optScanMethodFull.TabStop = true;
			this.optScanMethodFull.Text = "F&ull (Recommended)";
			// 
			// optScanMethodShallow
			// 
			this.optScanMethodShallow.Location = new System.Drawing.Point(25, 29);
			this.optScanMethodShallow.Name = "optScanMethodShallow";
			this.optScanMethodShallow.Size = new System.Drawing.Size(60, 16);
			this.optScanMethodShallow.TabIndex = 30;
			this.optScanMethodShallow.Text = "S&mart";
			// 
			// cmdScanMethodStart
			// 
			this.cmdScanMethodStart.Location = new System.Drawing.Point(348, 152);
			this.cmdScanMethodStart.Name = "cmdScanMethodStart";
			this.cmdScanMethodStart.TabIndex = 32;
			this.cmdScanMethodStart.Text = "&Scan";
			this.cmdScanMethodStart.Click += new System.EventHandler(this.StartScanClicked);
			// 
			// pnlScanning
			// 
			this.pnlScanning.Controls.Add(this.aniScanning);
			this.pnlScanning.Controls.Add(this.grpScanning);
			this.pnlScanning.Controls.Add(this.cmdScanningCancel);
			this.pnlScanning.Controls.Add(this.cmdScanningPauseResume);
			this.pnlScanning.Controls.Add(this.lblScanningObject);
			this.pnlScanning.Controls.Add(this.lblScanningText);
			this.pnlScanning.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlScanning.Location = new System.Drawing.Point(200, 81);
			this.pnlScanning.Name = "pnlScanning";
			this.pnlScanning.Size = new System.Drawing.Size(434, 367);
			this.pnlScanning.TabIndex = 33;
			this.pnlScanning.Visible = false;
			// 
			// aniScanning
			// 
			this.aniScanning.AutoSize = false;
			this.aniScanning.File = null;
			this.aniScanning.Location = new System.Drawing.Point(12, 85);
			this.aniScanning.Name = "aniScanning";
			this.aniScanning.Size = new System.Drawing.Size(411, 75);
			this.aniScanning.TabIndex = 36;
			// 
			// grpScanning
			// 
			this.grpScanning.Controls.Add(this.lblScanningProcessText);
			this.grpScanning.Controls.Add(this.lblScanningRegistryText);
			this.grpScanning.Controls.Add(this.lblScanningDirectoryText);
			this.grpScanning.Controls.Add(this.lblScanningFileText);
			this.grpScanning.Controls.Add(this.lblScanningProcessCount);
			this.grpScanning.Controls.Add(this.lblScanningRegistryCount);
			this.grpScanning.Controls.Add(this.lblScanningDirectoryCount);
			this.grpScanning.Controls.Add(this.lblScanningFileCount);
			this.grpScanning.Location = new System.Drawing.Point(12, 168);
			this.grpScanning.Name = "grpScanning";
			this.grpScanning.Size = new System.Drawing.Size(411, 143);
			this.grpScanning.TabIndex = 37;
			this.grpScanning.TabStop = false;
			this.grpScanning.Text = "Summary";
			// 
			// lblScanningProcessText
			// 
			this.lblScanningProcessText.AutoSize = true;
			this.lblScanningProcessText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningProcessText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningProcessText.Location = new System.Drawing.Point(13, 32);
			this.lblScanningProcessText.Name = "lblScanningProcessText";
			this.lblScanningProcessText.Size = new System.Drawing.Size(93, 17);
			this.lblScanningProcessText.TabIndex = 38;
			this.lblScanningProcessText.Text = "Process Identified";
			// 
			// lblScanningRegistryText
			// 
			this.lblScanningRegistryText.AutoSize = true;
			this.lblScanningRegistryText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningRegistryText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningRegistryText.Location = new System.Drawing.Point(13, 58);
			this.lblScanningRegistryText.Name = "lblScanningRegistryText";
			this.lblScanningRegistryText.Size = new System.Drawing.Size(96, 17);
			this.lblScanningRegistryText.TabIndex = 40;
			this.lblScanningRegistryText.Text = "Registry Identified";
			// 
			// lblScanningDirectoryText
			// 
			this.lblScanningDirectoryText.AutoSize = true;
			this.lblScanningDirectoryText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningDirectoryText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningDirectoryText.Location = new System.Drawing.Point(13, 84);
			this.lblScanningDirectoryText.Name = "lblScanningDirectoryText";
			this.lblScanningDirectoryText.TabIndex = 42;
			this.lblScanningDirectoryText.Text = "Directory Identified";
			// 
			// lblScanningFileText
			// 
			this.lblScanningFileText.AutoSize = true;
			this.lblScanningFileText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningFileText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningFileText.Location = new System.Drawing.Point(13, 110);
			this.lblScanningFileText.Name = "lblScanningFileText";
			this.lblScanningFileText.Size = new System.Drawing.Size(72, 17);
			this.lblScanningFileText.TabIndex = 44;
			this.lblScanningFileText.Text = "File Identified";
			// 
			// lblScanningProcessCount
			// 
			this.lblScanningProcessCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblScanningProcessCount.AutoSize = true;
			this.lblScanningProcessCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningProcessCount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningProcessCount.Location = new System.Drawing.Point(156, 32);
			this.lblScanningProcessCount.Name = "lblScanningProcessCount";
			this.lblScanningProcessCount.Size = new System.Drawing.Size(11, 17);
			this.lblScanningProcessCount.TabIndex = 39;
			this.lblScanningProcessCount.Text = "0";
			this.lblScanningProcessCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblScanningRegistryCount
			// 
			this.lblScanningRegistryCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblScanningRegistryCount.AutoSize = true;
			this.lblScanningRegistryCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningRegistryCount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningRegistryCount.Location = new System.Drawing.Point(156, 58);
			this.lblScanningRegistryCount.Name = "lblScanningRegistryCount";
			this.lblScanningRegistryCount.Size = new System.Drawing.Size(11, 17);
			this.lblScanningRegistryCount.TabIndex = 41;
			this.lblScanningRegistryCount.Text = "0";
			this.lblScanningRegistryCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblScanningDirectoryCount
			// 
			this.lblScanningDirectoryCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblScanningDirectoryCount.AutoSize = true;
			this.lblScanningDirectoryCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningDirectoryCount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningDirectoryCount.Location = new System.Drawing.Point(156, 84);
			this.lblScanningDirectoryCount.Name = "lblScanningDirectoryCount";
			this.lblScanningDirectoryCount.Size = new System.Drawing.Size(11, 17);
			this.lblScanningDirectoryCount.TabIndex = 43;
			this.lblScanningDirectoryCount.Text = "0";
			this.lblScanningDirectoryCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblScanningFileCount
			// 
			this.lblScanningFileCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblScanningFileCount.AutoSize = true;
			this.lblScanningFileCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningFileCount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningFileCount.Location = new System.Drawing.Point(156, 110);
			this.lblScanningFileCount.Name = "lblScanningFileCount";
			this.lblScanningFileCount.Size = new System.Drawing.Size(11, 17);
			this.lblScanningFileCount.TabIndex = 45;
			this.lblScanningFileCount.Text = "0";
			this.lblScanningFileCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmdScanningCancel
			// 
			this.cmdScanningCancel.Location = new System.Drawing.Point(348, 324);
			this.cmdScanningCancel.Name = "cmdScanningCancel";
			this.cmdScanningCancel.TabIndex = 47;
			this.cmdScanningCancel.Text = "Cancel";
			this.cmdScanningCancel.Click += new System.EventHandler(this.CancelScanClicked);
			// 
			// cmdScanningPauseResume
			// 
			this.cmdScanningPauseResume.Location = new System.Drawing.Point(273, 324);
			this.cmdScanningPauseResume.Name = "cmdScanningPauseResume";
			this.cmdScanningPauseResume.TabIndex = 46;
			this.cmdScanningPauseResume.Text = "Pa&use";
			this.cmdScanningPauseResume.Click += new System.EventHandler(this.PauseOrResumeScanClicked);
			// 
			// lblScanningObject
			// 
			this.lblScanningObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningObject.Location = new System.Drawing.Point(12, 61);
			this.lblScanningObject.Name = "lblScanningObject";
			this.lblScanningObject.Size = new System.Drawing.Size(411, 15);
			this.lblScanningObject.TabIndex = 35;
			this.lblScanningObject.Text = "Initializing";
			// 
			// lblScanningText
			// 
			this.lblScanningText.AutoSize = true;
			this.lblScanningText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanningText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanningText.Location = new System.Drawing.Point(12, 38);
			this.lblScanningText.Name = "lblScanningText";
			this.lblScanningText.Size = new System.Drawing.Size(80, 17);
			this.lblScanningText.TabIndex = 34;
			this.lblScanningText.Text = "Please wait...";
			// 
			// pnlScanResult
			// 
			this.pnlScanResult.Controls.Add(this.cmdScanResultIgnore);
			this.pnlScanResult.Controls.Add(this.cmdScanResultClean);
			this.pnlScanResult.Controls.Add(this.lblScanResultCleaningObject);
			this.pnlScanResult.Controls.Add(this.lblScanResultCleaningText);
			this.pnlScanResult.Controls.Add(this.cmdScanResultCleanAll);
			this.pnlScanResult.Controls.Add(this.lvwScanResultList);
			this.pnlScanResult.Controls.Add(this.lblScanResultText);
			this.pnlScanResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlScanResult.Location = new System.Drawing.Point(200, 81);
			this.pnlScanResult.Name = "pnlScanResult";
			this.pnlScanResult.Size = new System.Drawing.Size(434, 367);
			this.pnlScanResult.TabIndex = 48;
			this.pnlScanResult.Visible = false;
			// 
			// cmdScanResultIgnore
			// 
			this.cmdScanResultIgnore.Location = new System.Drawing.Point(196, 283);
			this.cmdScanResultIgnore.Name = "cmdScanResultIgnore";
			this.cmdScanResultIgnore.TabIndex = 51;
			this.cmdScanResultIgnore.Text = "&Ignore";
			this.cmdScanResultIgnore.Click += new System.EventHandler(this.IgnoreClicked);
			// 
			// cmdScanResultClean
			// 
			this.cmdScanResultClean.Location = new System.Drawing.Point(272, 283);
			this.cmdScanResultClean.Name = "cmdScanResultClean";
			this.cmdScanResultClean.TabIndex = 52;
			this.cmdScanResultClean.Text = "&Clean";
			this.cmdScanResultClean.Click += new System.EventHandler(this.CleanClicked);
			// 
			// lblScanResultCleaningObject
			// 
			this.lblScanResultCleaningObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanResultCleaningObject.Location = new System.Drawing.Point(12, 334);
			this.lblScanResultCleaningObject.Name = "lblScanResultCleaningObject";
			this.lblScanResultCleaningObject.Size = new System.Drawing.Size(411, 15);
			this.lblScanResultCleaningObject.TabIndex = 55;
			this.lblScanResultCleaningObject.Text = "Initializing";
			// 
			// lblScanResultCleaningText
			// 
			this.lblScanResultCleaningText.AutoSize = true;
			this.lblScanResultCleaningText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanResultCleaningText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScanResultCleaningText.Location = new System.Drawing.Point(12, 311);
			this.lblScanResultCleaningText.Name = "lblScanResultCleaningText";
			this.lblScanResultCleaningText.Size = new System.Drawing.Size(80, 17);
			this.lblScanResultCleaningText.TabIndex = 54;
			this.lblScanResultCleaningText.Text = "Please wait...";
			// 
			// cmdScanResultCleanAll
			// 
			this.cmdScanResultCleanAll.Location = new System.Drawing.Point(348, 283);
			this.cmdScanResultCleanAll.Name = "cmdScanResultCleanAll";
			this.cmdScanResultCleanAll.TabIndex = 53;
			this.cmdScanResultCleanAll.Text = "Clean &All";
			this.cmdScanResultCleanAll.Click += new System.EventHandler(this.CleanAllClicked);
			// 
			// lvwScanResultList
			// 
			this.lvwScanResultList.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.lvwScanResultList.BackColor = System.Drawing.SystemColors.Window;
			xpToggleColumnHeader1.Hovered = false;
			xpToggleColumnHeader1.Image = null;
			xpToggleColumnHeader1.Index = 0;
			xpToggleColumnHeader1.Pressed = false;
			xpToggleColumnHeader1.ScaleStyle = LorroMex.PelveLix.Client.XpControls.ColumnScaleStyle.Float;
			xpToggleColumnHeader1.Selected = false;
			xpToggleColumnHeader1.Text = "Name";
			xpToggleColumnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			xpToggleColumnHeader1.Visible = true;
			xpToggleColumnHeader1.Width = 275;
			xpToggleColumnHeader2.Hovered = false;
			xpToggleColumnHeader2.Image = null;
			xpToggleColumnHeader2.Index = 0;
			xpToggleColumnHeader2.Pressed = false;
			xpToggleColumnHeader2.ScaleStyle = LorroMex.PelveLix.Client.XpControls.ColumnScaleStyle.Float;
			xpToggleColumnHeader2.Selected = false;
			xpToggleColumnHeader2.Text = "Category";
			xpToggleColumnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			xpToggleColumnHeader2.Visible = true;
			xpToggleColumnHeader2.Width = 130;
			this.lvwScanResultList.Columns.AddRange(new LorroMex.PelveLix.Client.XpControls.XpToggleColumnHeader[] {
																															xpToggleColumnHeader1,
																															xpToggleColumnHeader2});
			this.lvwScanResultList.ColumnSortColor = System.Drawing.Color.Gainsboro;
			this.lvwScanResultList.ColumnTrackColor = System.Drawing.Color.WhiteSmoke;
			this.lvwScanResultList.EnsureVisible = false;
			this.lvwScanResultList.GridLineColor = System.Drawing.Color.WhiteSmoke;
			this.lvwScanResultList.HeaderMenu = null;
			this.lvwScanResultList.ItemHeight = 20;
			this.lvwScanResultList.ItemMenu = null;
			this.lvwScanResultList.LabelEdit = false;
			this.lvwScanResultList.Location = new System.Drawing.Point(12, 60);
			this.lvwScanResultList.MouseActivte = true;
			this.lvwScanResultList.MultiSelect = true;
			this.lvwScanResultList.Name = "lvwScanResultList";
			this.lvwScanResultList.RowSelectColor = System.Drawing.SystemColors.Highlight;
			this.lvwScanResultList.RowTrackColor = System.Drawing.Color.WhiteSmoke;
			this.lvwScanResultList.ShowLines = true;
			this.lvwScanResultList.ShowRootLines = true;
			this.lvwScanResultList.Size = new System.Drawing.Size(411, 216);
			this.lvwScanResultList.SmallImageList = this.ilsScanResult;
			this.lvwScanResultList.StateImageList = null;
			this.lvwScanResultList.TabIndex = 50;
			this.lvwScanResultList.SelectedItemChanged += new System.EventHandler(this.ScanResultItemSelected);
			this.lvwScanResultList.DoubleClick += new System.EventHandler(this.ScanResultItemDoubleClicked);
			// 
			// ilsScanResult
			// 
			this.ilsScanResult.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilsScanResult.ImageSize = new System.Drawing.Size(16, 16);
			this.ilsScanResult.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsScanResult.ImageStream")));
			this.ilsScanResult.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblScanResultText
			// 
			this.lblScanResultText.AutoSize = true;
			this.lblScanResultText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblScanResultText.Location = new System.Drawing.Point(12, 38);
			this.lblScanResultText.Name = "lblScanResultText";
			this.lblScanResultText.Size = new System.Drawing.Size(62, 17);
			this.lblScanResultText.TabIndex = 49;
			this.lblScanResultText.Text = "Scan &Result";
			// 
			// pnlHome
			// 
			this.pnlHome.Controls.Add(this.lblHomeSpyShieldInfo);
			this.pnlHome.Controls.Add(this.imgHomeLicense);
			this.pnlHome.Controls.Add(this.imgHomeDefinition);
			this.pnlHome.Controls.Add(this.imgHomeAutoUpdate);
			this.pnlHome.Controls.Add(this.imgHomeSpyShield);
			this.pnlHome.Controls.Add(this.lblHomeLicenseInfo);
			this.pnlHome.Controls.Add(this.lblHomeRunLicense);
			this.pnlHome.Controls.Add(this.lblHomeLicense);
			this.pnlHome.Controls.Add(this.lblHomeDefinitionInfo);
			this.pnlHome.Controls.Add(this.lblHomeRunDefinition);
			this.pnlHome.Controls.Add(this.lblHomeDefinition);
			this.pnlHome.Controls.Add(this.lblHomeRunAutoUpdate);
			this.pnlHome.Controls.Add(this.lblHomeRunSpyShield);
			this.pnlHome.Controls.Add(this.lblHomeAutoUpdate);
			this.pnlHome.Controls.Add(this.lblHomeSpyShield);
			this.pnlHome.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlHome.Location = new System.Drawing.Point(200, 81);
			this.pnlHome.Name = "pnlHome";
			this.pnlHome.Size = new System.Drawing.Size(434, 367);
			this.pnlHome.TabIndex = 12;
			this.pnlHome.VisibleChanged += new System.EventHandler(this.HomeVisibleChanged);
			// 
			// lblHomeSpyShieldInfo
			// 
			this.lblHomeSpyShieldInfo.AutoSize = true;
			this.lblHomeSpyShieldInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeSpyShieldInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeSpyShieldInfo.Location = new System.Drawing.Point(64, 65);
			this.lblHomeSpyShieldInfo.Name = "lblHomeSpyShieldInfo";
			this.lblHomeSpyShieldInfo.Size = new System.Drawing.Size(268, 17);
			this.lblHomeSpyShieldInfo.TabIndex = 15;
			this.lblHomeSpyShieldInfo.Text = "(SpyShield™ protects incoming threats in Real Time)";
			// 
			// imgHomeLicense
			// 
			this.imgHomeLicense.BackColor = System.Drawing.Color.Transparent;
			this.imgHomeLicense.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgHomeLicense.Location = new System.Drawing.Point(38, 262);
			this.imgHomeLicense.Name = "imgHomeLicense";
			this.imgHomeLicense.Size = new System.Drawing.Size(16, 16);
			this.imgHomeLicense.TabIndex = 24;
			// 
			// imgHomeDefinition
			// 
			this.imgHomeDefinition.BackColor = System.Drawing.Color.Transparent;
			this.imgHomeDefinition.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgHomeDefinition.Location = new System.Drawing.Point(38, 185);
			this.imgHomeDefinition.Name = "imgHomeDefinition";
			this.imgHomeDefinition.Size = new System.Drawing.Size(16, 16);
			this.imgHomeDefinition.TabIndex = 20;
			// 
			// imgHomeAutoUpdate
			// 
			this.imgHomeAutoUpdate.BackColor = System.Drawing.Color.Transparent;
			this.imgHomeAutoUpdate.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgHomeAutoUpdate.Location = new System.Drawing.Point(38, 125);
			this.imgHomeAutoUpdate.Name = "imgHomeAutoUpdate";
			this.imgHomeAutoUpdate.Size = new System.Drawing.Size(16, 16);
			this.imgHomeAutoUpdate.TabIndex = 17;
			// 
			// imgHomeSpyShield
			// 
			this.imgHomeSpyShield.BackColor = System.Drawing.Color.Transparent;
			this.imgHomeSpyShield.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgHomeSpyShield.Location = new System.Drawing.Point(38, 48);
			this.imgHomeSpyShield.Name = "imgHomeSpyShield";
			this.imgHomeSpyShield.Size = new System.Drawing.Size(16, 16);
			this.imgHomeSpyShield.TabIndex = 13;
			// 
			// lblHomeLicenseInfo
			// 
			this.lblHomeLicenseInfo.AutoSize = true;
			this.lblHomeLicenseInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeLicenseInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeLicenseInfo.Location = new System.Drawing.Point(64, 279);
			this.lblHomeLicenseInfo.Name = "lblHomeLicenseInfo";
			this.lblHomeLicenseInfo.Size = new System.Drawing.Size(0, 17);
			this.lblHomeLicenseInfo.TabIndex = 26;
			// 
			// lblHomeRunLicense
			// 
			this.lblHomeRunLicense.AutoSize = true;
			this.lblHomeRunLicense.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblHomeRunLicense.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeRunLicense.ForeColor = System.Drawing.Color.Blue;
			this.lblHomeRunLicense.Location = new System.Drawing.Point(64, 296);
			this.lblHomeRunLicense.Name = "lblHomeRunLicense";
			this.lblHomeRunLicense.Size = new System.Drawing.Size(149, 17);
			this.lblHomeRunLicense.TabIndex = 27;
			this.lblHomeRunLicense.Text = "Click here to activate license.";
			this.lblHomeRunLicense.Click += new System.EventHandler(this.RunLicenseClicked);
			// 
			// lblHomeLicense
			// 
			this.lblHomeLicense.AutoSize = true;
			this.lblHomeLicense.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeLicense.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeLicense.Location = new System.Drawing.Point(64, 262);
			this.lblHomeLicense.Name = "lblHomeLicense";
			this.lblHomeLicense.Size = new System.Drawing.Size(124, 17);
			this.lblHomeLicense.TabIndex = 25;
			this.lblHomeLicense.Text = "You are a licensed user.";
			// 
			// lblHomeDefinitionInfo
			// 
			this.lblHomeDefinitionInfo.AutoSize = true;
			this.lblHomeDefinitionInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeDefinitionInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeDefinitionInfo.Location = new System.Drawing.Point(64, 202);
			this.lblHomeDefinitionInfo.Name = "lblHomeDefinitionInfo";
			this.lblHomeDefinitionInfo.Size = new System.Drawing.Size(0, 17);
			this.lblHomeDefinitionInfo.TabIndex = 22;
			// 
			// lblHomeRunDefinition
			// 
			this.lblHomeRunDefinition.AutoSize = true;
			this.lblHomeRunDefinition.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblHomeRunDefinition.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeRunDefinition.ForeColor = System.Drawing.Color.Blue;
			this.lblHomeRunDefinition.Location = new System.Drawing.Point(64, 219);
			this.lblHomeRunDefinition.Name = "lblHomeRunDefinition";
			this.lblHomeRunDefinition.Size = new System.Drawing.Size(221, 17);
			this.lblHomeRunDefinition.TabIndex = 23;
			this.lblHomeRunDefinition.Text = "Click here to download the latest definition.";
			this.lblHomeRunDefinition.Click += new System.EventHandler(this.RunDefinitionClicked);
			// 
			// lblHomeDefinition
			// 
			this.lblHomeDefinition.AutoSize = true;
			this.lblHomeDefinition.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeDefinition.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeDefinition.Location = new System.Drawing.Point(64, 185);
			this.lblHomeDefinition.Name = "lblHomeDefinition";
			this.lblHomeDefinition.Size = new System.Drawing.Size(136, 17);
			this.lblHomeDefinition.TabIndex = 21;
			this.lblHomeDefinition.Text = "Definition file is upto date.";
			// 
			// lblHomeRunAutoUpdate
			// 
			this.lblHomeRunAutoUpdate.AutoSize = true;
			this.lblHomeRunAutoUpdate.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblHomeRunAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeRunAutoUpdate.ForeColor = System.Drawing.Color.Blue;
			this.lblHomeRunAutoUpdate.Location = new System.Drawing.Point(64, 142);
			this.lblHomeRunAutoUpdate.Name = "lblHomeRunAutoUpdate";
			this.lblHomeRunAutoUpdate.Size = new System.Drawing.Size(172, 17);
			this.lblHomeRunAutoUpdate.TabIndex = 19;
			this.lblHomeRunAutoUpdate.Text = "Click here to enable Auto Update.";
			this.lblHomeRunAutoUpdate.Click += new System.EventHandler(this.RunAutoUpdateClicked);
			// 
			// lblHomeRunSpyShield
			// 
			this.lblHomeRunSpyShield.AutoSize = true;
			this.lblHomeRunSpyShield.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblHomeRunSpyShield.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeRunSpyShield.ForeColor = System.Drawing.Color.Blue;
			this.lblHomeRunSpyShield.Location = new System.Drawing.Point(64, 82);
			this.lblHomeRunSpyShield.Name = "lblHomeRunSpyShield";
			this.lblHomeRunSpyShield.Size = new System.Drawing.Size(152, 17);
			this.lblHomeRunSpyShield.TabIndex = 16;
			this.lblHomeRunSpyShield.Text = "Click here to run SpyShield™.";
			this.lblHomeRunSpyShield.Click += new System.EventHandler(this.RunSpyShieldClicked);
			// 
			// lblHomeAutoUpdate
			// 
			this.lblHomeAutoUpdate.AutoSize = true;
			this.lblHomeAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeAutoUpdate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeAutoUpdate.Location = new System.Drawing.Point(64, 125);
			this.lblHomeAutoUpdate.Name = "lblHomeAutoUpdate";
			this.lblHomeAutoUpdate.Size = new System.Drawing.Size(127, 17);
			this.lblHomeAutoUpdate.TabIndex = 18;
			this.lblHomeAutoUpdate.Text = "Auto Update is enabled. ";
			// 
			// lblHomeSpyShield
			// 
			this.lblHomeSpyShield.AutoSize = true;
			this.lblHomeSpyShield.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHomeSpyShield.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHomeSpyShield.Location = new System.Drawing.Point(64, 48);
			this.lblHomeSpyShield.Name = "lblHomeSpyShield";
			this.lblHomeSpyShield.Size = new System.Drawing.Size(174, 17);
			this.lblHomeSpyShield.TabIndex = 14;
			this.lblHomeSpyShield.Text = "You are protected by SpyShield™.";
			// 
			// tmrSpyShield
			// 
			this.tmrSpyShield.Interval = 2000;
			this.tmrSpyShield.Tick += new System.EventHandler(this.CheckSpyShieldRunning);
			// 
			// pnlBanner
			// 
			this.pnlBanner.AutoScrollMargin = new System.Drawing.Size(12, 12);
			this.pnlBanner.Controls.Add(this.imgTitle);
			this.pnlBanner.Controls.Add(this.imgLogo);
			this.pnlBanner.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlBanner.Location = new System.Drawing.Point(0, 36);
			this.pnlBanner.Name = "pnlBanner";
			this.pnlBanner.Size = new System.Drawing.Size(634, 45);
			this.pnlBanner.TabIndex = 1;
			// 
			// imgTitle
			// 
			this.imgTitle.BackColor = System.Drawing.Color.Transparent;
			this.imgTitle.Dock = System.Windows.Forms.DockStyle.Right;
			this.imgTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgTitle.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.imgTitle.Location = new System.Drawing.Point(385, 0);
			this.imgTitle.Name = "imgTitle";
			this.imgTitle.Size = new System.Drawing.Size(249, 45);
			this.imgTitle.TabIndex = 3;
			// 
			// imgLogo
			// 
			this.imgLogo.BackColor = System.Drawing.Color.Transparent;
			this.imgLogo.Dock = System.Windows.Forms.DockStyle.Left;
			this.imgLogo.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgLogo.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.imgLogo.Location = new System.Drawing.Point(0, 0);
			this.imgLogo.Name = "imgLogo";
			this.imgLogo.Size = new System.Drawing.Size(278, 45);
			this.imgLogo.TabIndex = 2;
			// 
			// pnlBackup
			// 
			this.pnlBackup.Controls.Add(this.lblBackupRestoringObject);
			this.pnlBackup.Controls.Add(this.lblBackupRestoringText);
			this.pnlBackup.Controls.Add(this.cmdBackupRestore);
			this.pnlBackup.Controls.Add(this.cmdBackupDelete);
			this.pnlBackup.Controls.Add(this.cmdBackupDeleteAll);
			this.pnlBackup.Controls.Add(this.lvwBackupList);
			this.pnlBackup.Controls.Add(this.lblBackupText);
			this.pnlBackup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBackup.Location = new System.Drawing.Point(200, 81);
			this.pnlBackup.Name = "pnlBackup";
			this.pnlBackup.Size = new System.Drawing.Size(434, 367);
			this.pnlBackup.TabIndex = 78;
			// 
			// lblBackupRestoringObject
			// 
			this.lblBackupRestoringObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblBackupRestoringObject.Location = new System.Drawing.Point(12, 334);
			this.lblBackupRestoringObject.Name = "lblBackupRestoringObject";
			this.lblBackupRestoringObject.Size = new System.Drawing.Size(411, 15);
			this.lblBackupRestoringObject.TabIndex = 85;
			this.lblBackupRestoringObject.Text = "Initializing";
			// 
			// lblBackupRestoringText
			// 
			this.lblBackupRestoringText.AutoSize = true;
			this.lblBackupRestoringText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblBackupRestoringText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblBackupRestoringText.Location = new System.Drawing.Point(12, 311);
			this.lblBackupRestoringText.Name = "lblBackupRestoringText";
			this.lblBackupRestoringText.Size = new System.Drawing.Size(80, 17);
			this.lblBackupRestoringText.TabIndex = 84;
			this.lblBackupRestoringText.Text = "Please wait...";
			// 
			// cmdBackupRestore
			// 
			this.cmdBackupRestore.Location = new System.Drawing.Point(196, 283);
			this.cmdBackupRestore.Name = "cmdBackupRestore";
			this.cmdBackupRestore.TabIndex = 81;
			this.cmdBackupRestore.Text = "&Restore";
			this.cmdBackupRestore.Click += new System.EventHandler(this.QuarantineRestoreClicked);
			// 
			// cmdBackupDelete
			// 
			this.cmdBackupDelete.Location = new System.Drawing.Point(272, 283);
			this.cmdBackupDelete.Name = "cmdBackupDelete";
			this.cmdBackupDelete.TabIndex = 82;
			this.cmdBackupDelete.Text = "&Delete";
			this.cmdBackupDelete.Click += new System.EventHandler(this.QuarantineDeleteClicked);
			// 
			// cmdBackupDeleteAll
			// 
			this.cmdBackupDeleteAll.Location = new System.Drawing.Point(348, 283);
			this.cmdBackupDeleteAll.Name = "cmdBackupDeleteAll";
			this.cmdBackupDeleteAll.TabIndex = 83;
			this.cmdBackupDeleteAll.Text = "Delete &All";
			this.cmdBackupDeleteAll.Click += new System.EventHandler(this.QuarantineDeleteAllClicked);
			// 
			// lvwBackupList
			// 
			this.lvwBackupList.AutoGroupColumn = this.colBackupDate;
			this.lvwBackupList.AutoGroupMode = true;
			this.lvwBackupList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwBackupList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.colBackupTime,
																							 this.colBackupDate,
																							 this.colBackupSize});
			this.lvwBackupList.FullRowSelect = true;
			this.lvwBackupList.HideSelection = false;
			this.lvwBackupList.Location = new System.Drawing.Point(12, 60);
			this.lvwBackupList.Name = "lvwBackupList";
			this.lvwBackupList.ShowInGroups = true;
			this.lvwBackupList.Size = new System.Drawing.Size(411, 216);
			this.lvwBackupList.TabIndex = 80;
			this.lvwBackupList.View = System.Windows.Forms.View.Details;
			this.lvwBackupList.SelectedIndexChanged += new System.EventHandler(this.QuarantineItemSelected);
			// 
			// colBackupDate
			// 
			this.colBackupDate.Text = "Date";
			this.colBackupDate.Width = 200;
			// 
			// colBackupTime
			// 
			this.colBackupTime.Text = "Time";
			this.colBackupTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colBackupTime.Width = 130;
			// 
			// colBackupSize
			// 
			this.colBackupSize.Text = "Size ";
			this.colBackupSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colBackupSize.Width = 80;
			// 
			// lblBackupText
			// 
			this.lblBackupText.AutoSize = true;
			this.lblBackupText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblBackupText.Location = new System.Drawing.Point(12, 38);
			this.lblBackupText.Name = "lblBackupText";
			this.lblBackupText.Size = new System.Drawing.Size(80, 17);
			this.lblBackupText.TabIndex = 79;
			this.lblBackupText.Text = "Quarantine &List";
			// 
			// pnlSetting
			// 
			this.pnlSetting.Controls.Add(this.cmdSettingSave);
			this.pnlSetting.Controls.Add(this.tabSetting);
			this.pnlSetting.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlSetting.Location = new System.Drawing.Point(200, 81);
			this.pnlSetting.Name = "pnlSetting";
			this.pnlSetting.Size = new System.Drawing.Size(434, 367);
			this.pnlSetting.TabIndex = 86;
			// 
			// cmdSettingSave
			// 
			this.cmdSettingSave.Location = new System.Drawing.Point(328, 332);
			this.cmdSettingSave.Name = "cmdSettingSave";
			this.cmdSettingSave.TabIndex = 108;
			this.cmdSettingSave.Text = "&Save";
			this.cmdSettingSave.Click += new System.EventHandler(this.SaveSettingClicked);
			// 
			// tabSetting
			// 
			this.tabSetting.Controls.Add(this.tabPreference);
			this.tabSetting.Controls.Add(this.tabIgnoreList);
			this.tabSetting.Location = new System.Drawing.Point(7, 7);
			this.tabSetting.Name = "tabSetting";
			this.tabSetting.SelectedIndex = 0;
			this.tabSetting.Size = new System.Drawing.Size(420, 322);
			this.tabSetting.TabIndex = 87;
			// 
			// tabPreference
			// 
			this.tabPreference.Controls.Add(this.grpSettingInternet);
			this.tabPreference.Controls.Add(this.grpSettingUpdate);
			this.tabPreference.Controls.Add(this.grpSettingPrompt);
			this.tabPreference.Controls.Add(this.grpSettingGeneral);
			this.tabPreference.Location = new System.Drawing.Point(4, 22);
			this.tabPreference.Name = "tabPreference";
			this.tabPreference.Size = new System.Drawing.Size(412, 296);
			this.tabPreference.TabIndex = 0;
			this.tabPreference.Text = "Preference";
			// 
			// grpSettingInternet
			// 
			this.grpSettingInternet.Controls.Add(this.txtProxyPort);
			this.grpSettingInternet.Controls.Add(this.lblSettingProxyPort);
			this.grpSettingInternet.Controls.Add(this.txtProxyAddress);
			this.grpSettingInternet.Controls.Add(this.lblSettingProxyAddress);
			this.grpSettingInternet.Controls.Add(this.chkUseProxy);
			this.grpSettingInternet.Location = new System.Drawing.Point(15, 199);
			this.grpSettingInternet.Name = "grpSettingInternet";
			this.grpSettingInternet.Size = new System.Drawing.Size(382, 82);
			this.grpSettingInternet.TabIndex = 100;
			this.grpSettingInternet.TabStop = false;
			this.grpSettingInternet.Text = "Internet Proxy";
			// 
			// txtProxyPort
			// 
			this.txtProxyPort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtProxyPort.Location = new System.Drawing.Point(317, 51);
			this.txtProxyPort.MaxLength = 5;
			this.txtProxyPort.Name = "txtProxyPort";
			this.txtProxyPort.Size = new System.Drawing.Size(39, 21);
			this.txtProxyPort.TabIndex = 104;
			this.txtProxyPort.Text = "";
			// 
			// lblSettingProxyPort
			// 
			this.lblSettingProxyPort.AutoSize = true;
			this.lblSettingProxyPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSettingProxyPort.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSettingProxyPort.Location = new System.Drawing.Point(286, 53);
			this.lblSettingProxyPort.Name = "lblSettingProxyPort";
			this.lblSettingProxyPort.Size = new System.Drawing.Size(28, 17);
			this.lblSettingProxyPort.TabIndex = 103;
			this.lblSettingProxyPort.Text = "Port:";
			// 
			// txtProxyAddress
			// 
			this.txtProxyAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtProxyAddress.Location = new System.Drawing.Point(64, 51);
			this.txtProxyAddress.MaxLength = 0;
			this.txtProxyAddress.Name = "txtProxyAddress";
			this.txtProxyAddress.Size = new System.Drawing.Size(212, 21);
			this.txtProxyAddress.TabIndex = 97;
			this.txtProxyAddress.Text = "";
			// 
			// lblSettingProxyAddress
			// 
			this.lblSettingProxyAddress.AutoSize = true;
			this.lblSettingProxyAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSettingProxyAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSettingProxyAddress.Location = new System.Drawing.Point(10, 53);
			this.lblSettingProxyAddress.Name = "lblSettingProxyAddress";
			this.lblSettingProxyAddress.Size = new System.Drawing.Size(48, 17);
			this.lblSettingProxyAddress.TabIndex = 102;
			this.lblSettingProxyAddress.Text = "Address:";
			// 
			// chkUseProxy
			// 
			this.chkUseProxy.Location = new System.Drawing.Point(10, 28);
			this.chkUseProxy.Name = "chkUseProxy";
			this.chkUseProxy.Size = new System.Drawing.Size(105, 16);
			this.chkUseProxy.TabIndex = 101;
			this.chkUseProxy.Text = "Use Http Proxy";
			this.chkUseProxy.CheckedChanged += new System.EventHandler(this.UseProxyCheckedChanged);
			// 
			// grpSettingUpdate
			// 
			this.grpSettingUpdate.Controls.Add(this.optUpdateInquiry);
			this.grpSettingUpdate.Controls.Add(this.optUpdateManual);
			this.grpSettingUpdate.Controls.Add(this.optUpdateAutomatic);
			this.grpSettingUpdate.Location = new System.Drawing.Point(15, 143);
			this.grpSettingUpdate.Name = "grpSettingUpdate";
			this.grpSettingUpdate.Size = new System.Drawing.Size(382, 52);
			this.grpSettingUpdate.TabIndex = 96;
			this.grpSettingUpdate.TabStop = false;
			this.grpSettingUpdate.Text = "Online Update";
			// 
			// optUpdateInquiry
			// 
			this.optUpdateInquiry.Location = new System.Drawing.Point(96, 28);
			this.optUpdateInquiry.Name = "optUpdateInquiry";
			this.optUpdateInquiry.Size = new System.Drawing.Size(88, 16);
			this.optUpdateInquiry.TabIndex = 98;
			this.optUpdateInquiry.Text = "Auto Inquiry";
			// 
			// optUpdateManual
			// 
			this.optUpdateManual.Location = new System.Drawing.Point(197, 28);
			this.optUpdateManual.Name = "optUpdateManual";
			this.optUpdateManual.Size = new System.Drawing.Size(59, 16);
			this.optUpdateManual.TabIndex = 99;
			this.optUpdateManual.Text = "Manual";
			// 
			// optUpdateAutomatic
			// 
			this.optUpdateAutomatic.Checked = true;
			this.optUpdateAutomatic.Location = new System.Drawing.Point(10, 28);
			this.optUpdateAutomatic.Name = "optUpdateAutomatic";
			this.optUpdateAutomatic.Size = new System.Drawing.Size(73, 16);
			this.optUpdateAutomatic.TabIndex = 97;
			this.optUpdateAutomatic.TabStop = true;
			this.optUpdateAutomatic.Text = "Automatic";
			// 
			// grpSettingPrompt
			// 
			this.grpSettingPrompt.Controls.Add(this.chkPromptQuarantineDelete);
			this.grpSettingPrompt.Controls.Add(this.chkPromptRestore);
			this.grpSettingPrompt.Controls.Add(this.chkPromptClean);
			this.grpSettingPrompt.Controls.Add(this.chkPromptIgnore);
			this.grpSettingPrompt.Location = new System.Drawing.Point(15, 63);
			this.grpSettingPrompt.Name = "grpSettingPrompt";
			this.grpSettingPrompt.Size = new System.Drawing.Size(382, 76);
			this.grpSettingPrompt.TabIndex = 91;
			this.grpSettingPrompt.TabStop = false;
			this.grpSettingPrompt.Text = "Prompt";
			// 
			// chkPromptQuarantineDelete
			// 
			this.chkPromptQuarantineDelete.Location = new System.Drawing.Point(178, 51);
			this.chkPromptQuarantineDelete.Name = "chkPromptQuarantineDelete";
			this.chkPromptQuarantineDelete.Size = new System.Drawing.Size(195, 16);
			this.chkPromptQuarantineDelete.TabIndex = 95;
			this.chkPromptQuarantineDelete.Text = "When deleting from quarantine list";
			// 
			// chkPromptRestore
			// 
			this.chkPromptRestore.Location = new System.Drawing.Point(178, 28);
			this.chkPromptRestore.Name = "chkPromptRestore";
			this.chkPromptRestore.Size = new System.Drawing.Size(99, 16);
			this.chkPromptRestore.TabIndex = 93;
			this.chkPromptRestore.Text = "When restoring";
			// 
			// chkPromptClean
			// 
			this.chkPromptClean.Location = new System.Drawing.Point(10, 51);
			this.chkPromptClean.Name = "chkPromptClean";
			this.chkPromptClean.Size = new System.Drawing.Size(102, 16);
			this.chkPromptClean.TabIndex = 94;
			this.chkPromptClean.Text = "When cleaning";
			// 
			// chkPromptIgnore
			// 
			this.chkPromptIgnore.Location = new System.Drawing.Point(10, 28);
			this.chkPromptIgnore.Name = "chkPromptIgnore";
			this.chkPromptIgnore.Size = new System.Drawing.Size(160, 16);
			this.chkPromptIgnore.TabIndex = 92;
			this.chkPromptIgnore.Text = "When adding to ignore list";
			// 
			// grpSettingGeneral
			// 
			this.grpSettingGeneral.Controls.Add(this.chkGeneralLog);
			this.grpSettingGeneral.Controls.Add(this.chkGeneralAutoStart);
			this.grpSettingGeneral.Location = new System.Drawing.Point(15, 7);
			this.grpSettingGeneral.Name = "grpSettingGeneral";
			this.grpSettingGeneral.Size = new System.Drawing.Size(382, 52);
			this.grpSettingGeneral.TabIndex = 88;
			this.grpSettingGeneral.TabStop = false;
			this.grpSettingGeneral.Text = "General";
			// 
			// chkGeneralLog
			// 
			this.chkGeneralLog.Location = new System.Drawing.Point(230, 28);
			this.chkGeneralLog.Name = "chkGeneralLog";
			this.chkGeneralLog.Size = new System.Drawing.Size(111, 16);
			this.chkGeneralLog.TabIndex = 90;
			this.chkGeneralLog.Text = "Generate log file";
			// 
			// chkGeneralAutoStart
			// 
			this.chkGeneralAutoStart.Location = new System.Drawing.Point(10, 28);
			this.chkGeneralAutoStart.Name = "chkGeneralAutoStart";
			this.chkGeneralAutoStart.Size = new System.Drawing.Size(208, 16);
			this.chkGeneralAutoStart.TabIndex = 89;
			this.chkGeneralAutoStart.Text = "Run SpyShield™ when Windows start";
			// 
			// tabIgnoreList
			// 
			this.tabIgnoreList.Controls.Add(this.cmdIgnoreListRemove);
			this.tabIgnoreList.Controls.Add(this.lblIgnoreList);
			this.tabIgnoreList.Controls.Add(this.lstIgnore);
			this.tabIgnoreList.Location = new System.Drawing.Point(4, 22);
			this.tabIgnoreList.Name = "tabIgnoreList";
			this.tabIgnoreList.Size = new System.Drawing.Size(412, 296);
			this.tabIgnoreList.TabIndex = 1;
			this.tabIgnoreList.Text = "Ignore List";
			// 
			// cmdIgnoreListRemove
			// 
			this.cmdIgnoreListRemove.Location = new System.Drawing.Point(322, 252);
			this.cmdIgnoreListRemove.Name = "cmdIgnoreListRemove";
			this.cmdIgnoreListRemove.TabIndex = 107;
			this.cmdIgnoreListRemove.Text = "&Remove";
			this.cmdIgnoreListRemove.Click += new System.EventHandler(this.IgnoreListRemoveClicked);
			// 
			// lblIgnoreList
			// 
			this.lblIgnoreList.AutoSize = true;
			this.lblIgnoreList.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblIgnoreList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblIgnoreList.Location = new System.Drawing.Point(17, 9);
			this.lblIgnoreList.Name = "lblIgnoreList";
			this.lblIgnoreList.Size = new System.Drawing.Size(58, 17);
			this.lblIgnoreList.TabIndex = 105;
			this.lblIgnoreList.Text = "Ignore &List";
			// 
			// lstIgnore
			// 
			this.lstIgnore.CheckOnClick = true;
			this.lstIgnore.Location = new System.Drawing.Point(15, 32);
			this.lstIgnore.Name = "lstIgnore";
			this.lstIgnore.Size = new System.Drawing.Size(382, 212);
			this.lstIgnore.TabIndex = 106;
			// 
			// pnlUpdateCurrent
			// 
			this.pnlUpdateCurrent.Controls.Add(this.busyUpdate);
			this.pnlUpdateCurrent.Controls.Add(this.cmdUpdateCheck);
			this.pnlUpdateCurrent.Controls.Add(this.lblUpdateCurrentFiles);
			this.pnlUpdateCurrent.Controls.Add(this.lvwUpdateCurrent);
			this.pnlUpdateCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlUpdateCurrent.Location = new System.Drawing.Point(200, 81);
			this.pnlUpdateCurrent.Name = "pnlUpdateCurrent";
			this.pnlUpdateCurrent.Size = new System.Drawing.Size(434, 367);
			this.pnlUpdateCurrent.TabIndex = 62;
			// 
			// busyUpdate
			// 
			this.busyUpdate.Location = new System.Drawing.Point(12, 60);
			this.busyUpdate.Name = "busyUpdate";
			this.busyUpdate.Size = new System.Drawing.Size(411, 6);
			this.busyUpdate.StepTimeout = 50;
			this.busyUpdate.TabIndex = 64;
			this.busyUpdate.TextColor = System.Drawing.SystemColors.ControlText;
			// 
			// cmdUpdateCheck
			// 
			this.cmdUpdateCheck.Location = new System.Drawing.Point(348, 291);
			this.cmdUpdateCheck.Name = "cmdUpdateCheck";
			this.cmdUpdateCheck.TabIndex = 66;
			this.cmdUpdateCheck.Text = "&Check";
			this.cmdUpdateCheck.Click += new System.EventHandler(this.UpdateCheckClicked);
			// 
			// lblUpdateCurrentFiles
			// 
			this.lblUpdateCurrentFiles.AutoSize = true;
			this.lblUpdateCurrentFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUpdateCurrentFiles.Location = new System.Drawing.Point(12, 38);
			this.lblUpdateCurrentFiles.Name = "lblUpdateCurrentFiles";
			this.lblUpdateCurrentFiles.Size = new System.Drawing.Size(80, 17);
			this.lblUpdateCurrentFiles.TabIndex = 63;
			this.lblUpdateCurrentFiles.Text = "Current File(s):";
			// 
			// lvwUpdateCurrent
			// 
			this.lvwUpdateCurrent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwUpdateCurrent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.colCurrentFile,
																							   this.colCurrentVersion});
			this.lvwUpdateCurrent.FullRowSelect = true;
			this.lvwUpdateCurrent.Location = new System.Drawing.Point(12, 70);
			this.lvwUpdateCurrent.MultiSelect = false;
			this.lvwUpdateCurrent.Name = "lvwUpdateCurrent";
			this.lvwUpdateCurrent.Size = new System.Drawing.Size(411, 216);
			this.lvwUpdateCurrent.TabIndex = 65;
			this.lvwUpdateCurrent.View = System.Windows.Forms.View.Details;
			// 
			// colCurrentFile
			// 
			this.colCurrentFile.Text = "File";
			this.colCurrentFile.Width = 279;
			// 
			// colCurrentVersion
			// 
			this.colCurrentVersion.Text = "Version";
			this.colCurrentVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colCurrentVersion.Width = 130;
			// 
			// pnlUpdateUpdate
			// 
			this.pnlUpdateUpdate.Controls.Add(this.cmdUpdateDownload);
			this.pnlUpdateUpdate.Controls.Add(this.lblUpdateUpdateFiles);
			this.pnlUpdateUpdate.Controls.Add(this.lvwUpdateUpdate);
			this.pnlUpdateUpdate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlUpdateUpdate.Location = new System.Drawing.Point(200, 81);
			this.pnlUpdateUpdate.Name = "pnlUpdateUpdate";
			this.pnlUpdateUpdate.Size = new System.Drawing.Size(434, 367);
			this.pnlUpdateUpdate.TabIndex = 67;
			// 
			// cmdUpdateDownload
			// 
			this.cmdUpdateDownload.Location = new System.Drawing.Point(348, 283);
			this.cmdUpdateDownload.Name = "cmdUpdateDownload";
			this.cmdUpdateDownload.TabIndex = 70;
			this.cmdUpdateDownload.Text = "&Download";
			this.cmdUpdateDownload.Click += new System.EventHandler(this.UpdateDownloadClicked);
			// 
			// lblUpdateUpdateFiles
			// 
			this.lblUpdateUpdateFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUpdateUpdateFiles.Location = new System.Drawing.Point(12, 38);
			this.lblUpdateUpdateFiles.Name = "lblUpdateUpdateFiles";
			this.lblUpdateUpdateFiles.Size = new System.Drawing.Size(84, 17);
			this.lblUpdateUpdateFiles.TabIndex = 68;
			this.lblUpdateUpdateFiles.Text = "Updated File(s):";
			// 
			// lvwUpdateUpdate
			// 
			this.lvwUpdateUpdate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwUpdateUpdate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.colUpdateFile,
																							   this.colUpdateVersion,
																							   this.colUpdateSize});
			this.lvwUpdateUpdate.FullRowSelect = true;
			this.lvwUpdateUpdate.Location = new System.Drawing.Point(12, 60);
			this.lvwUpdateUpdate.MultiSelect = false;
			this.lvwUpdateUpdate.Name = "lvwUpdateUpdate";
			this.lvwUpdateUpdate.Size = new System.Drawing.Size(411, 216);
			this.lvwUpdateUpdate.TabIndex = 69;
			this.lvwUpdateUpdate.View = System.Windows.Forms.View.Details;
			// 
			// colUpdateFile
			// 
			this.colUpdateFile.Text = "File";
			this.colUpdateFile.Width = 210;
			// 
			// colUpdateVersion
			// 
			this.colUpdateVersion.Text = "Version";
			this.colUpdateVersion.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colUpdateVersion.Width = 113;
			// 
			// colUpdateSize
			// 
			this.colUpdateSize.Text = "Size";
			this.colUpdateSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colUpdateSize.Width = 87;
			// 
			// pnlUpdateProgress
			// 
			this.pnlUpdateProgress.Controls.Add(this.grpUpdateProgress);
			this.pnlUpdateProgress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlUpdateProgress.Location = new System.Drawing.Point(200, 81);
			this.pnlUpdateProgress.Name = "pnlUpdateProgress";
			this.pnlUpdateProgress.Size = new System.Drawing.Size(434, 367);
			this.pnlUpdateProgress.TabIndex = 71;
			// 
			// grpUpdateProgress
			// 
			this.grpUpdateProgress.Controls.Add(this.lblUpdateRead);
			this.grpUpdateProgress.Controls.Add(this.lblUpdateTotal);
			this.grpUpdateProgress.Controls.Add(this.prgDownload);
			this.grpUpdateProgress.Controls.Add(this.cmdUpdateCancel);
			this.grpUpdateProgress.Controls.Add(this.lblUpdateProgress);
			this.grpUpdateProgress.Location = new System.Drawing.Point(12, 38);
			this.grpUpdateProgress.Name = "grpUpdateProgress";
			this.grpUpdateProgress.Size = new System.Drawing.Size(411, 153);
			this.grpUpdateProgress.TabIndex = 72;
			this.grpUpdateProgress.TabStop = false;
			this.grpUpdateProgress.Text = "Status";
			// 
			// lblUpdateRead
			// 
			this.lblUpdateRead.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.lblUpdateRead.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUpdateRead.Location = new System.Drawing.Point(17, 67);
			this.lblUpdateRead.Name = "lblUpdateRead";
			this.lblUpdateRead.Size = new System.Drawing.Size(96, 14);
			this.lblUpdateRead.TabIndex = 74;
			this.lblUpdateRead.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblUpdateTotal
			// 
			this.lblUpdateTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblUpdateTotal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUpdateTotal.Location = new System.Drawing.Point(297, 67);
			this.lblUpdateTotal.Name = "lblUpdateTotal";
			this.lblUpdateTotal.Size = new System.Drawing.Size(96, 14);
			this.lblUpdateTotal.TabIndex = 75;
			this.lblUpdateTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// prgDownload
			// 
			this.prgDownload.Location = new System.Drawing.Point(17, 86);
			this.prgDownload.Name = "prgDownload";
			this.prgDownload.Size = new System.Drawing.Size(376, 23);
			this.prgDownload.TabIndex = 76;
			// 
			// cmdUpdateCancel
			// 
			this.cmdUpdateCancel.Location = new System.Drawing.Point(318, 118);
			this.cmdUpdateCancel.Name = "cmdUpdateCancel";
			this.cmdUpdateCancel.TabIndex = 77;
			this.cmdUpdateCancel.Text = "Cancel";
			this.cmdUpdateCancel.Click += new System.EventHandler(this.UpdateCancelClicked);
			// 
			// lblUpdateProgress
			// 
			this.lblUpdateProgress.AutoSize = true;
			this.lblUpdateProgress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUpdateProgress.Location = new System.Drawing.Point(17, 31);
			this.lblUpdateProgress.Name = "lblUpdateProgress";
			this.lblUpdateProgress.Size = new System.Drawing.Size(69, 17);
			this.lblUpdateProgress.TabIndex = 73;
			this.lblUpdateProgress.Text = "Downloading";
			// 
			// pnlReport
			// 
			this.pnlReport.Controls.Add(this.cmdReportView);
			this.pnlReport.Controls.Add(this.cmdReportDelete);
			this.pnlReport.Controls.Add(this.cmdReportDeleteAll);
			this.pnlReport.Controls.Add(this.lvwReport);
			this.pnlReport.Controls.Add(this.lblReportScan);
			this.pnlReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlReport.Location = new System.Drawing.Point(200, 81);
			this.pnlReport.Name = "pnlReport";
			this.pnlReport.Size = new System.Drawing.Size(434, 367);
			this.pnlReport.TabIndex = 56;
			// 
			// cmdReportView
			// 
			this.cmdReportView.Location = new System.Drawing.Point(196, 283);
			this.cmdReportView.Name = "cmdReportView";
			this.cmdReportView.TabIndex = 59;
			this.cmdReportView.Text = "&View";
			this.cmdReportView.Click += new System.EventHandler(this.ReportViewClicked);
			// 
			// cmdReportDelete
			// 
			this.cmdReportDelete.Location = new System.Drawing.Point(272, 283);
			this.cmdReportDelete.Name = "cmdReportDelete";
			this.cmdReportDelete.TabIndex = 60;
			this.cmdReportDelete.Text = "&Delete";
			this.cmdReportDelete.Click += new System.EventHandler(this.ReportDeleteClicked);
			// 
			// cmdReportDeleteAll
			// 
			this.cmdReportDeleteAll.Location = new System.Drawing.Point(348, 283);
			this.cmdReportDeleteAll.Name = "cmdReportDeleteAll";
			this.cmdReportDeleteAll.TabIndex = 61;
			this.cmdReportDeleteAll.Text = "Delete &All";
			this.cmdReportDeleteAll.Click += new System.EventHandler(this.ReportDeleteAllClicked);
			// 
			// lvwReport
			// 
			this.lvwReport.AutoGroupColumn = this.colReportDate;
			this.lvwReport.AutoGroupMode = true;
			this.lvwReport.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colReportTime,
																						this.colReportDate});
			this.lvwReport.FullRowSelect = true;
			this.lvwReport.HideSelection = false;
			this.lvwReport.Location = new System.Drawing.Point(12, 60);
			this.lvwReport.Name = "lvwReport";
			this.lvwReport.ShowInGroups = true;
			this.lvwReport.Size = new System.Drawing.Size(411, 216);
			this.lvwReport.TabIndex = 58;
			this.lvwReport.View = System.Windows.Forms.View.Details;
			this.lvwReport.SelectedIndexChanged += new System.EventHandler(this.ReportItemSelected);
			// 
			// colReportDate
			// 
			this.colReportDate.Text = "Date";
			this.colReportDate.Width = 230;
			// 
			// colReportTime
			// 
			this.colReportTime.Text = "Time";
			this.colReportTime.Width = 180;
			// 
			// lblReportScan
			// 
			this.lblReportScan.AutoSize = true;
			this.lblReportScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblReportScan.Location = new System.Drawing.Point(12, 38);
			this.lblReportScan.Name = "lblReportScan";
			this.lblReportScan.Size = new System.Drawing.Size(66, 17);
			this.lblReportScan.TabIndex = 57;
			this.lblReportScan.Text = "Scan &History";
			// 
			// MainUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(634, 448);
			this.Controls.Add(this.pnlHome);
			this.Controls.Add(this.pnlScanMethod);
			this.Controls.Add(this.pnlScanning);
			this.Controls.Add(this.pnlScanResult);
			this.Controls.Add(this.pnlReport);
			this.Controls.Add(this.pnlBackup);
			this.Controls.Add(this.pnlUpdateCurrent);
			this.Controls.Add(this.pnlUpdateUpdate);
			this.Controls.Add(this.pnlUpdateProgress);
			this.Controls.Add(this.pnlSetting);
			this.Controls.Add(this.taskPane);
			this.Controls.Add(this.pnlBanner);
			this.Controls.Add(this.tlbMain);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SpywareKill™";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
			this.Load += new System.EventHandler(this.FormLoad);
			((System.ComponentModel.ISupportInitialize)(this.taskPane)).EndInit();
			this.taskPane.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.taskContainer)).EndInit();
			this.taskContainer.ResumeLayout(false);
			this.pnlScanMethod.ResumeLayout(false);
			this.grpScanMethod.ResumeLayout(false);
			this.pnlScanning.ResumeLayout(false);
			this.grpScanning.ResumeLayout(false);
			this.pnlScanResult.ResumeLayout(false);
			this.pnlHome.ResumeLayout(false);
			this.pnlBanner.ResumeLayout(false);
			this.pnlBackup.ResumeLayout(false);
			this.pnlSetting.ResumeLayout(false);
			this.tabSetting.ResumeLayout(false);
			this.tabPreference.ResumeLayout(false);
			this.grpSettingInternet.ResumeLayout(false);
			this.grpSettingUpdate.ResumeLayout(false);
			this.grpSettingPrompt.ResumeLayout(false);
			this.grpSettingGeneral.ResumeLayout(false);
			this.tabIgnoreList.ResumeLayout(false);
			this.pnlUpdateCurrent.ResumeLayout(false);
			this.pnlUpdateUpdate.ResumeLayout(false);
			this.pnlUpdateProgress.ResumeLayout(false);
			this.grpUpdateProgress.ResumeLayout(false);
			this.pnlReport.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
