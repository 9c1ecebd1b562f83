/*
 * Lets the user pick a new IIS site, the root of an existing site, or a virtual directory in one,
 * through public controls that the form reads. The virtual directory choice starts out selected.
 */
using System;

using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// Where the web application goes: a new web site, the root of a site, or a virtual directory in a site.
	/// </summary>
	public class WebSiteWizardPage : BaseWizardPageControl
	{
		public System.Windows.Forms.RadioButton radioCreateWebsite;
		public System.Windows.Forms.TextBox webSiteName;
		public System.Windows.Forms.RadioButton radioRoot;
		public System.Windows.Forms.RadioButton radioVdir;
		public System.Windows.Forms.TextBox webApplicationName;
		private System.Windows.Forms.Label labelWebsite;
		public System.Windows.Forms.ComboBox comboWebsites;

		public WebSiteWizardPage()
		{
			InitializeComponent();
			// The list of sites is loaded when the page is built, after the combo box exists, and
			// its drop-down style allows only sites in that list.
			this.comboWebsites.DataSource = Website.GetWebsites();
		}

		private void InitializeComponent()
		{
			this.radioCreateWebsite = new System.Windows.Forms.RadioButton();
			this.webSiteName = new System.Windows.Forms.TextBox();
			this.radioRoot = new System.Windows.Forms.RadioButton();
			this.radioVdir = new System.Windows.Forms.RadioButton();
			this.webApplicationName = new System.Windows.Forms.TextBox();
			this.labelWebsite = new System.Windows.Forms.Label();
			this.comboWebsites = new System.Windows.Forms.ComboBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "Web Site";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "Choose where in IIS the web application is installed.";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radioCreateWebsite);
			this.panel1.Controls.Add(this.webSiteName);
			this.panel1.Controls.Add(this.radioRoot);
			this.panel1.Controls.Add(this.radioVdir);
			this.panel1.Controls.Add(this.webApplicationName);
			this.panel1.Controls.Add(this.labelWebsite);
			this.panel1.Controls.Add(this.comboWebsites);
			// 
			// radioCreateWebsite
			// 
			this.radioCreateWebsite.Location = new System.Drawing.Point(16, 8);
			this.radioCreateWebsite.Name = "radioCreateWebsite";
			this.radioCreateWebsite.Size = new System.Drawing.Size(200, 24);
			this.radioCreateWebsite.TabIndex = 0;
			this.radioCreateWebsite.Text = "Create a new web site named";
			// 
			// webSiteName
			// 
			this.webSiteName.Location = new System.Drawing.Point(224, 10);
			this.webSiteName.Name = "webSiteName";
			this.webSiteName.Size = new System.Drawing.Size(200, 20);
			this.webSiteName.TabIndex = 1;
			this.webSiteName.Text = "Web Application";
			// 
			// radioRoot
			// 
			this.radioRoot.Location = new System.Drawing.Point(16, 40);
			this.radioRoot.Name = "radioRoot";
			this.radioRoot.Size = new System.Drawing.Size(200, 24);
			this.radioRoot.TabIndex = 2;
			this.radioRoot.Text = "Use the root of the web site";
			// 
			// radioVdir
			// 
			this.radioVdir.Checked = true;
			this.radioVdir.Location = new System.Drawing.Point(16, 72);
			this.radioVdir.Name = "radioVdir";
			this.radioVdir.Size = new System.Drawing.Size(200, 24);
			this.radioVdir.TabIndex = 3;
			this.radioVdir.Text = "Create a virtual directory named";
			// 
			// webApplicationName
			// 
			this.webApplicationName.Location = new System.Drawing.Point(224, 74);
			this.webApplicationName.Name = "webApplicationName";
			this.webApplicationName.Size = new System.Drawing.Size(200, 20);
			this.webApplicationName.TabIndex = 4;
			this.webApplicationName.Text = "webapp";
			// 
			// labelWebsite
			// 
			this.labelWebsite.Location = new System.Drawing.Point(16, 112);
			this.labelWebsite.Name = "labelWebsite";
			this.labelWebsite.Size = new System.Drawing.Size(200, 24);
			this.labelWebsite.TabIndex = 5;
			this.labelWebsite.Text = "In the web site";
			// 
			// comboWebsites
			// 
			this.comboWebsites.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboWebsites.Location = new System.Drawing.Point(224, 112);
			this.comboWebsites.Name = "comboWebsites";
			this.comboWebsites.Size = new System.Drawing.Size(200, 21);
			this.comboWebsites.TabIndex = 6;
			// 
			// WebSiteWizardPage
			// 
			this.Name = "WebSiteWizardPage";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
