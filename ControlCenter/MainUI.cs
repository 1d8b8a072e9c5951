/*
 * Fills and switches the panels of the main form for scan results, cleaning, scan history reports,
 * online updates and quarantine. Each Show method clears a list, refills it from ScanEngine,
 * CleanEngine or ServiceAgent, sets which buttons are enabled and which is the accept button, then
 * calls HideAllPanelExceptThis so only that panel is shown. The views that take
 * addToNavigationStack record themselves in _views.Current and return early when their panel is
 * already visible. Cleaning and restoring share the CleanEngine.Running event, so each detaches
 * both handlers before attaching its own. Exceptions are logged through DebugLogger rather than
 * rethrown, and finally blocks put the cursor back.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter {
	internal sealed partial class MainUI : Form {
		#region Scan Result
		/// <summary>
		/// Builds a two- or three-level tree: one root per definition, one child per process,
		/// registry or directory action, and grandchildren for registry values or files. If an
		/// exception is thrown, HideAllPanelExceptThis in the try block is skipped, so the panel is
		/// not switched, but the finally block still resets the cursor.
		/// </summary>
		private void ShowScanResult(IDefinitionCollection definitions) {
			try {
				Cursor = Cursors.WaitCursor;

				lvwScanResultList.Nodes.Clear();
				lvwScanResultList.AdjustScrollbars();

				if (definitions == null || definitions.IsEmpty) {
					lblScanResultText.Text = "Did not find any spyware.";
				}
				else {
					// doan ini ngasih kesempetan user untuk melihat laporan / memilih spyware yg akan di delete / kill process
					// refresh image-list
					if (ilsScanResult.Images.Count > 5) {
						// Indexes 0 to 4 hold the fixed icons used below (1 process, 2 registry, 3
						// directory, 4 file). Icons extracted for an earlier result are dropped so
						// the list does not grow on every scan; with 8 images, indexes 7, 6 and 5
						// are removed.
						for (int i = ilsScanResult.Images.Count - 1; i > 4; i--) {
							ilsScanResult.Images.RemoveAt(i);
						}
					}

					XpTreeListNode definitionNode, actionNode, subActionNode;
					lvwScanResultList.BeginUpdate();

					definitions.Sort();
					// The loop runs from last to first, but the roots are sorted again after the
					// loop, so this order does not decide the final display.
					for (int i = definitions.Count - 1; i > -1; i--) {
						IDefinition definition = definitions[i];
						definitionNode = new XpTreeListNode();
						definitionNode.Text = definition.Name;
						definitionNode.SubItems.Add(definition.Category.Name);
						definitionNode.Tag = definition;

						for (int j = 0; j < definition.Actions.Count; j++) {
							IAction action = definition.Actions[j];
							// Custom action info entries get no node at all.
							if (!(action is ICustomActionInfo)) {
								IProcessAction processAction = action as IProcessAction;
								IRegistryAction registryAction = action as IRegistryAction;
								IFileSystemAction directoryAction = action as IFileSystemAction;

								actionNode = new XpTreeListNode();
								actionNode.Tag = action;
								if (processAction != null) {
									if (processAction.IsKnown) {
										// The node made for a known process is dropped before it
										// is added, so that process is not listed.
										continue;
									}
									actionNode.Text = "Process: " + processAction.FileLocation;
									Icon extractedIcon = UIHelper.GetSmallIcon(processAction.FileLocation);
									if (extractedIcon != null) {
										ilsScanResult.Images.Add(extractedIcon);
										// The icon was just appended, so Count - 1 is its index.
										actionNode.ImageIndex = ilsScanResult.Images.Count - 1;
									}
									else {
										actionNode.ImageIndex = 1;
									}
								}
								else if (registryAction != null) {
									// For LocalMachine and path Software\X this reads "Registry:
									// HKEY_LOCAL_MACHINE\Software\X".
									actionNode.Text = "Registry: " + GetRegistryHiveText(registryAction.Hive) + "\\" + registryAction.Path;
									actionNode.ImageIndex = 2;

									if (!registryAction.Keys.IsEmpty) {
										for (int k = 0; k < registryAction.Keys.Count; k++) {
											subActionNode = new XpTreeListNode();
											subActionNode.Text = registryAction.Keys[k].Key + ": " + registryAction.Keys[k].Value;
											subActionNode.ImageIndex = 2;

											actionNode.Nodes.Add(subActionNode);
											// Sorting runs after each add, so the children stay
											// ordered even though the values are added in
											// collection order.
											actionNode.Nodes.Sort();
										}
									}
								}
								else if (directoryAction != null) {
									actionNode.Text = "Directory: " + directoryAction.Path;
									actionNode.ImageIndex = 3;

									if (!directoryAction.FileEntries.IsEmpty) {
										for (int k = 0; k < directoryAction.FileEntries.Count; k++) {
											subActionNode = new XpTreeListNode();
											subActionNode.Text = "File: " + directoryAction.FileEntries[k].Name;

											// The icon is taken from the full path of the file
											// inside the action's directory, and it falls back to
											// the fixed file icon at index 4.
											Icon extractedIcon = UIHelper.GetSmallIcon(Path.Combine(directoryAction.Path, directoryAction.FileEntries[k].Name));
											if (extractedIcon != null) {
												ilsScanResult.Images.Add(extractedIcon);
												subActionNode.ImageIndex = ilsScanResult.Images.Count - 1;
											}
											else {
												subActionNode.ImageIndex = 4;
											}

											actionNode.Nodes.Add(subActionNode);
											actionNode.Nodes.Sort();
										}
									}
								}

								definitionNode.Nodes.Add(actionNode);
								definitionNode.Nodes.Sort();
							}
						}

						// A definition whose actions were all skipped has no children and is left
						// out, so it can be neither cleaned nor ignored from this list.
						if (definitionNode.Nodes.Count > 0) {
							lvwScanResultList.Nodes.Add(definitionNode);
						}
					}

					lvwScanResultList.EndUpdate();

					// When every definition was left out, the label still reports no spyware even
					// though the collection was not empty.
					if (lvwScanResultList.Nodes.Count > 0) {
						lblScanResultText.Text = "Scan Result";
						lvwScanResultList.Nodes.Sort();
						lvwScanResultList.Nodes[0].Selected = true;
						AcceptButton = cmdScanResultCleanAll;
					}
					else {
						lblScanResultText.Text = "Did not find any spyware.";
					}
				}

				lblScanResultCleaningText.Visible = lblScanResultCleaningObject.Visible = false;
				cmdScanResultCleanAll.Enabled = lvwScanResultList.Nodes.Count > 0;
				// Only a selected root enables Ignore and Clean; see HasValidSelectionToClean.
				cmdScanResultIgnore.Enabled = cmdScanResultClean.Enabled = HasValidSelectionToClean();

				HideAllPanelExceptThis(pnlScanResult);
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				lvwScanResultList.AdjustScrollbars();
				BringToTop();

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Only top-level definition nodes are checked, so a selected action or file node alone
		/// does not count as a selection.
		/// </summary>
		private bool HasValidSelectionToClean() {
			if (lvwScanResultList.Nodes.Count == 0) {
				return false;
			}

			for (int i = 0; i < lvwScanResultList.Nodes.Count; i++) {
				if (lvwScanResultList.Nodes[i].Selected) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Any value not listed, including ClassesRoot, falls to the default and is shown as
		/// HKEY_CLASSES_ROOT.
		/// </summary>
		private static string GetRegistryHiveText(RegistryHive hive) {
			switch (hive) {
				case RegistryHive.CurrentConfig:
					return "HKEY_CURRENT_CONFIG";
				case RegistryHive.CurrentUser:
					return "HKEY_CURRENT_USER";
				case RegistryHive.DynData:
					return "HKEY_DYN_DATA";
				case RegistryHive.LocalMachine:
					return "HKEY_LOCAL_MACHINE";
				case RegistryHive.PerformanceData:
					return "HKEY_PERFORMANCE_DATA";
				case RegistryHive.Users:
					return "HKEY_USERS";
				default:
					return "HKEY_CLASSES_ROOT";
			}
		}
		#endregion

		#region Scan Clean
		/// <summary>
		/// Collects the IDefinition stored in each root node's Tag, either all of them or only the
		/// selected roots, and hands them to CleanEngine. When nothing is collected, no label or
		/// button changes and the engine is not started.
		/// </summary>
		private void StartClean(bool onlySelected) {
			try {
				Cursor = Cursors.WaitCursor;

				IDefinitionCollection toCleanDefinitionCollection = ObjectFactory.CreateDefinitionCollection();
				for (int i = lvwScanResultList.Nodes.Count - 1; i > -1; i--) {
					if (onlySelected) {
						if (lvwScanResultList.Nodes[i].Selected) {
							toCleanDefinitionCollection.Add((IDefinition)lvwScanResultList.Nodes[i].Tag);
						}
					}
					else {
						toCleanDefinitionCollection.Add((IDefinition)lvwScanResultList.Nodes[i].Tag);
					}
				}

				if (!toCleanDefinitionCollection.IsEmpty) {
					lblScanResultCleaningText.Visible = lblScanResultCleaningObject.Visible = true;
					lblScanResultCleaningText.Text = "Please wait...";
					lblScanResultCleaningObject.Text = "Initializing";

					// The buttons stay disabled here; only the cleaning handler or a later
					// ShowScanResult turns them back on.
					cmdScanResultIgnore.Enabled = cmdScanResultClean.Enabled = cmdScanResultCleanAll.Enabled = false;

					// Removing both handlers first stops a restore handler left from
					// RestoreQuarantine, or a second copy of the cleaning handler, from also
					// firing for this run.
					CleanEngine.Running -= new RunningEventHandler(CleanEngineCleaning);
					CleanEngine.Running -= new RunningEventHandler(CleanEngineRestoring);
					CleanEngine.Running += new RunningEventHandler(CleanEngineCleaning);

					// Init receives the definitions before Start runs the engine; progress then
					// arrives through CleanEngineCleaning.
					CleanEngine.Init(toCleanDefinitionCollection);
					CleanEngine.Start();
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Stores each selected definition in the user's ignore list by id and name, then removes
		/// its root node.
		/// </summary>
		private void AddToIgnoreList() {
			try {
				lvwScanResultList.BeginUpdate();
				// Walking backwards keeps RemoveAt from shifting nodes not yet visited; with roots
				// 0, 1 and 2 and roots 0 and 2 selected, 2 is removed first, then 0.
				for (int i = lvwScanResultList.Nodes.Count - 1; i > -1; i--) {
					if (lvwScanResultList.Nodes[i].Selected) {
						IDefinition definition = lvwScanResultList.Nodes[i].Tag as IDefinition;
						// A selected node whose Tag is not an IDefinition stays in the list and is
						// not ignored.
						if (definition != null) {
							AppSetting.Instance.UserPreference.AddToIgnoreList(definition.Id, definition.Name);
							lvwScanResultList.Nodes.RemoveAt(i);
						}
					}
				}

				lvwScanResultList.AdjustScrollbars();
				lvwScanResultList.EndUpdate();

				cmdScanResultCleanAll.Enabled = lvwScanResultList.Nodes.Count > 0;
				// This check reads SelectedNodes, which can include child nodes, unlike
				// HasValidSelectionToClean used when the list is first shown.
				cmdScanResultIgnore.Enabled = cmdScanResultClean.Enabled = lvwScanResultList.SelectedNodes.Count > 0;
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
		}
		#endregion

		#region Report
		/// <summary>
		/// Lists the saved scan reports with their creation time and date. Passing false redraws
		/// the panel without changing _views.Current.
		/// </summary>
		private void ShowReport(bool addToNavigationStack) {
			if (addToNavigationStack) {
				if (_views.Current == SystemView.Report && pnlReport.Visible) {
					return;
				}

				_views.Current = SystemView.Report;
			}

			try {
				Cursor = Cursors.WaitCursor;

				lvwReport.Items.Clear();
				FileInfo[] infos = ScanEngine.GetReportFiles();
				if (infos == null || infos.Length == 0) {
					lblReportScan.Text = "Scan history is empty.";
				}
				else {
					lblReportScan.Text = "Scan &History";

					lvwReport.BeginUpdate();
					XpListViewItem xpListViewItem = null;
					foreach (FileInfo info in infos) {
						xpListViewItem = new XpListViewItem(new string[] { info.CreationTime.ToShortTimeString(), info.CreationTime.ToShortDateString() });
						// Only the file name is kept; ViewReport and DeleteReport pass it back to
						// ReportViewer and ScanEngine.
						xpListViewItem.Tag = info.Name;
						lvwReport.Items.Add(xpListViewItem);
					}
					lvwReport.EndUpdate();

					// Selecting the first report makes SelectedItems non-empty, so View and Delete
					// are enabled just below.
					lvwReport.Items[0].Selected = true;
					AcceptButton = cmdReportView;
				}

				cmdReportDeleteAll.Enabled = lvwReport.Items.Count > 0;
				cmdReportView.Enabled = cmdReportDelete.Enabled = lvwReport.SelectedItems.Count > 0;
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				// The toolbar, banner and panel are set in finally, so the panel shows even if
				// reading the report files failed.
				UpdateToolbarState();
				imgTitle.Image = imgBannerReport;

				HideAllPanelExceptThis(pnlReport);

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Each selected report opens its own modal viewer in turn, from the last selected to the
		/// first, and the next opens only when the previous one is closed.
		/// </summary>
		private void ViewReport() {
			for (int i = lvwReport.Items.Count - 1; i > -1; i--) {
				if (lvwReport.Items[i].Selected) {
					string fileName = lvwReport.Items[i].Tag as string;
					if (!StringHelper.IsBlank(fileName)) {
						using (ReportViewer frm = new ReportViewer(fileName)) {
							frm.ShowDialog(this);
						}
					}
				}
			}
		}

		private void DeleteReport(bool onlySelected) {
			try {
				Cursor = Cursors.WaitCursor;

				// Disabling first keeps a second delete from being started while this one runs.
				cmdReportView.Enabled = cmdReportDelete.Enabled = cmdReportDeleteAll.Enabled = false;

				if (onlySelected) {
					lvwReport.BeginUpdate();

					// The backward walk keeps RemoveAt from shifting items not yet checked.
					for (int i = lvwReport.Items.Count - 1; i > -1; i--) {
						if (lvwReport.Items[i].Selected) {
							string fileName = lvwReport.Items[i].Tag as string;
							if (!StringHelper.IsBlank(fileName)) {
								ScanEngine.DeleteReportFile(fileName);
								lvwReport.Items.RemoveAt(i);
							}
						}
					}
				}
				else {
					// Deleting everything clears the list in one call, so this branch makes no
					// BeginUpdate.
					ScanEngine.DeleteAllReportFile();
					lvwReport.Items.Clear();
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				// This runs even after a failed delete, so the list repaints and the buttons always
				// match the items that remain.
				if (onlySelected) {
					// EndUpdate pairs with the BeginUpdate made only in the selected-items branch.
					lvwReport.EndUpdate();
				}

				if (lvwReport.Items.Count > 0) {
					cmdReportDeleteAll.Enabled = true;
					cmdReportView.Enabled = cmdReportDelete.Enabled = lvwReport.SelectedItems.Count > 0;
				}
				else {
					lblReportScan.Text = "Scan history is empty.";
					cmdReportView.Enabled = cmdReportDelete.Enabled = cmdReportDeleteAll.Enabled = false;
				}

				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region Online Update
		/// <summary>
		/// Shows each updatable component with its file and version from ServiceAgent.
		/// </summary>
		private void ShowOnlineUpdate(bool addToNavigationStack) {
			if (addToNavigationStack) {
				if (_views.Current == SystemView.OnlineUpdate && pnlUpdateCurrent.Visible) {
					return;
				}

				_views.Current = SystemView.OnlineUpdate;
			}

			try {
				// The busy indicator started by CheckUpdate is hidden again when this panel is
				// shown.
				busyUpdate.Visible = false;
				Cursor = Cursors.WaitCursor;

				AcceptButton = cmdUpdateCheck;
				lvwUpdateCurrent.Items.Clear();

				IUpdatableItemCollection components = ServiceAgent.UpdatableComponents;
				if (components != null && !components.IsEmpty) {
					lvwUpdateCurrent.BeginUpdate();
					XpListViewItem xpListViewItem;
					foreach (IUpdatableItem component in components) {
						xpListViewItem = new XpListViewItem(new string[] { component.File, component.Version.ToString() });
						lvwUpdateCurrent.Items.Add(xpListViewItem);
					}
					lvwUpdateCurrent.EndUpdate();
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				// Re-enabled in finally, undoing the disable made by CheckUpdate even if listing
				// the components failed.
				cmdUpdateCheck.Enabled = true;
				UpdateToolbarState();
				imgTitle.Image = imgBannerOnlineUpdate;

				HideAllPanelExceptThis(pnlUpdateCurrent);

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Has no try or finally: the wait cursor and the disabled Check button stay until another
		/// method, such as ShowUpdates or ShowOnlineUpdate, resets them.
		/// </summary>
		private void CheckUpdate() {
			Cursor = Cursors.WaitCursor;

			cmdUpdateCheck.Enabled = false;
			busyUpdate.Visible = true;
			busyUpdate.Start();
			ServiceAgent.CheckUpdates();
		}

		/// <summary>
		/// Lists the components passed in, with file, version and formatted size, and enables
		/// Download only when there is at least one.
		/// </summary>
		private void ShowUpdates(string message, bool isError, IUpdatableItemCollection components) {
			try {
				Cursor = Cursors.WaitCursor;

				// The error layout places the label higher (y 24 instead of 38) and makes it
				// taller (29 instead of 17 pixels).
				if (isError) {
					lblUpdateUpdateFiles.Location = new Point(12, 24);
					lblUpdateUpdateFiles.Size = new Size(lvwUpdateUpdate.Width, 29);
				}
				else {
					lblUpdateUpdateFiles.Location = new Point(12, 38);
					lblUpdateUpdateFiles.Size = new Size(lvwUpdateUpdate.Width, 17);
				}
				lblUpdateUpdateFiles.Text = message;
				lvwUpdateUpdate.Items.Clear();

				if (components != null && !components.IsEmpty) {
					lvwUpdateUpdate.BeginUpdate();
					XpListViewItem item;
					foreach (IUpdatableItem component in components) {
						item = new XpListViewItem(new string[] { component.File, component.Version.ToString(), FormatFileSize(component.Length) });
						// StartDownload reads this Tag back to rebuild the collection to download.
						item.Tag = component;
						lvwUpdateUpdate.Items.Add(item);
					}
					lvwUpdateUpdate.EndUpdate();

					cmdUpdateDownload.Enabled = true;
					AcceptButton = cmdUpdateDownload;
				}
				else {
					cmdUpdateDownload.Enabled = false;
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				HideAllPanelExceptThis(pnlUpdateUpdate);
				BringToTop();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Downloads every listed component, not only the selected ones, and then shows the
		/// progress panel.
		/// </summary>
		private void StartDownload() {
			try {
				Cursor = Cursors.WaitCursor;

				lblUpdateRead.Text = lblUpdateTotal.Text = string.Empty;
				cmdUpdateCancel.Enabled = true;

				IUpdatableItemCollection components = ObjectFactory.CreateUpdatableItemCollection();
				foreach (XpListViewItem item in lvwUpdateUpdate.Items) {
					// The as cast adds null when a Tag is not an IUpdatableItem.
					components.Add(item.Tag as IUpdatableItem);
				}

				ServiceAgent.Download(components);
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				// Runs even if Download threw, so the progress panel with Cancel as the cancel
				// button is shown in either case.
				CancelButton = cmdUpdateCancel;
				HideAllPanelExceptThis(pnlUpdateProgress);
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Pauses a running download while the confirmation box is open. On Yes it stops the
		/// download and returns to the component list without changing _views.Current; on No it
		/// resumes only if this method paused it.
		/// </summary>
		private void StopDownload() {
			try {
				bool resumeNeeded = false;
				if (ServiceAgent.State == EngineState.Running) {
					ServiceAgent.Pause();
					resumeNeeded = true;
				}

				if (MessageBox.Show(this, "Are you sure you want to cancel the download?", "Cancel Download?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
					Cursor = Cursors.WaitCursor;

					ServiceAgent.Stop();
					ShowOnlineUpdate(false);
				}
				else if (resumeNeeded) {
					Cursor = Cursors.WaitCursor;
					ServiceAgent.Resume();
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				Cursor = Cursors.Default;
			}
		}
		#endregion

		#region Quarantine
		/// <summary>
		/// Lists the quarantine files with last write time, date and size, selecting the first one
		/// when any exist.
		/// </summary>
		private void ShowQuarantineList(bool addToNavigationStack) {
			if (addToNavigationStack) {
				if (_views.Current == SystemView.Quarantine && pnlBackup.Visible) {
					return;
				}

				_views.Current = SystemView.Quarantine;
			}

			try {
				Cursor = Cursors.WaitCursor;

				// The restoring labels are hidden again because RestoreQuarantine shows them.
				lblBackupRestoringText.Visible = lblBackupRestoringObject.Visible = false;
				lvwBackupList.Items.Clear();

				FileInfo[] infos = CleanEngine.GetQuarantineFiles();
				if (infos == null || infos.Length == 0) {
					lblBackupText.Text = "Quarantine list is empty.";
				}
				else {
					lblBackupText.Text = "Quarantine &List";

					lvwBackupList.BeginUpdate();
					XpListViewItem xpListViewItem = null;
					foreach (FileInfo info in infos) {
						xpListViewItem = new XpListViewItem(new string[] { info.LastWriteTime.ToShortTimeString(), info.LastWriteTime.ToShortDateString(), FormatFileSize(info.Length) });
						xpListViewItem.Tag = info.Name;
						lvwBackupList.Items.Add(xpListViewItem);
					}
					lvwBackupList.EndUpdate();

					lvwBackupList.Items[0].Selected = true;
					AcceptButton = cmdBackupRestore;
				}

				AcceptButton = cmdBackupRestore;
				cmdBackupDeleteAll.Enabled = lvwBackupList.Items.Count > 0;
				cmdBackupRestore.Enabled = cmdBackupDelete.Enabled = lvwBackupList.SelectedItems.Count > 0;
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
			finally {
				UpdateToolbarState();
				imgTitle.Image = imgBannerQuarantine;

				HideAllPanelExceptThis(pnlBackup);

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Limits are powers of 1024: 1024, 1048576, 1073741824 and 1099511627776. A value of 1536
		/// takes the KB branch and is divided to 1.5 before formatting; negative values take the
		/// bytes branch and anything from 1099511627776 up is shown in TB.
		/// </summary>
		private static string FormatFileSize(long fileSize) {
			if (fileSize < 1024) {
				return StringHelper.Convert(fileSize) + " Byte(s)";
			}
			else if (fileSize >= 1024 && fileSize < 1048576) {
				return StringHelper.Convert("#.00", (decimal)fileSize / 1024) + " KB";
			}
			else if (fileSize >= 1048576 && fileSize < 1073741824) {
				return StringHelper.Convert("#.00", (decimal)fileSize / 1048576) + " MB";
			}
			else if (fileSize >= 1073741824 && fileSize < 1099511627776) {
				return StringHelper.Convert("#.00", (decimal)fileSize / 1073741824) + " GB";
			}
			else {
				return StringHelper.Convert("#.00", (decimal)fileSize / 1099511627776) + " TB";
			}
		}

		/// <summary>
		/// Restores the quarantine file of the last item in SelectedItems, even when several are
		/// selected, and reports progress through CleanEngineRestoring.
		/// </summary>
		private void RestoreQuarantine() {
			try {
				if (lvwBackupList.SelectedItems.Count > 0) {
					lblBackupRestoringText.Visible = lblBackupRestoringObject.Visible = true;
					// The buttons stay disabled after this method returns and are enabled again
					// only when ShowQuarantineList runs again.
					cmdBackupRestore.Enabled = cmdBackupDelete.Enabled = cmdBackupDeleteAll.Enabled = false;
					Cursor = Cursors.WaitCursor;

					string fileName = lvwBackupList.SelectedItems[lvwBackupList.SelectedItems.Count - 1].Tag as string;
					if (!StringHelper.IsBlank(fileName)) {
						// Removing both handlers first means a finished or running clean does not
						// also get the restore events.
						CleanEngine.Running -= new RunningEventHandler(CleanEngineCleaning);
						CleanEngine.Running -= new RunningEventHandler(CleanEngineRestoring);
						CleanEngine.Running += new RunningEventHandler(CleanEngineRestoring);

						CleanEngine.RestoreQuarantineFile(fileName);
					}
				}
			}
			catch (Exception ex) {
				DebugLogger.WriteException(ex);
			}
		}
		#endregion
	}
}
