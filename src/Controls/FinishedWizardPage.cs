/*
 * Shows the result on the last page. The caller sets the log file name, the status and the URL
 * before it calls ShowSuccess, which reads them at that moment. On failure the launch box is
 * unchecked and disabled, while the readme box stays as it was. Both boxes are public so the form
 * can read them.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// The last page: how the installation went, and what to open when the wizard closes.
	/// </summary>
	public class FinishedWizardPage : BaseWizardPageControl
	{
		private string logFileName;
		private string status;
		private string url;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblDetail;
		public System.Windows.Forms.CheckBox cbxLaunch;
		public System.Windows.Forms.CheckBox cbxReadMe;

		public FinishedWizardPage()
		{
			InitializeComponent();
		}

		public string LogFileName
		{
			get { return logFileName; }
			set { logFileName = value; }
		}

		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		public void SetURL(string url)
		{
			this.url = url;
		}

		public void ShowSuccess(bool success)
		{
			if (success)
			{
				this.lblStatus.Text = "The web application is set up and ready to go at:";
				this.lblDetail.Text = url;
			}
			else
			{
				this.lblStatus.Text = status;
				this.lblDetail.Text = "What went wrong is written in " + logFileName;
				this.cbxLaunch.Checked = false;
				this.cbxLaunch.Enabled = false;
			}
		}

		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblDetail = new System.Windows.Forms.Label();
			this.cbxLaunch = new System.Windows.Forms.CheckBox();
			this.cbxReadMe = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "Finished";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblStatus);
			this.panel1.Controls.Add(this.lblDetail);
			this.panel1.Controls.Add(this.cbxLaunch);
			this.panel1.Controls.Add(this.cbxReadMe);
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 8);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(440, 36);
			this.lblStatus.TabIndex = 0;
			// 
			// lblDetail
			// 
			this.lblDetail.Location = new System.Drawing.Point(16, 48);
			this.lblDetail.Name = "lblDetail";
			this.lblDetail.Size = new System.Drawing.Size(440, 48);
			this.lblDetail.TabIndex = 1;
			// 
			// cbxLaunch
			// 
			this.cbxLaunch.Checked = true;
			this.cbxLaunch.Location = new System.Drawing.Point(16, 104);
			this.cbxLaunch.Name = "cbxLaunch";
			this.cbxLaunch.Size = new System.Drawing.Size(300, 24);
			this.cbxLaunch.TabIndex = 2;
			this.cbxLaunch.Text = "Open the web site";
			// 
			// cbxReadMe
			// 
			this.cbxReadMe.Checked = true;
			this.cbxReadMe.Location = new System.Drawing.Point(16, 128);
			this.cbxReadMe.Name = "cbxReadMe";
			this.cbxReadMe.Size = new System.Drawing.Size(300, 24);
			this.cbxReadMe.TabIndex = 3;
			this.cbxReadMe.Text = "Open the readme file";
			// 
			// FinishedWizardPage
			// 
			this.Name = "FinishedWizardPage";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
