using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Represent the main UI of SWKCC
	/// </summary>
	internal sealed partial class MainUI : Form
	{
		#region Quarantine Methods

		/// <summary>
		/// Deletes the items in backup (quarantine) list.
		/// </summary>
		/// <param name="onlySelected">Indicates whether to
		/// delete only selected items or all the items in
		/// the quarantine list</param>
		private void DeleteQuarantine(bool onlySelected)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// All three quarantine buttons stay disabled while deleting so the list cannot
				// change under the loop; the finally block turns them back on.
				this.cmdBackupRestore.Enabled = this.cmdBackupDelete.Enabled = this.cmdBackupDeleteAll.Enabled = false;

				if (onlySelected)
				{
					this.lvwBackupList.BeginUpdate();

					// Walks from the last item to the first so RemoveAt does not shift the indexes
					// still to be visited.
					for (int index = this.lvwBackupList.Items.Count - 1; index > -1; index--)
					{
						if (this.lvwBackupList.Items[index].Selected)
						{
							// The file name comes from the item at this index, the one removed after the
							// delete.
							string fileName = this.lvwBackupList.Items[index].Tag as string;

							// A blank file name leaves the item in the list and deletes no file.
							if (!StringHelper.IsBlank(fileName))
							{
								CleanEngine.DeleteQuarantineFile(fileName);
								this.lvwBackupList.Items.RemoveAt(index);
							}
						}
					}
				}
				else
				{
					CleanEngine.DeleteAllQuarantineFile();
					this.lvwBackupList.Items.Clear();
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			finally
			{
				// EndUpdate is in the finally block, so the list repaints after a failed delete too.
				if (onlySelected)
				{
					this.lvwBackupList.EndUpdate();
				}

				// Button state is worked out from what is left in the list, so after a partial
				// failure only the surviving items count.
				if (this.lvwBackupList.Items.Count > 0)
				{
					this.cmdBackupDeleteAll.Enabled = true;
					// Restore and Delete need a selection; Delete All only needs a non-empty list.
					this.cmdBackupRestore.Enabled = this.cmdBackupDelete.Enabled = this.lvwBackupList.SelectedItems.Count > 0;
				}
				else
				{
					this.lblBackupText.Text = "Quarantine list is empty.";
					this.cmdBackupDeleteAll.Enabled = this.cmdBackupRestore.Enabled = this.cmdBackupDelete.Enabled = false;
				}

				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region Setting Methods

		/// <summary>
		/// Shows the setting view. This feature is a combination
		/// of different settings provided by this product.
		/// </summary>
		/// <param name="addToNavigationStack">Indicates whether to
		/// add this view to the view stack</param>
		private void ShowSetting(bool addToNavigationStack)
		{
			if (addToNavigationStack)
			{
				// A repeat request for the view already on the stack returns early, before any
				// reload or panel switch.
				if (_views.Current == SystemView.Setting)
				{
					return;
				}

				_views.Current = SystemView.Setting;
			}

			try
			{
				this.Cursor = Cursors.WaitCursor;

				UserPreference preference = AppSetting.Instance.UserPreference;

				//load general setting
				this.chkGeneralAutoStart.Checked = preference.AutoStartService;
				this.chkGeneralLog.Checked = preference.GenerateLog;

				//load prompt setting
				this.chkPromptIgnore.Checked = preference.PromptOnIgnore;
				this.chkPromptClean.Checked = preference.PromptOnClean;
				this.chkPromptRestore.Checked = preference.PromptOnRestore;
				this.chkPromptQuarantineDelete.Checked = preference.PromptOnQuarantineDelete;

				//load update setting
				if (preference.UpdateSetting == UpdateType.Automatic)
				{
					this.optUpdateAutomatic.Checked = true;
				}
				else if (preference.UpdateSetting == UpdateType.OnInquiry)
				{
					this.optUpdateInquiry.Checked = true;
				}
				else if (preference.UpdateSetting == UpdateType.Manual)
				{
					this.optUpdateManual.Checked = true;
				}

				//load proxy setting
				this.chkUseProxy.Checked = preference.UseProxy;

				// The address and port are shown only when the proxy is on; when it is off the
				// boxes are cleared and disabled.
				if (this.chkUseProxy.Checked)
				{
					this.txtProxyAddress.Text = preference.ProxyServer;

					// With no server address the port is left blank, so a stored port never shows
					// without an address.
					if (!StringHelper.IsBlank(this.txtProxyAddress.Text))
					{
						this.txtProxyPort.Text = StringHelper.Convert(preference.ProxyPort);
					}
					else
					{
						this.txtProxyPort.Text = string.Empty;
					}

					this.txtProxyAddress.Enabled = this.txtProxyPort.Enabled = true;
				}
				else
				{
					this.txtProxyAddress.Text = this.txtProxyPort.Text = string.Empty;
					this.txtProxyAddress.Enabled = this.txtProxyPort.Enabled = false;
				}

				//load ignore list
				this.PopulateIgnoreList();

				// Enter in the setting view runs Save.
				this.AcceptButton = this.cmdSettingSave;
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			finally
			{
				// The finally block still shows the setting panel when loading fails part way,
				// with whatever values got loaded.
				this.UpdateToolbarState();
				this.imgTitle.Image = this.imgBannerSetting;

				// The first settings tab is selected on every visit.
				this.tabSetting.SelectedIndex = 0;
				this.HideAllPanelExceptThis(this.pnlSetting);

				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Populates the ignore list using spyware name.
		/// Uses KeyValuePair
		/// </summary>
		private void PopulateIgnoreList()
		{
			IDictionary ignoreList = AppSetting.Instance.UserPreference.IgnoreList;

			// With an empty ignore list the ListBox is not cleared and the remove button is not
			// updated, so entries shown earlier stay on screen.
			if (ignoreList.Count > 0)
			{
				//fill in list
				this.lstIgnore.BeginUpdate();

				//clear list
				this.lstIgnore.Items.Clear();

				foreach (DictionaryEntry entry in ignoreList)
				{
					// Key and value are turned into strings for display; RemoveFromIgnoreList
					// later parses the key back to an int.
					IKeyValuePair spyware = new KeyValuePair(entry.Key.ToString(), entry.Value.ToString());
					this.lstIgnore.Items.Add(spyware);
				}

				//sort in alphabetic order
				this.lstIgnore.Sorted = true;
				this.lstIgnore.EndUpdate();

				//enable remove button
				this.cmdIgnoreListRemove.Enabled = this.lstIgnore.Items.Count > 0;
			}
		}

		/// <summary>
		/// Removes selected items from ignore list
		/// </summary>
		private void RemoveFromIgnoreList()
		{
			if (this.lstIgnore.CheckedIndices.Count > 0)
			{
				UserPreference preference = AppSetting.Instance.UserPreference;
				this.lstIgnore.BeginUpdate();

				// Walks from the last item to the first so removals do not shift the indexes still
				// to be checked.
				for (int index = this.lstIgnore.Items.Count - 1; index > -1; index--)
				{
					if (lstIgnore.GetItemCheckState(index) == CheckState.Checked)
					{
						IKeyValuePair spyware = this.lstIgnore.Items[index] as IKeyValuePair;
						if (spyware != null)
						{
							// The key must be an invariant-culture integer string; anything else
							// makes Convert.ToInt32 throw, and nothing in this method catches it.
							preference.RemoveFromIgnoreList(Convert.ToInt32(spyware.Key, CultureInfo.InvariantCulture));
							this.lstIgnore.Items.Remove(spyware);
						}
					}
				}

				this.lstIgnore.EndUpdate();
				this.cmdIgnoreListRemove.Enabled = this.lstIgnore.Items.Count > 0;
			}
		}

		/// <summary>
		/// Validates and then save the settings
		/// </summary>
		private void SaveSetting()
		{
			try
			{
				//validate proxy address and port
				if (this.chkUseProxy.Checked)
				{
					if (StringHelper.IsBlank(this.txtProxyAddress.Text))
					{
						MessageBox.Show(this, "Please specify the proxy address.", "Proxy Address", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.txtProxyAddress.Focus();
						return;
					}

					if (StringHelper.IsBlank(this.txtProxyPort.Text))
					{
						MessageBox.Show(this, "Please specify the proxy port.", "Proxy Port", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.txtProxyPort.Focus();
						return;
					}
					else
					{
						// A parse failure leaves port at 0, so text like "abc" and "0" both end at
						// the "valid port" warning.
						int port = 0;

						try
						{
							// Trimmed and parsed with the invariant culture, so " 8080 " gives
							// 8080.
							port = Int32.Parse(this.txtProxyPort.Text.Trim(), CultureInfo.InvariantCulture);
						}
						catch
						{
						}

						// Only ports from 1 to 65535 are taken.
						if (port < 1 || port > 65535)
						{
							MessageBox.Show(this, "Please specify a valid port.", "Proxy Port", MessageBoxButtons.OK, MessageBoxIcon.Warning);
							this.txtProxyPort.Focus();
							return;
						}
					}
				}

				// Every check comes before the first write, so a failed check changes no setting.
				UserPreference preference = AppSetting.Instance.UserPreference;

				//save general setting
				preference.AutoStartService = this.chkGeneralAutoStart.Enabled && this.chkGeneralAutoStart.Checked;
				preference.GenerateLog = this.chkGeneralLog.Checked;

				//save prompt setting
				preference.PromptOnIgnore = this.chkPromptIgnore.Checked;
				preference.PromptOnClean = this.chkPromptClean.Checked;
				preference.PromptOnRestore = this.chkPromptRestore.Enabled && this.chkPromptRestore.Checked;
				preference.PromptOnQuarantineDelete = this.chkPromptQuarantineDelete.Checked;

				//save update setting
				if (this.optUpdateAutomatic.Enabled && this.optUpdateAutomatic.Checked)
				{
					preference.UpdateSetting = UpdateType.Automatic;
				}
				else if (this.optUpdateInquiry.Enabled && this.optUpdateInquiry.Checked)
				{
					preference.UpdateSetting = UpdateType.OnInquiry;
				}
				else if (this.optUpdateManual.Enabled && this.optUpdateManual.Checked)
				{
					preference.UpdateSetting = UpdateType.Manual;
				}

				//save proxy setting
				preference.UseProxy = this.chkUseProxy.Checked;

				// With the proxy off, the stored server and port are kept, so turning it back on
				// shows them again.
				if (preference.UseProxy)
				{
					preference.ProxyServer = this.txtProxyAddress.Text.Trim();
					// This parse matches the earlier check, so it only sees text that already
					// parsed to a value of at least 1.
					preference.ProxyPort = Convert.ToInt32(this.txtProxyPort.Text.Trim(), CultureInfo.InvariantCulture);
				}

				//show message to user
				MessageBox.Show(this, "Setting successfully saved.", "Setting Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
				MessageBox.Show(this, "An unknown exception has occurred while saving your setting.", "Setting Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Indicates whether the app should gracefully shut down or not
		/// </summary>
		/// <returns>Returns true when app should shutdown, otherwise false</returns>
		private bool ShouldQuit()
		{
			// Once shutdown has begun, the quit prompt and engine handling are skipped.
			if (_hasShutDownStarted)
			{
				return true;
			}

			IList pausedEngines;
			bool hasActivity = false;

			try
			{
				pausedEngines = new ArrayList();
				this.Cursor = Cursors.WaitCursor;
				// The animation is paused while asking and resumed in finally on every path.
				this.aniScanning.Pause();

				//verify any scanning or removal in progress
				foreach (IEngine engine in _engines)
				{
					// Only running engines are paused and recorded; engines already paused by the
					// user are left alone and are not resumed later.
					if (engine.State == EngineState.Running || engine.State == EngineState.Paused)
					{
						hasActivity = true;
						//pause any running engine
						if (engine.State == EngineState.Running)
						{
							engine.Pause();
							pausedEngines.Add(engine);
						}
					}
				}

				//restore the mouse pointer
				this.Cursor = Cursors.Default;

				// No prompt is shown when nothing was running or paused; the default button is No,
				// so pressing Enter keeps the app open.
				if (hasActivity && MessageBox.Show(this, "This will cancel your current activity. Are you sure you want to quit?",
					"Quit?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					this.Cursor = Cursors.WaitCursor;

					//resume any paused engine
					foreach (IEngine engine in pausedEngines)
					{
						// On No, only the engines paused here are resumed, which puts things back
						// as they were.
						engine.Resume();
					}

					return false;
				}

				//stop any scanning or removal in progress
				this.CancelAllActivity();
			}
			catch (Exception ex)
			{
				// An exception is logged and the method still returns true, so a fault here never
				// blocks quitting.
				DebugLogger.WriteException(ex);
			}
			finally
			{
				this.aniScanning.Resume();
				this.Cursor = Cursors.Default;
			}

			return true;
		}

		/// <summary>
		/// Shows help to the end-user
		/// </summary>
		private void ShowHelp()
		{
			try
			{
				// Checking for the file first gives a clear message instead of a failed help call.
				if (FSHelper.FileExists(AppSetting.HelpFilePath))
				{
					Help.ShowHelp(this, AppSetting.HelpFilePath, HelpNavigator.TableOfContents);
				}
				else
				{
					MessageBox.Show(this, "Help file does not exists.", "Help Unavailable", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Called immediately before the form is first shown.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void FormLoad(object sender, System.EventArgs e)
		{
			try
			{
				// A user without a licence is shown the licence box during load, before the home
				// view.
				if (ServiceAgent.HasValidLicense)
				{
					// append license status
					this.Text += " - Licensed";
				}
				else
				{
					// append trial status
					this.Text += " - Trial";

					// close the splash so that user can enter license
					SplashHelper.Close();

					// show license box if license is invalid
					this.ShowLicenseBox();
				}

				// show default view
				this.ShowHome(true);

				// bring interface to top
				this.BringToTop();
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			finally
			{
				// close the splash
				SplashHelper.Close();
			}
		}

		/// <summary>
		/// Called when a form is closing.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A cancelled close keeps the form open; otherwise this main form closes, which ends
			// the application.
			e.Cancel = !this.ShouldQuit();
		}

		/// <summary>
		/// Called when a toolbar button is clicked.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ToolbarButtonClicked(object sender, ToolBarButtonClickEventArgs e)
		{
			// Buttons are told apart by their position in the toolbar, so reordering the buttons
			// changes what each case does.
			switch (this.tlbMain.Buttons.IndexOf(e.Button))
			{
				case 0:

					// back
					if (this.EnsureNoActivity())
					{
						_views.MovePrevious();
						this.ActivateView();
					}
					break;

				case 1:

					// next
					if (this.EnsureNoActivity())
					{
						_views.MoveNext();
						this.ActivateView();
					}
					break;

				case 2:

					// home
					if (this.EnsureNoActivity())
					{
						this.ShowHome(true);
					}
					break;

				case 3:

					// show help
					this.ShowHelp();
					break;
			}
		}

		/// <summary>
		/// Called when scan now button is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="args">Event data</param>
		private void ScanNowClicked(object sender, EventArgs args)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowScanMethod(true);
			}
		}

		/// <summary>
		/// Called when report button is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="args">Event data</param>
		private void ReportClicked(object sender, EventArgs args)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowReport(true);
			}
		}

		/// <summary>
		/// Called when online update button is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="args">Event data</param>
		private void OnlineUpdateClicked(object sender, EventArgs args)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowOnlineUpdate(true);
			}
		}

		/// <summary>
		/// Called when quarantine button is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="args">Event data</param>
		private void QuarantineClicked(object sender, EventArgs args)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowQuarantineList(true);
			}
		}

		/// <summary>
		/// Called when setting button is clicked.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void SettingClicked(object sender, System.EventArgs e)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowSetting(true);
			}
		}

		/// <summary>
		/// Called when quit button is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="args">Event data</param>
		private void QuitClicked(object sender, EventArgs args)
		{
			this.Close();
		}

		/// <summary>
		/// Called when request to run spyshield is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void RunSpyShieldClicked(object sender, System.EventArgs e)
		{
			if (this.EnsureNoActivity())
			{
				this.Cursor = Cursors.WaitCursor;

				UIHelper.StartService();

				//give service 15 seconds to start
				for (int index = 0; !UIHelper.IsServiceRunning() && index < 5; index++)
				{
					System.Threading.Thread.Sleep(3000);
				}

				this.ShowSpyShieldRunningStatus();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Called when request to use auto update is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void RunAutoUpdateClicked(object sender, System.EventArgs e)
		{
			if (this.EnsureNoActivity())
			{
				// Turns on automatic update directly on the stored preference, without going
				// through Save.
				AppSetting.Instance.UserPreference.UpdateSetting = UpdateType.Automatic;
				this.imgHomeAutoUpdate.Image = this.imgGreen;
				this.lblHomeAutoUpdate.Text = "Auto Update is enabled.";
				this.lblHomeRunAutoUpdate.Visible = false;
			}
		}

		/// <summary>
		/// Called when request to download new definition is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void RunDefinitionClicked(object sender, System.EventArgs e)
		{
			if (this.EnsureNoActivity())
			{
				// A definition download is blocked only when there is no licence and the trial has
				// also expired; an active trial may download.
				if (!ServiceAgent.HasValidLicense && ServiceAgent.IsTrialPeriodExpired)
				{
					//trial expired
					if (MessageBox.Show(this, "Your trial period has expired. You have to activate your license to download the latest definition.\r\nDo you want to activate now?",
						"Trial Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						//show license activation box
						this.ShowLicenseBox();
					}
				}
				else
				{
					this.ShowOnlineUpdate(true);
					// The update view is shown first so the check reports its progress on that
					// panel.
					this.CheckUpdate();
				}
			}
		}

		/// <summary>
		/// Called when request for license box is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void RunLicenseClicked(object sender, System.EventArgs e)
		{
			if (this.EnsureNoActivity())
			{
				this.ShowLicenseBox();
			}
		}

		/// <summary>
		/// Called when home visibility is changed
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void HomeVisibleChanged(object sender, System.EventArgs e)
		{
			// The service status timer only runs while the home panel is visible.
			this.tmrSpyShield.Enabled = this.pnlHome.Visible;
		}

		/// <summary>
		/// Called to check SpyShield running status
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void CheckSpyShieldRunning(object sender, System.EventArgs e)
		{
			this.ShowSpyShieldRunningStatus();
		}

		/// <summary>
		/// Called when start scanning is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void StartScanClicked(object sender, System.EventArgs e)
		{
			this.StartScan();
		}

		/// <summary>
		/// Called when pause or resume scan is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void PauseOrResumeScanClicked(object sender, System.EventArgs e)
		{
			this.PauseOrResumeScan();
		}

		/// <summary>
		/// Called when cancel scan is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void CancelScanClicked(object sender, System.EventArgs e)
		{
			this.CancelScan();
		}

		/// <summary>
		/// Called when a scan result item is selected.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ScanResultItemSelected(object sender, System.EventArgs e)
		{
			// Ignore and Clean stay disabled while the clean engine is running or paused, even
			// when items are selected.
			this.cmdScanResultIgnore.Enabled = this.cmdScanResultClean.Enabled = CleanEngine.State != EngineState.Running
				&& CleanEngine.State != EngineState.Paused && this.HasValidSelectionToClean();
		}

		/// <summary>
		/// Called when a scan result item is double clicked.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ScanResultItemDoubleClicked(object sender, System.EventArgs e)
		{
			// do nothing
		}

		/// <summary>
		/// Called when the selected items are ignored.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void IgnoreClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnIgnore
				&& MessageBox.Show(this, "Are you sure you want to add the selected spyware(s) to ignore list?", "Ignore Selected?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			this.AddToIgnoreList();
		}

		/// <summary>
		/// Called when clean is requested for the selected items.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void CleanClicked(object sender, System.EventArgs e)
		{
			// validate licensing
			if (!ServiceAgent.HasValidLicense && ServiceAgent.IsTrialPeriodExpired)
			{
				// trial expired
				if (MessageBox.Show(this, "Your trial period has expired. You have to activate your license to clean the selected spyware(s).\r\nDo you want to activate now?",
					"Trial Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// show license activation box
					this.ShowLicenseBox();
				}

				return;
			}

			if (AppSetting.Instance.UserPreference.PromptOnClean
				&& MessageBox.Show(this, "Are you sure you want to clean the selected spyware(s)?", "Clean Selected?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				return;
			}

			// true cleans only the selected items; CleanAllClicked passes false for all items.
			this.StartClean(true);
		}

		/// <summary>
		/// Called when clean all is requested for all the items.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void CleanAllClicked(object sender, System.EventArgs e)
		{
			// validate licensing
			if (!ServiceAgent.HasValidLicense && ServiceAgent.IsTrialPeriodExpired)
			{
				// trial expired
				if (MessageBox.Show(this, "Your trial period has expired. You have to activate your license to clean these spyware(s).\r\nDo you want to activate now?",
					"Trial Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// show license activation box
					this.ShowLicenseBox();
				}

				return;
			}

			if (AppSetting.Instance.UserPreference.PromptOnClean
				&& MessageBox.Show(this, "Are you sure you want to clean all the spyware(s)?", "Clean All?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				return;
			}

			this.StartClean(false);
		}

		/// <summary>
		/// Called when a report item is selected.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ReportItemSelected(object sender, System.EventArgs e)
		{
			// Report buttons depend on the scan engine state, not the clean engine.
			this.cmdReportView.Enabled = this.cmdReportDelete.Enabled = ScanEngine.State != EngineState.Running
				&& ScanEngine.State != EngineState.Paused && this.lvwReport.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Called when report view is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ReportViewClicked(object sender, System.EventArgs e)
		{
			this.ViewReport();
		}

		/// <summary>
		/// Called when report delete is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ReportDeleteClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnScanHistoryDelete
				&& MessageBox.Show(this, "Are you sure you want to delete the selected scan history(s)?", "Delete Selected?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			this.DeleteReport(true);
		}

		/// <summary>
		/// Called when report delete all is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void ReportDeleteAllClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnScanHistoryDelete
				&& MessageBox.Show(this, "Are you sure you want to delete all the scan history(s)?", "Delete All?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			this.DeleteReport(false);
		}

		/// <summary>
		/// Called when backup list item is changed.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void QuarantineItemSelected(object sender, System.EventArgs e)
		{
			// Restore and Delete stay disabled while the clean engine is running or paused.
			this.cmdBackupRestore.Enabled = this.cmdBackupDelete.Enabled = CleanEngine.State != EngineState.Running
				&& CleanEngine.State != EngineState.Paused && this.lvwBackupList.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Called when restore is requested for the selected backup item
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void QuarantineRestoreClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnRestore
				&& MessageBox.Show(this, "Are you sure you want to restore the selected quarantine file(s)?",
				"Restore Selected?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			this.RestoreQuarantine();
		}

		/// <summary>
		/// Called when request for deleting backup item is clicked
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void QuarantineDeleteClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnQuarantineDelete
				&& MessageBox.Show(this, "Are you sure you want to delete the selected quarantine file(s)?",
				"Delete Selected?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			// true deletes only the selected quarantine files; the Delete All button passes false.
			this.DeleteQuarantine(true);
		}

		/// <summary>
		/// Called when delete all is requested for all the backup items
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void QuarantineDeleteAllClicked(object sender, System.EventArgs e)
		{
			if (AppSetting.Instance.UserPreference.PromptOnQuarantineDelete
				&& MessageBox.Show(this, "Are you sure you want to delete all the quarantine file(s)?",
				"Delete All?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
			{
				return;
			}

			this.DeleteQuarantine(false);
		}

		/// <summary>
		/// Called when request for checking updated definition is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void UpdateCheckClicked(object sender, System.EventArgs e)
		{
			this.CheckUpdate();
		}

		/// <summary>
		/// Called when request to download latest definition is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void UpdateDownloadClicked(object sender, System.EventArgs e)
		{
			this.StartDownload();
		}

		/// <summary>
		/// Called when request to cancel download is requested
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event source</param>
		private void UpdateCancelClicked(object sender, System.EventArgs e)
		{
			this.StopDownload();
		}

		/// <summary>
		/// Called when the use proxy option is checked or unchecked.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void UseProxyCheckedChanged(object sender, System.EventArgs e)
		{
			if (this.chkUseProxy.Checked)
			{
				this.txtProxyAddress.Enabled = this.txtProxyPort.Enabled = true;
				// Checking the box reloads the stored proxy values, which throws away anything
				// typed before it was unchecked.
				this.txtProxyAddress.Text = AppSetting.Instance.UserPreference.ProxyServer;

				if (!StringHelper.IsBlank(this.txtProxyAddress.Text))
				{
					// A port is filled in only when a stored address exists, the same rule
					// ShowSetting applies on load.
					this.txtProxyPort.Text = StringHelper.Convert(AppSetting.Instance.UserPreference.ProxyPort);
				}
				else
				{
					this.txtProxyPort.Text = string.Empty;
				}

				this.txtProxyAddress.SelectAll();
				this.txtProxyAddress.Focus();
			}
			else
			{
				// Unchecking clears the boxes but leaves the stored preference alone until Save.
				this.txtProxyAddress.Text = this.txtProxyPort.Text = string.Empty;
				this.txtProxyAddress.Enabled = this.txtProxyPort.Enabled = false;
			}
		}

		/// <summary>
		/// Called when save settings is requested for general, prompt and update settings.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void SaveSettingClicked(object sender, System.EventArgs e)
		{
			this.SaveSetting();
		}

		/// <summary>
		/// Called when the user request to remove an item from ignore list.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void IgnoreListRemoveClicked(object sender, System.EventArgs e)
		{
			this.RemoveFromIgnoreList();
		}

		/// <summary>
		/// Called when the user request for help content information.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void HelpContentClicked(object sender, System.EventArgs e)
		{
			this.ShowHelp();
		}

		/// <summary>
		/// Called when the user request for help online.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void HelpOnWebClicked(object sender, System.EventArgs e)
		{
			UIHelper.LaunchSpywareKillSite();
		}

		/// <summary>
		/// Called when the user request for help about information.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">Event data</param>
		private void HelpAboutClicked(object sender, System.EventArgs e)
		{
			// The using block disposes the dialog after its modal run.
			using (AboutBox box = new AboutBox())
			{
				box.ShowDialog(this);
			}
		}

		#endregion
	}
}
