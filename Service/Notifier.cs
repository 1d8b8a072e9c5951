/*
 * A borderless popup that slides up from the bottom-right corner of the primary screen's working
 * area without taking focus, showing a title, a message and four link-style actions. Show sets the
 * text, places the window at zero height just above the working area's bottom edge, shows it
 * topmost through Win32 without activating it, and starts a timer. Each timer tick adds a fixed
 * step to the height and raises the top by the same step until the full height is reached. Show
 * and the tick handler share the captured working area, the step size and the timer. Link clicks,
 * and Escape as Continue, are relayed to the matching public events.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.Service 
{
	internal sealed class Notifier : System.Windows.Forms.Form
	{
		#region Safe native methods

		/// <summary>
		/// Win32 entry points used by Show; the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private sealed class SafeNativeMethods 
		{
			/// <summary>
			/// Shows the window without activating it, so the user's current window keeps keyboard
			/// focus.
			/// </summary>
			public const int SW_SHOWNOACTIVATE = 4;
			/// <summary>
			/// Passed as hWndInsertAfter, this puts the popup above all non-topmost windows.
			/// </summary>
			public const int HWND_TOPMOST = -1;
			/// <summary>
			/// Keeps SetWindowPos from activating the window, matching the ShowWindow flag.
			/// </summary>
			public const int SWP_NOACTIVATE = 0x0010;

			[DllImport("User32.dll", CharSet = CharSet.Auto)]
			public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
			[DllImport("User32.dll", CharSet = CharSet.Auto)]
			public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

			private SafeNativeMethods() {}
		}

		#endregion

		#region Constants

		/// <summary>
		/// Default total slide time in milliseconds, used by the two-argument Show.
		/// </summary>
		private const int VISIBLE_INTERVAL = 500;
		private const int ACTUAL_WIDTH = 231;
		/// <summary>
		/// Target height of the slide; OnTimer stops growing once Height reaches it.
		/// </summary>
		private const int ACTUAL_HEIGHT = 312;

		#endregion

		#region Events

		public event EventHandler CleanClick = null;
		public event EventHandler LaunchClick = null;
		public event EventHandler IgnoreClick = null;
		public event EventHandler ContinueClick = null;
		
		#endregion

		#region Private Controls

		private Label lblLogo;
		private Label lblTitle;
		private Label lblMessage;
		private Label lblSeparator;
		private Label lblIWant;
		private ImageList ilsTaskIcons;
		private XpIconLink cmdClean;
		private XpIconLink cmdLaunch;
		private XpIconLink cmdIgnore;
		private XpIconLink cmdContinue;
		/// <summary>
		/// Drives the slide; null whenever no slide is running, and replaced on every Show.
		/// </summary>
		private Timer tmrVisible = null;
		/// <summary>
		/// Captured in Show and reused by OnTimer to pin the final top edge.
		/// </summary>
		private Rectangle _workspace;

		#endregion

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Pixels added to the height on each tick, computed in Show from the requested duration.
		/// </summary>
		private int _incrementShow = 0;

		public Notifier()
		{
			// Calls Form.Hide directly; no timer exists yet, so there is nothing for this class's
			// Hide to stop.
			base.Hide();
			Init();
		}

		/// <summary>
		/// The timer is stopped only on the disposing path; MemoryOptimizer.Flash runs on both
		/// paths, after base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
				DestroyTimer();
			}

			base.Dispose(disposing);
			
			MemoryOptimizer.Flash();
		}

		#region Component Designer generated initialization

		/// <summary>
		/// Images and the icon stream are read from resources embedded with the Notifier type, so
		/// the resource names must match those entries.
		/// </summary>
		private void Init()
		{
			components = new System.ComponentModel.Container();
			ResourceManager manager = new ResourceManager(typeof(Notifier));

			this.lblLogo = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lblSeparator = new System.Windows.Forms.Label();
			this.lblIWant = new System.Windows.Forms.Label();
			// The image list is created with components, so disposing components in Dispose also
			// disposes it.
			this.ilsTaskIcons = new System.Windows.Forms.ImageList(this.components);
			this.cmdClean = new LorroMex.PelveLix.Client.XpControls.XpIconLink();
			this.cmdLaunch = new LorroMex.PelveLix.Client.XpControls.XpIconLink();
			this.cmdIgnore = new LorroMex.PelveLix.Client.XpControls.XpIconLink();
			this.cmdContinue = new LorroMex.PelveLix.Client.XpControls.XpIconLink();
			this.SuspendLayout();
			// 
			// lblLogo
			// 
			this.lblLogo.BackColor = System.Drawing.Color.Transparent;
			this.lblLogo.Image = ((System.Drawing.Image)(manager.GetObject("lblLogo.Image")));
			this.lblLogo.Location = new System.Drawing.Point(13, 29);
			this.lblLogo.Name = "lblLogo";
			this.lblLogo.Size = new System.Drawing.Size(32, 32);
			this.lblLogo.TabIndex = 1;
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.ForeColor = System.Drawing.Color.Red;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(49, 38);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(169, 23);
			this.lblTitle.TabIndex = 2;
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMessage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMessage.Location = new System.Drawing.Point(13, 77);
			this.lblMessage.Name = "lblMessage";			
			this.lblMessage.Size = new System.Drawing.Size(201, 105);		
			this.lblMessage.TabIndex = 3;
			// 
			// lblSeparator
			// 
			this.lblSeparator.BackColor = System.Drawing.Color.Transparent;
			this.lblSeparator.Image = ((System.Drawing.Image)(manager.GetObject("lblSeparator.Image")));
			this.lblSeparator.Location = new System.Drawing.Point(25, 197);
			this.lblSeparator.Name = "lblSeparator";
			this.lblSeparator.Size = new System.Drawing.Size(181, 1);
			this.lblSeparator.TabIndex = 4;
			// 
			// lblIWant
			// 
			this.lblIWant.AutoSize = true;
			this.lblIWant.BackColor = System.Drawing.Color.Transparent;
			this.lblIWant.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblIWant.ForeColor = System.Drawing.Color.Red;
			this.lblIWant.Location = new System.Drawing.Point(13, 203);
			this.lblIWant.Name = "lblIWant";
			this.lblIWant.Size = new System.Drawing.Size(67, 17);
			this.lblIWant.TabIndex = 5;
			this.lblIWant.Text = "I want to...";
			// 
			// ilsTaskIcons
			// 
			this.ilsTaskIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ilsTaskIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.ilsTaskIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(manager.GetObject("ilsTaskIcons.ImageStream")));
			this.ilsTaskIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// cmdClean
			// 
			this.cmdClean.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdClean.FocusState = LorroMex.PelveLix.Client.XpControls.FocusStateType.None;
			this.cmdClean.FontDecoration = System.Drawing.FontStyle.Underline;
			this.cmdClean.ImageList = this.ilsTaskIcons;
			// Image indexes 0 to 3 pick the four link icons from ilsTaskIcons in order: Clean,
			// Launch, Ignore, Continue.
			this.cmdClean.ImageIndex = 0;
			this.cmdClean.Location = new System.Drawing.Point(13, 227);
			this.cmdClean.Name = "cmdClean";
			this.cmdClean.Size = new System.Drawing.Size(74, 16);
			this.cmdClean.TabIndex = 6;
			this.cmdClean.Text = "Clean It";
			this.cmdClean.Click += new EventHandler(CleanClicked);
			// 
			// cmdLaunch
			// 
			this.cmdLaunch.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdLaunch.FocusState = LorroMex.PelveLix.Client.XpControls.FocusStateType.None;
			this.cmdLaunch.FontDecoration = System.Drawing.FontStyle.Underline;
			this.cmdLaunch.ImageList = this.ilsTaskIcons;
			this.cmdLaunch.ImageIndex = 1;
			this.cmdLaunch.Location = new System.Drawing.Point(13, 247);
			this.cmdLaunch.Name = "cmdLaunch";
			this.cmdLaunch.Size = new System.Drawing.Size(135, 16);
			this.cmdLaunch.TabIndex = 7;
			this.cmdLaunch.Text = "Launch Spyware Kill";
			this.cmdLaunch.Click += new EventHandler(LaunchClicked);
			// 
			// cmdIgnore
			// 
			this.cmdIgnore.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdIgnore.FocusState = LorroMex.PelveLix.Client.XpControls.FocusStateType.None;
			this.cmdIgnore.FontDecoration = System.Drawing.FontStyle.Underline;
			this.cmdIgnore.ImageList = this.ilsTaskIcons;
			this.cmdIgnore.ImageIndex = 2;
			this.cmdIgnore.Location = new System.Drawing.Point(13, 267);
			this.cmdIgnore.Name = "cmdIgnore";
			this.cmdIgnore.Size = new System.Drawing.Size(80, 16);
			this.cmdIgnore.TabIndex = 8;
			this.cmdIgnore.Text = "Ignore It";
			this.cmdIgnore.Click += new EventHandler(IgnoreClicked);
			// 
			// cmdContinue
			// 
			this.cmdContinue.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cmdContinue.FocusState = LorroMex.PelveLix.Client.XpControls.FocusStateType.None;
			this.cmdContinue.FontDecoration = System.Drawing.FontStyle.Underline;
			this.cmdContinue.ImageList = this.ilsTaskIcons;
			this.cmdContinue.ImageIndex = 3;
			this.cmdContinue.Location = new System.Drawing.Point(13, 287);
			this.cmdContinue.Name = "cmdContinue";
			this.cmdContinue.Size = new System.Drawing.Size(169, 16);
			this.cmdContinue.TabIndex = 9;
			this.cmdContinue.Text = "Continue what I was doing";
			this.cmdContinue.Click += new EventHandler(ContinueClicked);
			// 
			// Notifier
			// 
			this.BackgroundImage = ((System.Drawing.Image)(manager.GetObject("Popup.BackgroundImage")));
			// Controls are added in this order, but keyboard tab order follows the TabIndex values
			// set above.
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lblLogo,
																		  this.lblTitle,
																		  this.lblMessage,
																		  this.lblSeparator,
																		  this.lblIWant,
																		  this.cmdClean,
																		  this.cmdLaunch,
																		  this.cmdContinue,
																		  this.cmdIgnore});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			// Manual positioning lets the SetBounds calls in Show and OnTimer alone decide where
			// the window sits.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Name = "Notifier";
			this.Load += new EventHandler(this.FormLoad);
			this.ResumeLayout();
		}

		#endregion

		#region Title & Message Text properties

		public string TitleText
		{
			get { return lblTitle.Text; }
			set { lblTitle.Text = value; }
		}

		public string MessageText
		{
			get { return lblMessage.Text; }
			set { lblMessage.Text = value; }
		}

		#endregion

		#region Public show/Hide methods

		/// <summary>
		/// For timeToShow 500: nIterations = min(33, 312) = 33, tick = 500 / 33 = 15 ms and step =
		/// 312 / 33 = 9 px. For 10000: nIterations = min(666, 312) = 312, tick = 32 ms and step = 1
		/// px. The cap keeps the step at least 1 pixel. A value of 15 or less, including zero or a
		/// negative one, gives one 15 ms tick that jumps to full height.
		/// </summary>
		public void Show(string title, string message, int timeToShow)
		{
			// The working area of the primary screen, which excludes docked bars such as the
			// taskbar.
			_workspace = Screen.GetWorkingArea(Screen.PrimaryScreen.Bounds);

			TitleText		= title;
			MessageText		= message;
			int tick		= 0;

			if(timeToShow > 15)
			{
				int nIterations = Math.Min(timeToShow / 15, ACTUAL_HEIGHT);
				tick = timeToShow / nIterations;
				_incrementShow = ACTUAL_HEIGHT / nIterations;
			}
			else
			{
				tick = 15;
				_incrementShow = ACTUAL_HEIGHT;
			}

			// Left edge is 231 + 17 pixels in from the working area's right side. The top sits at
			// Bottom - 1 with zero height, so the slide starts from a single line.
			SetBounds(_workspace.Right - ACTUAL_WIDTH - 17, _workspace.Bottom - 1, ACTUAL_WIDTH, 0);

			Notifier.SafeNativeMethods.ShowWindow(Handle, SafeNativeMethods.SW_SHOWNOACTIVATE);
			// Repeats the same bounds while raising the window to topmost, again without
			// activation.
			Notifier.SafeNativeMethods.SetWindowPos(Handle, SafeNativeMethods.HWND_TOPMOST, _workspace.Right - ACTUAL_WIDTH - 17, _workspace.Bottom - 1 , ACTUAL_WIDTH, 0, (uint)SafeNativeMethods.SWP_NOACTIVATE);

			// Discards any earlier slide's timer so two timers never grow the same window at once.
			DestroyTimer();
			tmrVisible = new Timer();
			tmrVisible.Interval = tick;
			tmrVisible.Tick += new EventHandler(OnTimer);
			tmrVisible.Enabled = true;
			this.ShowInTaskbar = false;
		}

		public void Show(string title, string message)
		{
			Show(title, message, VISIBLE_INTERVAL);
		}

		/// <summary>
		/// This hides rather than overrides Control.Hide, so only calls made through a Notifier
		/// reference also stop the timer.
		/// </summary>
		public void Hide()
		{
			DestroyTimer();
			base.Hide();
		}

		/// <summary>
		/// Does nothing when no timer exists, so Show, Hide and Dispose can all call it
		/// unconditionally.
		/// </summary>
		private void DestroyTimer()
		{
			if(tmrVisible != null)
			{
				tmrVisible.Enabled = false;
				tmrVisible.Dispose();
				tmrVisible = null;
			}
		}

		[DebuggerStepThrough]
		private void OnClean()
		{
			// Raised only when something has subscribed; the sender is always this form and the
			// args are empty.
			if(CleanClick != null)
				CleanClick(this, EventArgs.Empty);
		}

		[DebuggerStepThrough]
		private void OnLaunch()
		{
			if(LaunchClick != null)
				LaunchClick(this, EventArgs.Empty);
		}

		[DebuggerStepThrough]
		private void OnIgnore()
		{
			if(IgnoreClick != null)
				IgnoreClick(this, EventArgs.Empty);
		}

		[DebuggerStepThrough]
		private void OnContinue()
		{
			if(ContinueClick != null)
				ContinueClick(this, EventArgs.Empty);
		}

		#endregion

		#region Form events

		/// <summary>
		/// Sets ShowInTaskbar to false again when the form loads, as Init and Show also do.
		/// </summary>
		private void FormLoad(object sender, EventArgs args)
		{
			this.ShowInTaskbar = false;
		}

		/// <summary>
		/// Escape acts like the Continue link and returns true, so the key goes no further. All
		/// other keys take the normal dialog-key path.
		/// </summary>
		[DebuggerStepThrough]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if(keyData == Keys.Escape)
			{
				OnContinue();
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// While growing, the top rises by the same step the height grows, so the bottom edge stays
		/// at Bottom - 1. With a 9 px step, the height goes 0, 9, … 306, 315. The next tick stops
		/// the timer and sets height 312 with top at Bottom - 313, leaving the bottom edge at
		/// Bottom - 1.
		/// </summary>
		[DebuggerStepThrough]
		private void OnTimer(object sender, EventArgs e)
		{
			if(this.Height < ACTUAL_HEIGHT)
			{
				this.SetBounds(Left, Top - _incrementShow, Width, Height + _incrementShow);
			}
			else
			{
				DestroyTimer();
				this.SetBounds(Left, _workspace.Bottom - 313, Width, ACTUAL_HEIGHT);
			}
		}

		/// <summary>
		/// Each link's Click handler forwards to its On method, which raises the matching public
		/// event.
		/// </summary>
		[DebuggerStepThrough]
		private void CleanClicked(object sender, EventArgs e)
		{
			OnClean();
		}

		[DebuggerStepThrough]
		private void LaunchClicked(object sender, EventArgs e)
		{
			OnLaunch();
		}

		[DebuggerStepThrough]
		private void IgnoreClicked(object sender, EventArgs e)
		{
			OnIgnore();
		}

		[DebuggerStepThrough]
		private void ContinueClicked(object sender, EventArgs e)
		{
			OnContinue();
		}

		#endregion
	}
}
