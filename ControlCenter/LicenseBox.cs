/*
 * A fixed-size dialog that lets the user buy SpywareKill™, enter a license key, activate it, or
 * put activation off. It swaps between two panels: pnlHome, with four radio choices and a Next
 * button, and pnlKey, with five text boxes for the key. The key parts are joined with hyphens,
 * parsed as a Guid and saved to AppSetting.Instance.UnlockKey. Activation runs through a service
 * agent that is created on first use, and its ActivationComplete event decides the outcome:
 * success closes this form and its parent and restarts the GUI, while failure offers to change the
 * key or try again.
 */
using LorroMex.PelveLix.Client.Common;
using System;
using System.Drawing;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	internal sealed class LicenseBox : Form
	{
		#region - Controls -

		private XpLoginPanel letterbox;
		private Label imgLogo;

		#endregion

		#region - Constructor, Destructor, Cleanup -

		public LicenseBox(Form parentForm)
		{
			// Kept so that a successful activation can close the parent window as well.
			_parentForm = parentForm;
			InitializeComponent();
			// Must come after InitializeComponent, because the labels exist only then; the "[day]"
			// placeholders it writes are filled in by ShowHome.
			InitLicenseText();
			imgLogo.Image = ResourceHelper.Resources.GetObject("Logo") as Image;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The agent exists only if ServiceAgent was read at least once, so it may still be
				// null here.
				if(_serviceAgent != null)
				{
					_serviceAgent.Dispose();
				}
			}
			base.Dispose( disposing );
			MemoryOptimizer.Flash();
		}

		#endregion

		#region - Private Methods -

		private void InitLicenseText()
		{
			this.lblHomeMessage1.Text =
				"Thank you for trying SpywareKill™. " +
				"This software is free for evaluation for [day] days, " +
				"after which you will need to purchase a License Key to activate."
				;
			this.lblHomeRemaining.Text =
				"You have [day] days remaining in your free trial period, " +
				"after that you must activate to use all functionalities. " +
				"You will be prompted periodically for Activation."
				;
		}
		private void BringToTop()
		{
			UIHelper.BringToFront(this);
		}
		private void ShowHome()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				this.optHomePurchase.Checked =
				this.optHomeKey.Checked =
				this.optHomeActivate.Checked =
				this.optHomeRemind.Checked = false;
				this.cmdNext.Enabled = false;
				// The placeholder is replaced in the label's own text, so only the first ShowHome
				// call changes it; later calls from Back or Save find no "[day]" left.
				this.lblHomeMessage1.Text = this.lblHomeMessage1.Text.Replace("[day]", StringHelper.Convert(7));
				if (ServiceAgent.IsTrialPeriodExpired)
				{
					this.lblHomeRemaining.Text = "Your trial period has expired. " + "you must activate SpywareKill™ before you can continue to use all functionalities.";
				}
				else
				{
					this.lblHomeRemaining.Text = this.lblHomeRemaining.Text.Replace("[day]", StringHelper.Convert(ServiceAgent.RemainingTrialPeriod));
				}
				// An empty Guid means no key has been saved, so Activate stays disabled until
				// Unlock stores a key.
				if(AppSetting.Instance.UnlockKey == Guid.Empty)
				{
					this.optHomeKey.Text = "Yes, I have received the Activation &Key after purchasing SpywareKill™.";
					this.optHomeActivate.Enabled = false;
				}
				else
				{
					this.optHomeKey.Text = "Yes, I want to change the Activation &Key.";
					this.optHomeActivate.Enabled = true;
				}
			}
			finally
			{
				// In finally, so the home panel is shown and the cursor restored even if the
				// service agent throws.
				this.pnlKey.Visible = false;
				this.pnlHome.Visible = true;
				this.Cursor = Cursors.Default;
			}
		}
		private void ShowUnlock()
		{
			this.pnlHome.Visible = false;
			this.pnlKey.Visible = true;
			this.txtKey1.Text=this.txtKey2.Text=this.txtKey3.Text=this.txtKey4.Text=this.txtKey5.Text = string.Empty;
			this.txtKey1.Focus();
			this.cmdSave.Enabled = false;
		}
		/// <summary>
		/// Needs all five boxes non-empty, joins them as groups of 8-4-4-4-12 characters, and
		/// parses the result as a Guid; a bad hex digit throws and is caught as false, and
		/// "00000000-0000-0000-0000-000000000000" parses but is rejected as empty.
		/// </summary>
		private bool IsActivationKeyValid()
		{
			try
			{
				if (this.txtKey1.Text.Length > 0 && this.txtKey2.Text.Length > 0 && this.txtKey3.Text.Length > 0 && this.txtKey4.Text.Length > 0 && this.txtKey5.Text.Length > 0)
				{
					string key = this.txtKey1.Text.Trim() + "-" + this.txtKey2.Text.Trim() + "-" + this.txtKey3.Text.Trim() + "-" + this.txtKey4.Text.Trim() + "-" + this.txtKey5.Text.Trim();
					Guid guid = new Guid(key);
					if (guid != Guid.Empty)
					{
						return true;
					}
				}
			}
			catch
			{}
			return false;
		}
		private void Unlock()
		{
			string key =
				this.txtKey1.Text.Trim() + "-" +
				this.txtKey2.Text.Trim() + "-" +
				this.txtKey3.Text.Trim() + "-" +
				this.txtKey4.Text.Trim() + "-" +
				this.txtKey5.Text.Trim();
			// The Guid constructor throws on malformed text; this call relies on Save being
			// enabled only after IsActivationKeyValid returned true.
			AppSetting.Instance.UnlockKey = new Guid(key);
			// Run after the key is stored, so that the Activate option becomes enabled and the key
			// option shows its change-key text.
			this.ShowHome();
			if (MessageBox.Show(this, "Do you want to Activate?\n\r(Internet connection required for activation. You can activate at a later time)", "Activate?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				this.optHomeActivate.Checked = true;
				this.ActivateLicense();
			}
		}
		private void ActivateLicense()
		{
			// The wait cursor is reset to the default in ServiceAgentActivationComplete, not here.
			this.Cursor = Cursors.WaitCursor;
			try
			{
				// While the agent reports BeingActivated, CheckedChanged will not turn Next back
				// on.
				this.cmdNext.Enabled = false;
				this.ServiceAgent.Activate();
			}
			catch(Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
		}
		/// <summary>
		/// Runs the action of the checked radio button; with none checked, nothing happens.
		/// </summary>
		private void ApplyChoice()
		{
			if (this.optHomePurchase.Checked)
			{
				UIHelper.LaunchPurchasePage();
				this.Close();
			}
			else if (this.optHomeKey.Checked)
			{
				this.ShowUnlock();
			}
			else if (this.optHomeActivate.Checked)
			{
				this.ActivateLicense();
			}
			else if (this.optHomeRemind.Checked)
			{
				this.Close();
			}
		}

		#region - Control EventHandlers -

		private void FormLoad(object sender, System.EventArgs e)
		{
			this.ShowHome();
			this.BringToTop();
		}
		/// <summary>
		/// Shared by all four radio buttons on the home panel.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.ServiceAgent.State != EngineState.BeingActivated)
				this.cmdNext.Enabled = true;
		}
		private void NextClicked(object sender, System.EventArgs e)
		{
			this.ApplyChoice();
		}
		private void KeyTextChanged(object sender, System.EventArgs e)
		{
			// Checked before the trim below; assigning the trimmed text fires this handler again,
			// so the final check sees the trimmed value.
			this.cmdSave.Enabled = this.IsActivationKeyValid();
			XpTextBox control = sender as XpTextBox;
			if (control != null)
			{
				// Remove spaces so the key length is accurate
				control.Text = control.Text.Trim();
				// The MaxLength values 8, 4, 4, 4 and 12 match the Guid groups, so focus moves to
				// the next box once a group is full.
				if (control.Text.Length == control.MaxLength)
				{
					// Text length is correct
					// Let's jump to the next textbox
					if (control == this.txtKey1)
					{
						this.txtKey2.Focus();
					}
					else if (control == this.txtKey2)
					{
						this.txtKey3.Focus();
					}
					else if (control == this.txtKey3)
					{
						this.txtKey4.Focus();
					}
					else if (control == this.txtKey4)
					{
						this.txtKey5.Focus();
					}
					else if (control == this.txtKey5)
					{
						// A disabled button cannot take focus, so focus stays in the last box
						// while the key is invalid.
						if (this.cmdSave.CanFocus)
							this.cmdSave.Focus();
					}
				}
			}
		}
		private void BackClicked(object sender, System.EventArgs e)
		{
			this.ShowHome();
		}
		private void SaveClicked(object sender, System.EventArgs e)
		{
			this.Unlock();
		}

		#endregion

		#region - ServiceAgent EventHandlers -

		/// <summary>
		/// The agent raises this when an activation started by ActivationLicense ends; it resets
		/// the cursor that ActivateLicense set and branches on e.IsError.
		/// </summary>
		private void ServiceAgentActivationComplete(object sender, ActivationCompleteEventArgs e)
		{
			this.Cursor = Cursors.Default;
			this.BringToFront();
			if (!e.IsError)
			{
				MessageBox.Show(this, "Thanks for activating SpywareKill™. This application will restart now to run as a licensed version.", "Thanks", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// The finally block restarts and exits the GUI even if closing either form throws.
				try
				{
					// Close forms
					this.Close();
					this._parentForm.Close();
				}
				catch(Exception ex)
				{
					DebugLogger.WriteException(ex);
				}
				finally
				{
					// Restart the GUI as a trusted one
					UIHelper.StartNewVersion(false);
					// Exit current GUI
					Application.Exit();
				}
			}
			else
			{
				string message = e.Message;
				// e.CanChangeKey decides whether the user is offered a new key or another attempt
				// with the same key.
				if (e.CanChangeKey)
				{
					message += "\r\nDo you want to change the Activation Key?";
					if (MessageBox.Show(this, message, "Change Key?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						this.ShowUnlock();
						return;
					}
				}
				else
				{
					message += "\r\nDo you want to try again?";
					if (MessageBox.Show(this, message, "Try Again?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						this.ActivateLicense();
						return;
					}
				}
				// Reached only when the user answers No, so they can pick another option from the
				// home panel.
				this.cmdNext.Enabled = true;
			}
		}

		#endregion

		#endregion

		#region - Windows Form Designer generated code -

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LicenseBox));
            this.letterbox = new LorroMex.PelveLix.Client.XpControls.XpLoginPanel();
            this.imgLogo = new System.Windows.Forms.Label();
            this.pnlHome = new System.Windows.Forms.Panel();
            this.cmdNext = new LorroMex.PelveLix.Client.XpControls.XpButton();
            this.lblHomeMessage2 = new System.Windows.Forms.Label();
            this.lblHomeRemaining = new System.Windows.Forms.Label();
            this.optHomeActivate = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
            this.optHomeRemind = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
            this.optHomeKey = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
            this.optHomePurchase = new LorroMex.PelveLix.Client.XpControls.XpRadioButton();
            this.lblHomeQuestion = new System.Windows.Forms.Label();
            this.lblHomeMessage1 = new System.Windows.Forms.Label();
            this.pnlKey = new System.Windows.Forms.Panel();
            this.cmdBack = new LorroMex.PelveLix.Client.XpControls.XpButton();
            this.lblKeySep4 = new System.Windows.Forms.Label();
            this.txtKey4 = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
            this.lblKeySep3 = new System.Windows.Forms.Label();
            this.lblKeySep2 = new System.Windows.Forms.Label();
            this.lblKeySep1 = new System.Windows.Forms.Label();
            this.txtKey5 = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
            this.txtKey3 = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
            this.txtKey2 = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
            this.txtKey1 = new LorroMex.PelveLix.Client.XpControls.XpTextBox();
            this.cmdSave = new LorroMex.PelveLix.Client.XpControls.XpButton();
            this.lblKeyMessage = new System.Windows.Forms.Label();
            this.letterbox.SuspendLayout();
            this.pnlHome.SuspendLayout();
            this.pnlKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // letterbox
            // 
            this.letterbox.BackColor = System.Drawing.Color.Transparent;
            this.letterbox.Controls.Add(this.imgLogo);
            this.letterbox.Controls.Add(this.pnlHome);
            this.letterbox.Controls.Add(this.pnlKey);
            this.letterbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.letterbox.DockPadding.Bottom = 24;
            this.letterbox.DockPadding.Top = 48;
            this.letterbox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.letterbox.FooterHeight = 24;
            this.letterbox.HeaderText = "Let\'s Activate SpywareKill™";
            this.letterbox.Icon = ((System.Drawing.Image)(resources.GetObject("letterbox.Icon")));
            this.letterbox.Location = new System.Drawing.Point(0, 0);
            this.letterbox.Name = "letterbox";
            this.letterbox.Size = new System.Drawing.Size(614, 383);
            this.letterbox.TabIndex = 0;
            // 
            // imgLogo
            // 
            this.imgLogo.BackColor = System.Drawing.Color.Transparent;
            this.imgLogo.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imgLogo.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.imgLogo.Location = new System.Drawing.Point(344, 0);
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new System.Drawing.Size(270, 45);
            this.imgLogo.TabIndex = 1;
            // 
            // pnlHome
            // 
            this.pnlHome.Controls.Add(this.cmdNext);
            this.pnlHome.Controls.Add(this.lblHomeMessage2);
            this.pnlHome.Controls.Add(this.lblHomeRemaining);
            this.pnlHome.Controls.Add(this.optHomeActivate);
            this.pnlHome.Controls.Add(this.optHomeRemind);
            this.pnlHome.Controls.Add(this.optHomeKey);
            this.pnlHome.Controls.Add(this.optHomePurchase);
            this.pnlHome.Controls.Add(this.lblHomeQuestion);
            this.pnlHome.Controls.Add(this.lblHomeMessage1);
            this.pnlHome.Location = new System.Drawing.Point(4, 56);
            this.pnlHome.Name = "pnlHome";
            this.pnlHome.Size = new System.Drawing.Size(606, 300);
            this.pnlHome.TabIndex = 2;
            // 
            // cmdNext
            // 
            this.cmdNext.Enabled = false;
            this.cmdNext.Location = new System.Drawing.Point(513, 267);
            this.cmdNext.Name = "cmdNext";
            this.cmdNext.TabIndex = 12;
            this.cmdNext.Text = "&Next";
            this.cmdNext.Click += new System.EventHandler(this.NextClicked);
            // 
            // lblHomeMessage2
            // 
            this.lblHomeMessage2.AutoSize = true;
            this.lblHomeMessage2.BackColor = System.Drawing.Color.Transparent;
            this.lblHomeMessage2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHomeMessage2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHomeMessage2.Location = new System.Drawing.Point(19, 243);
            this.lblHomeMessage2.Name = "lblHomeMessage2";
            this.lblHomeMessage2.Size = new System.Drawing.Size(138, 18);
            this.lblHomeMessage2.TabIndex = 11;
            this.lblHomeMessage2.Text = "To Continue, click  Next.";
            // 
            // lblHomeRemaining
            // 
            this.lblHomeRemaining.BackColor = System.Drawing.Color.Transparent;
            this.lblHomeRemaining.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHomeRemaining.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHomeRemaining.Location = new System.Drawing.Point(19, 202);
            this.lblHomeRemaining.Name = "lblHomeRemaining";
            this.lblHomeRemaining.Size = new System.Drawing.Size(569, 33);
            this.lblHomeRemaining.TabIndex = 10;
            this.lblHomeRemaining.Text = "You must activate SpywareKill™ before you can continue to use all functionalities." +
                "";
            // 
            // optHomeActivate
            // 
            this.optHomeActivate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optHomeActivate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optHomeActivate.Location = new System.Drawing.Point(35, 139);
            this.optHomeActivate.Name = "optHomeActivate";
            this.optHomeActivate.Size = new System.Drawing.Size(435, 24);
            this.optHomeActivate.TabIndex = 7;
            this.optHomeActivate.Text = "Yes, Let\'s &activate SpywareKill™ (Requires Internet Connection).";
            this.optHomeActivate.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // optHomeRemind
            // 
            this.optHomeRemind.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optHomeRemind.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optHomeRemind.Location = new System.Drawing.Point(35, 167);
            this.optHomeRemind.Name = "optHomeRemind";
            this.optHomeRemind.Size = new System.Drawing.Size(194, 24);
            this.optHomeRemind.TabIndex = 8;
            this.optHomeRemind.Text = "No, Let me &use SpywareKill™.";
            this.optHomeRemind.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // optHomeKey
            // 
            this.optHomeKey.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optHomeKey.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optHomeKey.Location = new System.Drawing.Point(35, 111);
            this.optHomeKey.Name = "optHomeKey";
            this.optHomeKey.Size = new System.Drawing.Size(435, 24);
            this.optHomeKey.TabIndex = 6;
            this.optHomeKey.Text = "Yes, I have received the Activation &Key after purchasing SpywareKill™.";
            this.optHomeKey.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // optHomePurchase
            // 
            this.optHomePurchase.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optHomePurchase.ForeColor = System.Drawing.SystemColors.ControlText;
            this.optHomePurchase.Location = new System.Drawing.Point(35, 83);
            this.optHomePurchase.Name = "optHomePurchase";
            this.optHomePurchase.Size = new System.Drawing.Size(435, 24);
            this.optHomePurchase.TabIndex = 5;
            this.optHomePurchase.Text = "Yes, I want to &purchase SpywareKill™ over the internet.";
            this.optHomePurchase.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // lblHomeQuestion
            // 
            this.lblHomeQuestion.AutoSize = true;
            this.lblHomeQuestion.BackColor = System.Drawing.Color.Transparent;
            this.lblHomeQuestion.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHomeQuestion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHomeQuestion.Location = new System.Drawing.Point(19, 56);
            this.lblHomeQuestion.Name = "lblHomeQuestion";
            this.lblHomeQuestion.Size = new System.Drawing.Size(244, 18);
            this.lblHomeQuestion.TabIndex = 4;
            this.lblHomeQuestion.Text = "Do you want to activate SpywareKill™ now?";
            // 
            // lblHomeMessage1
            // 
            this.lblHomeMessage1.BackColor = System.Drawing.Color.Transparent;
            this.lblHomeMessage1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHomeMessage1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHomeMessage1.Location = new System.Drawing.Point(19, 11);
            this.lblHomeMessage1.Name = "lblHomeMessage1";
            this.lblHomeMessage1.Size = new System.Drawing.Size(569, 33);
            this.lblHomeMessage1.TabIndex = 3;
            this.lblHomeMessage1.Text = "Thank you for trying SpywareKill™.";
            // 
            // pnlKey
            // 
            this.pnlKey.Controls.Add(this.cmdBack);
            this.pnlKey.Controls.Add(this.lblKeySep4);
            this.pnlKey.Controls.Add(this.txtKey4);
            this.pnlKey.Controls.Add(this.lblKeySep3);
            this.pnlKey.Controls.Add(this.lblKeySep2);
            this.pnlKey.Controls.Add(this.lblKeySep1);
            this.pnlKey.Controls.Add(this.txtKey5);
            this.pnlKey.Controls.Add(this.txtKey3);
            this.pnlKey.Controls.Add(this.txtKey2);
            this.pnlKey.Controls.Add(this.txtKey1);
            this.pnlKey.Controls.Add(this.cmdSave);
            this.pnlKey.Controls.Add(this.lblKeyMessage);
            this.pnlKey.Location = new System.Drawing.Point(4, 56);
            this.pnlKey.Name = "pnlKey";
            this.pnlKey.Size = new System.Drawing.Size(606, 300);
            this.pnlKey.TabIndex = 13;
            // 
            // cmdBack
            // 
            this.cmdBack.Location = new System.Drawing.Point(346, 89);
            this.cmdBack.Name = "cmdBack";
            this.cmdBack.TabIndex = 24;
            this.cmdBack.Text = "&Back";
            this.cmdBack.Click += new System.EventHandler(this.BackClicked);
            // 
            // lblKeySep4
            // 
            this.lblKeySep4.AutoSize = true;
            this.lblKeySep4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeySep4.Location = new System.Drawing.Point(386, 56);
            this.lblKeySep4.Name = "lblKeySep4";
            this.lblKeySep4.Size = new System.Drawing.Size(11, 19);
            this.lblKeySep4.TabIndex = 22;
            this.lblKeySep4.Text = "-";
            this.lblKeySep4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtKey4
            // 
            this.txtKey4.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtKey4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtKey4.Location = new System.Drawing.Point(335, 55);
            this.txtKey4.MaxLength = 4;
            this.txtKey4.Name = "txtKey4";
            this.txtKey4.Size = new System.Drawing.Size(51, 21);
            this.txtKey4.TabIndex = 21;
            this.txtKey4.Text = "";
            this.txtKey4.TextChanged += new System.EventHandler(this.KeyTextChanged);
            // 
            // lblKeySep3
            // 
            this.lblKeySep3.AutoSize = true;
            this.lblKeySep3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeySep3.Location = new System.Drawing.Point(324, 56);
            this.lblKeySep3.Name = "lblKeySep3";
            this.lblKeySep3.Size = new System.Drawing.Size(11, 19);
            this.lblKeySep3.TabIndex = 20;
            this.lblKeySep3.Text = "-";
            this.lblKeySep3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblKeySep2
            // 
            this.lblKeySep2.AutoSize = true;
            this.lblKeySep2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeySep2.Location = new System.Drawing.Point(262, 56);
            this.lblKeySep2.Name = "lblKeySep2";
            this.lblKeySep2.Size = new System.Drawing.Size(11, 19);
            this.lblKeySep2.TabIndex = 18;
            this.lblKeySep2.Text = "-";
            this.lblKeySep2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblKeySep1
            // 
            this.lblKeySep1.AutoSize = true;
            this.lblKeySep1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeySep1.Location = new System.Drawing.Point(200, 56);
            this.lblKeySep1.Name = "lblKeySep1";
            this.lblKeySep1.Size = new System.Drawing.Size(11, 19);
            this.lblKeySep1.TabIndex = 16;
            this.lblKeySep1.Text = "-";
            this.lblKeySep1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtKey5
			// 
			this.txtKey5.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtKey5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtKey5.Location = new System.Drawing.Point(397, 55);
			this.txtKey5.MaxLength = 12;
			this.txtKey5.Name = "txtKey5";
			this.txtKey5.TabIndex = 23;
			this.txtKey5.Text = "";
			this.txtKey5.TextChanged += new System.EventHandler(this.KeyTextChanged);
			// 
			// txtKey3
			// 
			this.txtKey3.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtKey3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtKey3.Location = new System.Drawing.Point(273, 55);
			this.txtKey3.MaxLength = 4;
			this.txtKey3.Name = "txtKey3";
			this.txtKey3.Size = new System.Drawing.Size(51, 21);
			this.txtKey3.TabIndex = 19;
			this.txtKey3.Text = "";
			this.txtKey3.TextChanged += new System.EventHandler(this.KeyTextChanged);
			// 
			// txtKey2
			// 
			this.txtKey2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtKey2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtKey2.Location = new System.Drawing.Point(211, 55);
			this.txtKey2.MaxLength = 4;
			this.txtKey2.Name = "txtKey2";
			this.txtKey2.Size = new System.Drawing.Size(51, 21);
			this.txtKey2.TabIndex = 17;
			this.txtKey2.Text = "";
			this.txtKey2.TextChanged += new System.EventHandler(this.KeyTextChanged);
			// 
			// txtKey1
			// 
			this.txtKey1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtKey1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtKey1.Location = new System.Drawing.Point(110, 55);
			this.txtKey1.MaxLength = 8;
			this.txtKey1.Name = "txtKey1";
			this.txtKey1.Size = new System.Drawing.Size(90, 21);
			this.txtKey1.TabIndex = 15;
			this.txtKey1.Text = "";
			this.txtKey1.TextChanged += new System.EventHandler(this.KeyTextChanged);
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(422, 89);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.TabIndex = 25;
			this.cmdSave.Text = "&Save";
			this.cmdSave.Click += new System.EventHandler(this.SaveClicked);
			// 
			// lblKeyMessage
			// 
			this.lblKeyMessage.AutoSize = true;
			this.lblKeyMessage.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblKeyMessage.Location = new System.Drawing.Point(72, 30);
			this.lblKeyMessage.Name = "lblKeyMessage";
			this.lblKeyMessage.Size = new System.Drawing.Size(462, 18);
			this.lblKeyMessage.TabIndex = 14;
			this.lblKeyMessage.Text = "Please type the activation key that you have recived after purchasing SpywareKill" +
				"™.";
			// 
			// LicenseBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(614, 383);
			this.ControlBox = false;
			this.Controls.Add(this.letterbox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Activate SpywareKill™";
			this.Load += new System.EventHandler(this.FormLoad);
			this.letterbox.ResumeLayout(false);
			this.pnlHome.ResumeLayout(false);
			this.pnlKey.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        private Label lblKeySep4;
        private Label lblKeySep3;

		#endregion

		private IServiceAgent _serviceAgent;
		private Form _parentForm;

		/// <summary>
		/// The agent is created and subscribed to ActivationComplete on first access; every use
		/// goes through this property, so the handler is attached only once.
		/// </summary>
		private IServiceAgent ServiceAgent
		{
			get
			{
				if(_serviceAgent == null)
				{
					_serviceAgent = ObjectFactory.CreateServiceAgent();
					_serviceAgent.ActivationComplete += new ActivationCompleteEventHandler(ServiceAgentActivationComplete);
				}
				return _serviceAgent;
			}
		}
        private Panel pnlHome;
        private Label lblHomeMessage1;
        private Label lblHomeMessage2;
        private Label lblHomeQuestion;
        private XpRadioButton optHomePurchase;
        private XpRadioButton optHomeKey;
        private XpRadioButton optHomeActivate;
        private XpRadioButton optHomeRemind;
        private Label lblHomeRemaining;
        private XpButton cmdNext;
        private Panel pnlKey;
        private Label lblKeyMessage;
        private XpTextBox txtKey1;
        private Label lblKeySep1;
        private XpTextBox txtKey2;
        private Label lblKeySep2;
        private XpTextBox txtKey3;
        private XpTextBox txtKey4;
        private XpTextBox txtKey5;
        private XpButton cmdBack;
        private XpButton cmdSave;
        /// <summary>
        /// Stays null unless designer components are added; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.Container components = null;
    }
}
