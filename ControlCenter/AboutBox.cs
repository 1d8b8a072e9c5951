using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.XpControls;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Shows the logo and the version of the Control Center.
	/// </summary>
	internal sealed class AboutBox : Form
	{
		private Label imgLogo;
		private Label lblVersion;
		private XpButton cmdOK;

		public AboutBox()
		{
			this.InitializeComponent();
			this.imgLogo.Image = ResourceHelper.Resources.GetObject("Logo") as Image;
			this.lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
		}

		private void InitializeComponent()
		{
			this.imgLogo = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.cmdOK = new LorroMex.PelveLix.Client.XpControls.XpButton();
			this.SuspendLayout();
			// 
			// imgLogo
			// 
			this.imgLogo.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.imgLogo.Location = new System.Drawing.Point(12, 12);
			this.imgLogo.Name = "imgLogo";
			this.imgLogo.Size = new System.Drawing.Size(270, 45);
			this.imgLogo.TabIndex = 0;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(12, 66);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(270, 17);
			this.lblVersion.TabIndex = 1;
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.Location = new System.Drawing.Point(207, 92);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Text = "OK";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.cmdOK;
			this.CancelButton = this.cmdOK;
			this.ClientSize = new System.Drawing.Size(294, 126);
			this.Controls.Add(this.imgLogo);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.cmdOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
