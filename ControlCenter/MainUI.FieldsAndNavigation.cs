using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Represent the main UI of SWKCC: its controls, engines, views and start.
	/// </summary>
	internal sealed partial class MainUI : Form
	{
		#region Views

		/// <summary>
		/// The views that Back, Forward and Home move between.
		/// </summary>
		private enum SystemView
		{
			None,
			Home,
			ScanMethod,
			Report,
			OnlineUpdate,
			Quarantine,
			Setting
		}

		/// <summary>
		/// Keeps the views the user has been through. Setting Current drops the views after the
		/// current one, so Forward only leads back along the path just left.
		/// </summary>
		private sealed class ViewHistory
		{
			private readonly ArrayList _views = new ArrayList();
			private int _index = -1;

			/// <summary>
			/// The view shown now; None before the first view.
			/// </summary>
			public SystemView Current
			{
				get
				{
					return _index < 0 ? SystemView.None : (SystemView)_views[_index];
				}
				set
				{
					_views.RemoveRange(_index + 1, _views.Count - _index - 1);
					_views.Add(value);
					_index = _views.Count - 1;
				}
			}

			public bool CanMovePrevious
			{
				get { return _index > 0; }
			}

			public bool CanMoveNext
			{
				get { return _index < _views.Count - 1; }
			}

			public void MovePrevious()
			{
				if (this.CanMovePrevious)
				{
					_index--;
				}
			}

			public void MoveNext()
			{
				if (this.CanMoveNext)
				{
					_index++;
				}
			}
		}

		#endregion

		#region Controls

		private System.ComponentModel.IContainer components;
		private ToolBar tlbMain;
		private ToolBarButton tlbbtnBack;
		private ToolBarButton tlbbtnForward;
		private ToolBarButton tlbbtnHome;
		private ToolBarButton tlbbtnHelp;
		private XpContextMenu ctxmnuHelp;
		private ImageList ilsMenu;
		private XpMenuItem mnuHelpContent;
		private XpMenuItem mnuHelpSep1;
		private XpMenuItem mnuHelpWeb;
		private XpMenuItem mnuHelpSep2;
		private XpMenuItem mnuHelpAbout;
		private ImageList ilsToolbar;
		private XpTaskPane taskPane;
		private XpExpando taskContainer;
		private XpTaskItem taskQuit;
		private XpTaskItem taskSetting;
		private XpTaskItem taskQuarantine;
		private XpTaskItem taskUpdate;
		private XpTaskItem taskReport;
		private XpTaskItem taskScan;
		private Panel pnlScanMethod;
		private XpGroupBox grpScanMethod;
		private XpRadioButton optScanMethodFull;
		private XpRadioButton optScanMethodShallow;
		private XpButton cmdScanMethodStart;
		private Panel pnlScanning;
		private AviPlayer aniScanning;
		private XpGroupBox grpScanning;
		private Label lblScanningProcessText;
		private Label lblScanningRegistryText;
		private Label lblScanningDirectoryText;
		private Label lblScanningFileText;
		private Label lblScanningProcessCount;
		private Label lblScanningRegistryCount;
		private Label lblScanningDirectoryCount;
		private Label lblScanningFileCount;
		private XpButton cmdScanningCancel;
		private XpButton cmdScanningPauseResume;
		private Label lblScanningObject;
		private Label lblScanningText;
		private Panel pnlScanResult;
		private XpButton cmdScanResultIgnore;
		private XpButton cmdScanResultClean;
		private Label lblScanResultCleaningObject;
		private Label lblScanResultCleaningText;
		private XpButton cmdScanResultCleanAll;
		private XpTreeListView lvwScanResultList;
		private ImageList ilsScanResult;
		private Label lblScanResultText;
		private Panel pnlHome;
		private Label lblHomeSpyShieldInfo;
		private Label imgHomeLicense;
		private Label imgHomeDefinition;
		private Label imgHomeAutoUpdate;
		private Label imgHomeSpyShield;
		private Label lblHomeLicenseInfo;
		private Label lblHomeRunLicense;
		private Label lblHomeLicense;
		private Label lblHomeDefinitionInfo;
		private Label lblHomeRunDefinition;
		private Label lblHomeDefinition;
		private Label lblHomeRunAutoUpdate;
		private Label lblHomeRunSpyShield;
		private Label lblHomeAutoUpdate;
		private Label lblHomeSpyShield;
		private Timer tmrSpyShield;
		private XpGradientPanel pnlBanner;
		private Label imgTitle;
		private Label imgLogo;
		private Panel pnlBackup;
		private Label lblBackupRestoringObject;
		private Label lblBackupRestoringText;
		private XpButton cmdBackupRestore;
		private XpButton cmdBackupDelete;
		private XpButton cmdBackupDeleteAll;
		private XpListView lvwBackupList;
		private ColumnHeader colBackupDate;
		private ColumnHeader colBackupTime;
		private ColumnHeader colBackupSize;
		private Label lblBackupText;
		private Panel pnlSetting;
		private XpButton cmdSettingSave;
		private XpTabControl tabSetting;
		private TabPage tabPreference;
		private XpGroupBox grpSettingInternet;
		private XpTextBox txtProxyPort;
		private Label lblSettingProxyPort;
		private XpTextBox txtProxyAddress;
		private Label lblSettingProxyAddress;
		private XpCheckBox chkUseProxy;
		private XpGroupBox grpSettingUpdate;
		private XpRadioButton optUpdateInquiry;
		private XpRadioButton optUpdateManual;
		private XpRadioButton optUpdateAutomatic;
		private XpGroupBox grpSettingPrompt;
		private XpCheckBox chkPromptQuarantineDelete;
		private XpCheckBox chkPromptRestore;
		private XpCheckBox chkPromptClean;
		private XpCheckBox chkPromptIgnore;
		private XpGroupBox grpSettingGeneral;
		private XpCheckBox chkGeneralLog;
		private XpCheckBox chkGeneralAutoStart;
		private TabPage tabIgnoreList;
		private XpButton cmdIgnoreListRemove;
		private Label lblIgnoreList;
		private XpCheckedListBox lstIgnore;
		private Panel pnlUpdateCurrent;
		private XpBusyBar busyUpdate;
		private XpButton cmdUpdateCheck;
		private Label lblUpdateCurrentFiles;
		private XpListView lvwUpdateCurrent;
		private ColumnHeader colCurrentFile;
		private ColumnHeader colCurrentVersion;
		private Panel pnlUpdateUpdate;
		private XpButton cmdUpdateDownload;
		private Label lblUpdateUpdateFiles;
		private XpListView lvwUpdateUpdate;
		private ColumnHeader colUpdateFile;
		private ColumnHeader colUpdateVersion;
		private ColumnHeader colUpdateSize;
		private Panel pnlUpdateProgress;
		private XpGroupBox grpUpdateProgress;
		private Label lblUpdateRead;
		private Label lblUpdateTotal;
		private ProgressBar prgDownload;
		private XpButton cmdUpdateCancel;
		private Label lblUpdateProgress;
		private Panel pnlReport;
		private XpButton cmdReportView;
		private XpButton cmdReportDelete;
		private XpButton cmdReportDeleteAll;
		private XpListView lvwReport;
		private ColumnHeader colReportDate;
		private ColumnHeader colReportTime;
		private Label lblReportScan;

		#endregion

		#region Fields

		private readonly ViewHistory _views = new ViewHistory();
		private IScanEngine _scanEngine;
		private ICleanEngine _cleanEngine;
		private IServiceAgent _serviceAgent;
		/// <summary>
		/// The engines created so far, whose work Quit and the views cancel.
		/// </summary>
		private readonly ArrayList _engines = new ArrayList();
		/// <summary>
		/// Set once the application has begun to quit; later close requests ask nothing.
		/// </summary>
		private bool _hasShutDownStarted;
		/// <summary>
		/// Set when SpyShield was stopped to replace its files, so the new version starts it again.
		/// </summary>
		private bool _isServiceKilled;

		// Banner and status images
		private readonly Image imgBannerHome;
		private readonly Image imgBannerScan;
		private readonly Image imgBannerReport;
		private readonly Image imgBannerOnlineUpdate;
		private readonly Image imgBannerQuarantine;
		private readonly Image imgBannerSetting;
		private readonly Image imgGreen;
		private readonly Image imgRed;

		// Animations shown while scanning processes, the registry and the file system
		private readonly string aniProcess = Path.Combine(AppSetting.ApplicationPath, "Process.avi");
		private readonly string aniRegistry = Path.Combine(AppSetting.ApplicationPath, "Registry.avi");
		private readonly string aniFileSystem = Path.Combine(AppSetting.ApplicationPath, "FileSystem.avi");

		#endregion

		#region Constructor, Dispose and Main

		/// <summary>
		/// Builds the window and loads its images.
		/// </summary>
		public MainUI()
		{
			this.InitializeComponent();

			ResourceManager resources = ResourceHelper.Resources;
			this.imgLogo.Image = resources.GetObject("Logo") as Image;
			this.imgBannerHome = resources.GetObject("BannerHome") as Image;
			this.imgBannerScan = resources.GetObject("BannerScan") as Image;
			this.imgBannerReport = resources.GetObject("BannerReport") as Image;
			this.imgBannerOnlineUpdate = resources.GetObject("BannerOnlineUpdate") as Image;
			this.imgBannerQuarantine = resources.GetObject("BannerQuarantine") as Image;
			this.imgBannerSetting = resources.GetObject("BannerSetting") as Image;
			this.imgGreen = resources.GetObject("Green") as Image;
			this.imgRed = resources.GetObject("Red") as Image;

			// Only a licensed user may change these settings (see SaveSetting).
			bool isLicensed = this.ServiceAgent.HasValidLicense;
			this.chkGeneralAutoStart.Enabled = this.chkPromptRestore.Enabled = isLicensed;
			this.optUpdateAutomatic.Enabled = this.optUpdateInquiry.Enabled = this.optUpdateManual.Enabled = isLicensed;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}

				foreach (IEngine engine in _engines)
				{
					engine.Dispose();
				}
			}

			base.Dispose(disposing);
			MemoryOptimizer.Flash();
		}

		/// <summary>
		/// Starts the Control Center. With -s, the logon entry the installer registers, it only
		/// starts SpyShield when the user asked for that, and shows no window.
		/// </summary>
		/// <param name="args">The command-line arguments.</param>
		[STAThread]
		private static void Main(string[] args)
		{
			if (args.Length > 0 && StringHelper.IsEqual(args[0], "-s"))
			{
				if (AppSetting.Instance.UserPreference.AutoStartService && !UIHelper.IsServiceRunning())
				{
					UIHelper.StartService();
				}

				return;
			}

			SplashHelper.Show();
			Application.Run(new MainUI());
		}

		#endregion

		#region Engines

		/// <summary>
		/// The scan engine, created on first use with its events joined.
		/// </summary>
		private IScanEngine ScanEngine
		{
			get
			{
				if (_scanEngine == null)
				{
					_scanEngine = ObjectFactory.CreateScanEngine();
					_scanEngine.Running += new RunningEventHandler(this.ScanEngineRunning);
					_scanEngine.ProcessIdentified += new ScanObjectIdentifiedEventHandler(this.ScanEngineProcessIdentified);
					_scanEngine.RegistryIdentified += new ScanObjectIdentifiedEventHandler(this.ScanEngineRegistryIdentified);
					_scanEngine.DirectoryIdentified += new ScanObjectIdentifiedEventHandler(this.ScanEngineDirectoryIdentified);
					_scanEngine.FileIdentified += new ScanObjectIdentifiedEventHandler(this.ScanEngineFileIdentified);
					_scanEngine.Completed += new CompleteEventHandler(this.ScanEngineCompleted);
					_engines.Add(_scanEngine);
				}
				return _scanEngine;
			}
		}

		/// <summary>
		/// The clean engine, created on first use with its events joined; its Running event is
		/// joined by StartClean and RestoreQuarantine.
		/// </summary>
		private ICleanEngine CleanEngine
		{
			get
			{
				if (_cleanEngine == null)
				{
					_cleanEngine = ObjectFactory.CreateCleanEngine();
					_cleanEngine.ActionCompleted += new ActionCompleteEventHandler(this.CleanEngineActionCompleted);
					_cleanEngine.CleanCompleted += new CompleteEventHandler(this.CleanEngineCleanCompleted);
					_cleanEngine.RestoreCompleted += new RestoreCompleteEventHandler(this.CleanEngineRestoreCompleted);
					_engines.Add(_cleanEngine);
				}
				return _cleanEngine;
			}
		}

		/// <summary>
		/// The service agent, created on first use with its events joined.
		/// </summary>
		private IServiceAgent ServiceAgent
		{
			get
			{
				if (_serviceAgent == null)
				{
					_serviceAgent = ObjectFactory.CreateServiceAgent();
					_serviceAgent.CheckUpdateComplete += new CheckUpdateCompleteEventHandler(this.ServiceAgentCheckUpdateComplete);
					_serviceAgent.DownloadProgress += new DownloadProgressEventHandler(this.ServiceAgentDownloadProgress);
					_serviceAgent.DownloadComplete += new DownloadCompleteEventHandler(this.ServiceAgentDownloadComplete);
					_serviceAgent.Updating += new EventHandler(this.ServiceAgentUpdating);
					_serviceAgent.UpdateComplete += new UpdateCompleteEventHandler(this.ServiceAgentUpdateComplete);
					_engines.Add(_serviceAgent);
				}
				return _serviceAgent;
			}
		}

		/// <summary>
		/// Returns true when no engine is at work, or when the user agrees to cancel that work.
		/// </summary>
		private bool EnsureNoActivity()
		{
			foreach (IEngine engine in _engines)
			{
				if (engine.State == EngineState.Running || engine.State == EngineState.Paused)
				{
					if (MessageBox.Show(this, "This will cancel your current activity. Do you want to continue?", "Cancel Activity?",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						return false;
					}

					this.CancelAllActivity();
					break;
				}
			}

			return true;
		}

		/// <summary>
		/// Stops every running or paused engine and the scanning animation.
		/// </summary>
		private void CancelAllActivity()
		{
			foreach (IEngine engine in _engines)
			{
				if (engine.State == EngineState.Running || engine.State == EngineState.Paused)
				{
					engine.Stop();
				}
			}

			this.aniScanning.Stop();
		}

		#endregion

		#region View Methods

		/// <summary>
		/// Shows the view that the history points at, without recording it again.
		/// </summary>
		private void ActivateView()
		{
			switch (_views.Current)
			{
				case SystemView.Home:
					this.ShowHome(false);
					break;
				case SystemView.ScanMethod:
					this.ShowScanMethod(false);
					break;
				case SystemView.Report:
					this.ShowReport(false);
					break;
				case SystemView.OnlineUpdate:
					this.ShowOnlineUpdate(false);
					break;
				case SystemView.Quarantine:
					this.ShowQuarantineList(false);
					break;
				case SystemView.Setting:
					this.ShowSetting(false);
					break;
			}
		}

		/// <summary>
		/// Shows the home view: the SpyShield, auto update, definition and license status.
		/// </summary>
		/// <param name="addToNavigationStack">Indicates whether to
		/// add this view to the view stack</param>
		private void ShowHome(bool addToNavigationStack)
		{
			if (addToNavigationStack)
			{
				if (_views.Current == SystemView.Home && this.pnlHome.Visible)
				{
					return;
				}

				_views.Current = SystemView.Home;
			}

			try
			{
				this.Cursor = Cursors.WaitCursor;
				this.ShowSpyShieldRunningStatus();

				// Only a licensed user may turn on auto update (see SaveSetting).
				bool isLicensed = this.ServiceAgent.HasValidLicense;
				bool isAutomatic = AppSetting.Instance.UserPreference.UpdateSetting == UpdateType.Automatic;
				this.imgHomeAutoUpdate.Image = isAutomatic ? this.imgGreen : this.imgRed;
				this.lblHomeAutoUpdate.Text = isAutomatic ? "Auto Update is enabled." : "Auto Update is disabled.";
				this.lblHomeRunAutoUpdate.Visible = !isAutomatic && isLicensed;

				if (isLicensed)
				{
					this.imgHomeLicense.Image = this.imgGreen;
					this.lblHomeLicense.Text = "You are a licensed user.";
					this.lblHomeLicenseInfo.Text = "Your license expires on " + this.ServiceAgent.License.ClientTimeStamp.Expire.ToShortDateString() + ".";
				}
				else
				{
					this.imgHomeLicense.Image = this.imgRed;
					this.lblHomeLicense.Text = "You are using a trial version.";
					this.lblHomeLicenseInfo.Text = this.ServiceAgent.IsTrialPeriodExpired ? "Your trial period has expired."
						: StringHelper.Convert(this.ServiceAgent.RemainingTrialPeriod) + " day(s) remaining in your trial period.";
				}
				this.lblHomeRunLicense.Visible = !isLicensed;

				// The definition row comes last and says the file cannot be read until its version
				// has been read; a failed read is logged below and leaves the rows above filled in.
				this.imgHomeDefinition.Image = this.imgRed;
				this.lblHomeDefinition.Text = "Definition file cannot be read.";
				this.lblHomeDefinitionInfo.Text = "Version " + this.ScanEngine.DefinitionVersion + ", released on " + this.ScanEngine.DefinitionReleaseDate.ToShortDateString() + ".";
				this.imgHomeDefinition.Image = this.imgGreen;
				this.lblHomeDefinition.Text = "Definition file is upto date.";
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			finally
			{
				this.UpdateToolbarState();
				this.imgTitle.Image = this.imgBannerHome;
				this.HideAllPanelExceptThis(this.pnlHome);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Shows the SpyShield row of the home view.
		/// </summary>
		private void ShowSpyShieldRunningStatus()
		{
			bool isRunning = UIHelper.IsServiceRunning();
			this.imgHomeSpyShield.Image = isRunning ? this.imgGreen : this.imgRed;
			this.lblHomeSpyShield.Text = isRunning ? "You are protected by SpyShield™." : "You are not protected by SpyShield™.";
			this.lblHomeRunSpyShield.Visible = !isRunning;
		}

		/// <summary>
		/// Shows the scan method view, where a scan is chosen and started.
		/// </summary>
		/// <param name="addToNavigationStack">Indicates whether to
		/// add this view to the view stack</param>
		private void ShowScanMethod(bool addToNavigationStack)
		{
			if (addToNavigationStack)
			{
				if (_views.Current == SystemView.ScanMethod && this.pnlScanMethod.Visible)
				{
					return;
				}

				_views.Current = SystemView.ScanMethod;
			}

			this.AcceptButton = this.cmdScanMethodStart;
			this.UpdateToolbarState();
			this.imgTitle.Image = this.imgBannerScan;
			this.HideAllPanelExceptThis(this.pnlScanMethod);
		}

		/// <summary>
		/// Starts the chosen scan and shows its progress; ScanEngineCompleted shows the result.
		/// </summary>
		private void StartScan()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				this.lblScanningText.Text = "Please wait...";
				this.lblScanningObject.Text = "Initializing";
				this.lblScanningProcessCount.Text = this.lblScanningRegistryCount.Text = this.lblScanningDirectoryCount.Text = this.lblScanningFileCount.Text = "0";
				this.cmdScanningPauseResume.Text = "Pa&use";
				// A new scan plays its first activity's animation even when a cancelled scan stopped there.
				this.aniScanning.Tag = null;
				this.CancelButton = this.cmdScanningCancel;
				this.HideAllPanelExceptThis(this.pnlScanning);

				this.ScanEngine.Start(this.optScanMethodFull.Checked ? ScanType.Full : ScanType.Smart);
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Pauses a running scan or resumes a paused one, with its animation.
		/// </summary>
		private void PauseOrResumeScan()
		{
			if (this.ScanEngine.State == EngineState.Running)
			{
				this.ScanEngine.Pause();
				this.aniScanning.Pause();
				this.cmdScanningPauseResume.Text = "Res&ume";
			}
			else if (this.ScanEngine.State == EngineState.Paused)
			{
				this.ScanEngine.Resume();
				this.aniScanning.Resume();
				this.cmdScanningPauseResume.Text = "Pa&use";
			}
		}

		/// <summary>
		/// Cancels the scan, once the user agrees, and goes back to the scan method view.
		/// </summary>
		private void CancelScan()
		{
			if (this.EnsureNoActivity())
			{
				this.ShowScanMethod(false);
			}
		}

		/// <summary>
		/// Shows the given view panel and hides the other view panels, which all fill the same area.
		/// </summary>
		private void HideAllPanelExceptThis(Panel panel)
		{
			panel.Visible = true;
			foreach (Control control in this.Controls)
			{
				if (control is Panel && control.Dock == DockStyle.Fill && control != panel)
				{
					control.Visible = false;
				}
			}
		}

		/// <summary>
		/// Back and Forward are enabled only where the view history leads somewhere.
		/// </summary>
		private void UpdateToolbarState()
		{
			this.tlbbtnBack.Enabled = _views.CanMovePrevious;
			this.tlbbtnForward.Enabled = _views.CanMoveNext;
		}

		/// <summary>
		/// Brings the window in front of the others.
		/// </summary>
		private void BringToTop()
		{
			UIHelper.BringToFront(this);
		}

		/// <summary>
		/// Shows the license box in front of this window.
		/// </summary>
		private void ShowLicenseBox()
		{
			using (LicenseBox box = new LicenseBox(this))
			{
				box.ShowDialog(this);
			}
		}

		#endregion
	}
}
