using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// What the web application needs on this machine.
	/// </summary>
	public class RequirementsWizardPage : BaseWizardPageControl
	{
		public RequirementsWizardPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "Requirements";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "The web application needs IIS, ASP.NET 2.0 and a SQL Server it can reach.";
			// 
			// RequirementsWizardPage
			// 
			this.Name = "RequirementsWizardPage";
		}
	}
}
