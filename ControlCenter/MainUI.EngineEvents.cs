using System;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	internal sealed partial class MainUI : Form
	{
		private void ScanEngineRunning(object sender, RunningEventArgs e)
		{
			string activity = e.Activity;
			// The animation is swapped only when the activity text changes; the Tag holds the last
			// activity so repeated progress events for the same phase do not restart playback.
			if (aniScanning.Tag == null || !StringHelper.IsEqual(aniScanning.Tag.ToString(), activity))
			{
				string effectFile = string.Empty;
				// The match is on lower-cased text, so the phrases here must stay lower case; any
				// activity that is neither process nor registry falls back to the file system
				// animation.
				if (StringHelper.ToLower(activity).IndexOf("searching process...") > -1)
				{
					effectFile = aniProcess;
				}
				else if (StringHelper.ToLower(activity).IndexOf("searching registry...") > -1)
				{
					effectFile = aniRegistry;
				}
				else
				{
					effectFile = aniFileSystem;
				}

				aniScanning.Tag = activity;
				aniScanning.Stop();
				// The old animation is stopped even when the new file is missing, so a missing
				// file leaves the animation still rather than showing the wrong phase.
				if (FSHelper.FileExists(effectFile))
				{
					aniScanning.File = effectFile;
					aniScanning.Play();
				}
			}
			lblScanningText.Text = activity;
			lblScanningObject.Text = e.Info;
		}
		private void ScanEngineProcessIdentified(object sender, ScanObjectIdentifiedEventArgs e)
		{
			lblScanningText.Text = "Found Process";
			lblScanningProcessCount.Text = StringHelper.Convert(e.Count);
		}
		private void ScanEngineRegistryIdentified(object sender, ScanObjectIdentifiedEventArgs e)
		{
			lblScanningText.Text = "Found Registry";
			lblScanningRegistryCount.Text = StringHelper.Convert(e.Count);
		}
		private void ScanEngineDirectoryIdentified(object sender, ScanObjectIdentifiedEventArgs e)
		{
			lblScanningText.Text = "Found Directory";
			lblScanningDirectoryCount.Text = StringHelper.Convert(e.Count);
		}
		private void ScanEngineFileIdentified(object sender, ScanObjectIdentifiedEventArgs e)
		{
			lblScanningText.Text = "Found File";
			lblScanningFileCount.Text = StringHelper.Convert(e.Count);
		}
		private void ScanEngineCompleted(object sender, CompleteEventArgs e)
		{
			ShowScanResult(e.Definitions);
			MemoryOptimizer.Flash();
		}
		private void CleanEngineCleaning(object sender, RunningEventArgs e)
		{
			lblScanResultCleaningText.Text = e.Activity;
			lblScanResultCleaningObject.Text = e.Info;
		}
		private void CleanEngineActionCompleted(object sender, ActionCompleteEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				IDefinition definition = e.Definition;
				// Nodes are removed by index while walking backwards, so removal never shifts a
				// node still to be visited.
				lvwScanResultList.BeginUpdate();
				// Find in the list and remove it.
				for (int i = lvwScanResultList.Nodes.Count - 1; i > -1; i--)
				{
					XpTreeListNode node = lvwScanResultList.Nodes[i];
					// Each top-level node carries its definition in Tag; after a clean,
					// definition.Actions holds only the actions still left, so an empty list means
					// the whole definition is gone.
					if (node.Tag.Equals(definition))
					{
						lblScanResultCleaningObject.Text = definition.Name;
						// If the node has no more action then remove it otherwise
						// only remove the actions that have been already cleaned.
						if (definition.Actions.IsEmpty)
						{
							lvwScanResultList.Nodes.RemoveAt(i);
							lblScanResultCleaningText.Text = "Cleaned";
							break;
						}
						else
						{
							// Try to find in the actions to find which one has not been cleaned.
							lblScanResultCleaningText.Text = "Failed";
							// Child nodes are walked backwards for the same reason as the outer
							// loop, since RemoveAt(j) runs inside it.
							for (int j = node.Nodes.Count - 1; j >= 0; j--)
							{
								IAction action = node.Nodes[j].Tag as IAction;
								if (action != null)
								{
									bool found = false;
									for (int k = 0; k < definition.Actions.Count; k++)
									{
										if (action.Equals(definition.Actions[k]))
										{
											found = true;
											break;
										}
									}
									// If the action was not found in the cleaned list, it means
									// the action has not been cleaned thus it should be removed.
									if (!found)
									{
										// The node keeps only the child actions that still appear
										// in definition.Actions and drops the rest.
										node.Nodes.RemoveAt(j);
									}
								}
							}
							break;
						}
					}
				}
				// EndUpdate is skipped if the loop throws, so the list can be left in update mode
				// after a logged exception.
				lvwScanResultList.EndUpdate();
			}
			catch (Exception exc)
			{
				DebugLogger.WriteException(exc);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		private void CleanEngineCleanCompleted(object sender, CompleteEventArgs e)
		{
			try
			{
				lblScanResultCleaningText.Visible = lblScanResultCleaningObject.Visible = false;
				if (lvwScanResultList.Nodes.Count > 0)
				{
					// Remove the empty nodes
					for (int i = lvwScanResultList.Nodes.Count - 1; i > -1; i--)
					{
						// A definition node with no child actions left is removed, so nodes
						// emptied by the action-complete handler drop out of the list.
						if (lvwScanResultList.Nodes[i].Nodes.Count == 0)
						{
							lvwScanResultList.Nodes.RemoveAt(i);
						}
					}
				}
				cmdScanResultCleanAll.Enabled = (lvwScanResultList.Nodes.Count > 0);
				cmdScanResultIgnore.Enabled = cmdScanResultClean.Enabled = (lvwScanResultList.SelectedNodes.Count > 0);
				if (lvwScanResultList.Nodes.Count == 0)
				{
					lblScanResultText.Text = "No more spyware left to clean.";
					BringToTop();
				}
				else
				{
					IDefinitionCollection cleanList = e.Definitions;
					if (!cleanList.IsEmpty)
					{
						bool needReboot = false;
						// Should popup warning to restart machine
						for (int i = lvwScanResultList.Nodes.Count - 1; i > -1; i--)
						{
							bool found = false;
							// Find the node in the clean list.
							for (int j = cleanList.Count - 1; j > -1; j--)
							{
								if (lvwScanResultList.Nodes[i].Tag.Equals(cleanList[j]))
								{
									found = true;
									break;
								}
							}
							// If it couldn't find it in the back-up list (because the clean and backup 
							// operation will be done one by one) it usually means that it has to 
							// be restarted to complete the backup and clean operation. Otherwise if the 
							// backup of this file was successful then it must not exist in the tree list.
							if (!found)
							{
								needReboot = true;
							}
						}
						BringToTop();
						if (needReboot)
						{
							MessageBox.Show(this, "Some of selected spyware(s) cannot be cleaned until you reboot this machine.\nPlease make sure that you reboot this machine after cleaning the rest of the spyware(s).", "Reboot Machine", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else if (MessageBox.Show(this, "The spyware(s) shown in the list cannot be cleaned until you reboot this machine.\nDo you want to reboot now?", "Reboot Machine?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							try
							{
								this.Cursor = Cursors.WaitCursor;
								// Stop all activity because when we reboot the machine 
								// all the activity will die anyway.
								CancelAllActivity();
								// The flag is set before RestartMachine and Close, and is not
								// reset if RestartMachine throws.
								_hasShutDownStarted = true;
								CleanEngine.RestartMachine();
								this.Cursor = Cursors.Default;
								this.Close();
							}
							catch (Exception exc)
							{
								this.Cursor = Cursors.Default;
								MessageBox.Show(this, exc.Message, "Reboot Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								DebugLogger.WriteException(exc);
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				DebugLogger.WriteException(exc);
			}
			finally
			{
				// This runs even after an exception, so the list always ends collapsed with its
				// scrollbars recalculated.
				lvwScanResultList.CollapseAll();
				lvwScanResultList.AdjustScrollbars();
				MemoryOptimizer.Flash();
			}
		}
		private void CleanEngineRestoring(object sender, RunningEventArgs e)
		{
			// Show info about what is being restored
			lblBackupRestoringText.Text = e.Activity;
			lblBackupRestoringObject.Text = e.Info;
		}
		private void CleanEngineRestoreCompleted(object sender, RestoreCompleteEventArgs e)
		{
			// Remove the restored quarantine item
			for (int i = lvwBackupList.Items.Count - 1; i > -1; i--)
			{
				// Quarantine items are matched by the file name kept in Tag; only the first match
				// is removed.
				if (StringHelper.IsEqual(lvwBackupList.Items[i].Tag as string, e.QuarantineFile))
				{
					lvwBackupList.Items.RemoveAt(i);
					break;
				}
			}
			this.Cursor = Cursors.Default;
			if (lvwBackupList.Items.Count > 0)
			{
				if (lvwBackupList.SelectedItems.Count > 0)
				{
					// While items are still selected, the next restore starts at once, so restores
					// of a multi-item selection run one after another, each started from this
					// completion handler.
					RestoreQuarantine();
				}
				else
				{
					cmdBackupDeleteAll.Enabled = true;
					cmdBackupRestore.Enabled = cmdBackupDelete.Enabled = false;
					lblBackupRestoringText.Visible = lblBackupRestoringObject.Visible = false;
				}
			}
			else
			{
				lblBackupText.Text = "Quarantine list is empty.";
				lblBackupRestoringText.Visible = lblBackupRestoringObject.Visible = false;
				cmdBackupDeleteAll.Enabled = cmdBackupRestore.Enabled = cmdBackupDelete.Enabled = false;
			}
			BringToTop();
		}
		private void ServiceAgentCheckUpdateComplete(object sender, CheckUpdateCompleteEventArgs e)
		{
			busyUpdate.Visible = false;
			cmdUpdateCheck.Enabled = true;
			ShowUpdates(e.Message, e.IsError, e.UpdatableComponents);
			MemoryOptimizer.Flash();
		}
		private void ServiceAgentDownloadProgress(object sender, DownloadProgressEventArgs e)
		{
			lblUpdateProgress.Text = "Downloading " + e.File;
			lblUpdateRead.Text = StringHelper.Convert("#,##0", e.BytesDownloaded) + " byte(s)";
			lblUpdateTotal.Text = StringHelper.Convert("#,##0", e.TotalBytes) + " byte(s)";
			prgDownload.Minimum = 0;
			// Convert.ToInt32 throws OverflowException for sizes above int.MaxValue (about 2 GB),
			// and the progress bar throws if Value passes Maximum, so BytesDownloaded must not
			// exceed TotalBytes.
			prgDownload.Maximum = Convert.ToInt32(e.TotalBytes);
			prgDownload.Value = Convert.ToInt32(e.BytesDownloaded);
		}
		private void ServiceAgentDownloadComplete(object sender, DownloadCompleteEventArgs e)
		{
			lblUpdateProgress.Text = "Download Complete " + e.File;
			lblUpdateRead.Text = lblUpdateTotal.Text = string.Empty;
			prgDownload.Value = prgDownload.Maximum;
		}
		private void ServiceAgentUpdating(object sender, EventArgs e)
		{
			// do not accept any clicks while to replace the file(s)
			this.Cursor = Cursors.WaitCursor;

			lblUpdateProgress.Text = "Copying files(s)";
			cmdUpdateCancel.Enabled = false;
			// Because we cannot copy over the spyserv_local.exe while running we do this trick
			// By killing the service which allow us to replace the spyserv_service.exe 
			// later again start the service, UI or tray app.
			if (UIHelper.IsServiceRunning())
			{
				// Stopping and waiting for END SERVICE PENDING 
				// then killing the service
				UIHelper.KillService();
				// Since we kill the service, need to restart it to continue other activities
				_isServiceKilled = true;
			}
			this.BringToFront();
		}
		private void ServiceAgentUpdateComplete(object sender, UpdateCompleteEventArgs e)
		{
			this.Cursor = Cursors.Default;
			this.BringToFront();
			if (e.IsSuccessful)
			{
				if (MessageBox.Show(this, "Update(s) successfully done. Would you like to start the new version?", "Update complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					// Run the new version an initiate its update function	
					UIHelper.StartNewVersion(_isServiceKilled);
					this.Close();
					return;
				}
			}
			else
			{
				// After a failed update the flag is cleared, so a later successful update decides
				// on its own whether the service needs restarting.
				_isServiceKilled = false;
				MessageBox.Show(this, "An unknown error has occurred while downloading the update(s).\r\nCheck the OnlineUpdateError.log file for details. If the problem persists contact the technical support.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			ShowOnlineUpdate(false);
		}
	}
}
