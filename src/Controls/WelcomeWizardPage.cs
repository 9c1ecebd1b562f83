using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// The first page: what the wizard does.
	/// </summary>
	public class WelcomeWizardPage : BaseWizardPageControl
	{
		public WelcomeWizardPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "Welcome";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "This wizard sets up the web site, its database and its administrator. Click Next to begin.";
			// 
			// WelcomeWizardPage
			// 
			this.Name = "WelcomeWizardPage";
		}
	}
}
