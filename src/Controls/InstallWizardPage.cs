/*
 * Shows the installation's progress in a bar that its caller moves.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// Shows the installation's progress.
	/// </summary>
	public class InstallWizardPage : BaseWizardPageControl
	{
		private System.Windows.Forms.ProgressBar progressBar;

		public InstallWizardPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The bar keeps its default range here, so a percent outside 0 to 100 makes the Value
		/// setter throw; Refresh repaints it at once.
		/// </summary>
		public void UpdateProgressBar(int percent)
		{
			this.progressBar.Value = percent;
			this.progressBar.Refresh();
		}

		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "Installing";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "Please wait while the web site and its database are set up.";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(16, 16);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(440, 24);
			this.panel1.Controls.Add(this.progressBar);
			// 
			// InstallWizardPage
			// 
			this.Name = "InstallWizardPage";
		}
	}
}
