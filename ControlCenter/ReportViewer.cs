using System;
using System.IO;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Shows one scan report of the scan history.
	/// </summary>
	internal sealed class ReportViewer : Form
	{
		private TextBox txtReport;

		/// <summary>
		/// Reads the report of that name from the scan engine's reports.
		/// </summary>
		/// <param name="fileName">The report's file name, as the scan history lists it.</param>
		public ReportViewer(string fileName)
		{
			this.InitializeComponent();
			this.Text += " - " + fileName;

			try
			{
				using (IScanEngine engine = ObjectFactory.CreateScanEngine())
				{
					foreach (FileInfo info in engine.GetReportFiles())
					{
						if (StringHelper.IsEqual(info.Name, fileName))
						{
							this.txtReport.Text = File.ReadAllText(info.FullName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
		}

		private void InitializeComponent()
		{
			this.txtReport = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtReport
			// 
			this.txtReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtReport.Multiline = true;
			this.txtReport.Name = "txtReport";
			this.txtReport.ReadOnly = true;
			this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtReport.TabIndex = 0;
			this.txtReport.WordWrap = false;
			// 
			// ReportViewer
			// 
			this.ClientSize = new System.Drawing.Size(560, 400);
			this.Controls.Add(this.txtReport);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.Name = "ReportViewer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scan Report";
			this.ResumeLayout(false);
		}
	}
}
