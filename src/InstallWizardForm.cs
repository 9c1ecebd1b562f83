/*
 * Runs a Windows Forms setup wizard that moves through a fixed sequence of pages, keyed by the
 * Step value in currentStep. DisplayCurrentStep hides every page, shows the current one through
 * SetActive and sets the Previous and Next buttons. On the Install step it builds an
 * InstallerController, copies every page's input and every file path under rootDirectory into the
 * controller's StateBag through FillBag, and runs eight actions in a set order. It then moves
 * straight on to Finished, which reads the controller and installationStatus, so Install must run
 * before that step is shown.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Resources;

using CommunityServerInstall.WebApplicationInstaller.Actions;
using CommunityServerInstall.WebApplicationInstaller.Controls;
using CommunityServerInstall.WebApplicationInstaller.Helpers;
using CommunityServerInstall.WebApplicationInstaller.Resources;

namespace CommunityServerInstall.WebApplicationInstaller {
	public class InstallWizardForm : System.Windows.Forms.Form
	{
		public const string LOG_FILE_NAME = "InstallLog.txt";
		public const string README_FILE_NAME = "readme.txt";
		public const string INSTALL_ACTIONLOG_FILE_NAME = "ActionLog.xml";
		public const string VIRTUAL_DIR_DIRECTORY_NAME = "Web";
		public const string OWNER_DB = "dbo";
		/// <summary>
		/// Placeholder {0} is the server and {1} the initial catalog, with Windows integrated
		/// security.
		/// </summary>
		public const string TRUSTED_CONNSTRING = "Data Source={0};Initial Catalog={1};Integrated Security=SSPI";
		/// <summary>
		/// Adds {2} for the user name and {3} for the password, each wrapped in double quotes;
		/// FillBag doubles any quote inside those values so the quoted value still parses.
		/// </summary>
		public const string SQLAUTH_CONNSTRING = "Data Source={0};Initial Catalog={1};User ID=\"{2}\";Password=\"{3}\"";
		public const string WIN2K3_ASPNET_USER = @"NT AUTHORITY\NETWORK SERVICE";
		/// <summary>
		/// An instance field rather than a const because the value depends on the machine name at
		/// run time, which a const cannot hold.
		/// </summary>
		public string WIN_ASPNET_USER = System.Environment.MachineName + @"\ASPNET";
		/// <summary>
		/// Relative to rootDirectory; the trailing backslash lets the script constants below be
		/// built by plain concatenation, e.g. SQLScripts\Temp.sql.
		/// </summary>
		public const string SQL_SCRIPT_PATH = @"SQLScripts\";
		public const string SQL_SCRIPT_TEMP_PATH = SQL_SCRIPT_PATH + "Temp.sql";
		public const string SQL_SCRIPT_COMMON_PATH = SQL_SCRIPT_PATH + "InstallCommon.sql";
		public const string SQL_SCRIPT_MEMBERSHIP_PATH = SQL_SCRIPT_PATH + "InstallMembership.sql";
		public const string SQL_SCRIPT_UPDATEMEMBERSHIP_PATH = SQL_SCRIPT_PATH + "InstallMembership2.sql";
		public const string SQL_SCRIPT_PROFILE_PATH = SQL_SCRIPT_PATH + "InstallProfile.sql";
		public const string SQL_SCRIPT_ROLES_PATH = SQL_SCRIPT_PATH + "InstallRoles.sql";
		public const string SQL_SCRIPT_SCHEMA_PATH = SQL_SCRIPT_PATH + "cs_schema.sql";
		public const string SQL_SCRIPT_PROCEDURES_PATH = SQL_SCRIPT_PATH + "cs_procedures.sql";
		public const string SQL_SCRIPT_DEFAULT_PATH = SQL_SCRIPT_PATH + "cs_default.sql";
		/// <summary>
		/// Relative path under the Web folder; FillBag combines it with rootDirectory to get the
		/// absolute path.
		/// </summary>
		public const string APPCONFIG_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\web.config";
		public const string CSCONFIG_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\communityserver.config";
		public const string CONNSTRCONFIG_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\connectionstrings.config";
		public const string BLOGS_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\Blogs";
		public const string FILES_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\filestorage";
		public const string SITEFILES_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\SiteFiles";
		public const string FORUMS_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\Forums";
		public const string PHOTOS_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\Photos";
		public const string RANKIMAGES_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\Utility\RankIcons";
		public const string ROLEIMAGES_PATH = VIRTUAL_DIR_DIRECTORY_NAME + @"\Utility\RoleIcons";
		public const string ERROR_STATUS = @"I'm sorry, but Community Server could not be setup successfully";

		/// <summary>
		/// Values run from 1 with no gaps, and NextStep and PrevStep move by adding or subtracting
		/// 1, so the declaration order is the navigation order.
		/// </summary>
		public enum Step
		{
			Welcome = 1,
			WebSite,
			SqlConnection,
			SqlLogin,
			CompanyData, 			
			Install,
			Finished,
		}

		private string rootDirectory;
		private Step currentStep;
		/// <summary>
		/// Stays null when installation succeeds; Install sets it to ERROR_STATUS on failure, and
		/// the Finished step shows success only while it is null.
		/// </summary>
		private string installationStatus;
		private System.Windows.Forms.Button Previous;
        private System.Windows.Forms.Button Next;
        private System.Windows.Forms.Panel panelFooter;
        private System.Windows.Forms.Panel panelHeader;
		private System.Windows.Forms.Panel panel1;
		private CommunityServerInstall.WebApplicationInstaller.Controls.CustomDataWizardPage CustomDataWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.FinishedWizardPage FinishedWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.InstallWizardPage InstallWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.RequirementsWizardPage RequirementsWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.SqlConnectionWizardPage SqlConnectionWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.SqlLoginWizardPage SqlLoginWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.WebSiteWizardPage WebSiteWizardPage;
		private CommunityServerInstall.WebApplicationInstaller.Controls.WelcomeWizardPage WelcomeWizardPage;
		private System.Windows.Forms.Label lblWizardTitle;
		private System.Windows.Forms.PictureBox pictureBox1;

		private int aspnetversion = 20;

		/// <summary>
		/// Created only in Install; the Finished step and Next_Click on Finished read its StateBag,
		/// so it is null before the Install step runs.
		/// </summary>
		private InstallerController controller;

		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// rootDir is the base for every log, script, config and content path the wizard hands to
		/// the installer.
		/// </summary>
		public InstallWizardForm(String rootDir, int version)
		{
			InitializeComponent();
			rootDirectory = rootDir;
			aspnetversion = version;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InstallWizardForm));
			this.panelFooter = new System.Windows.Forms.Panel();
			this.Previous = new System.Windows.Forms.Button();
			this.Next = new System.Windows.Forms.Button();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.lblWizardTitle = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.CustomDataWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.CustomDataWizardPage();
			this.FinishedWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.FinishedWizardPage();
			this.InstallWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.InstallWizardPage();
			this.RequirementsWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.RequirementsWizardPage();
			this.SqlConnectionWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.SqlConnectionWizardPage();
			this.SqlLoginWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.SqlLoginWizardPage();
			this.WebSiteWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.WebSiteWizardPage();
			this.WelcomeWizardPage = new CommunityServerInstall.WebApplicationInstaller.Controls.WelcomeWizardPage();
			this.panelFooter.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelFooter
			// 
			this.panelFooter.BackColor = System.Drawing.Color.White;
			this.panelFooter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFooter.Controls.Add(this.Previous);
			this.panelFooter.Controls.Add(this.Next);
			this.panelFooter.DockPadding.All = 8;
			this.panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelFooter.Location = new System.Drawing.Point(0, 340);
			this.panelFooter.Name = "panelFooter";
			this.panelFooter.Size = new System.Drawing.Size(496, 40);
			this.panelFooter.TabIndex = 39;
			// 
			// Previous
			// 
			this.Previous.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.Previous.BackColor = System.Drawing.SystemColors.Control;
			this.Previous.Enabled = false;
			this.Previous.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Previous.Location = new System.Drawing.Point(318, 8);
			this.Previous.Name = "Previous";
			this.Previous.Size = new System.Drawing.Size(80, 22);
			this.Previous.TabIndex = 8;
			this.Previous.Text = "< Previous";
			this.Previous.Click += new System.EventHandler(this.Previous_Click);
			// 
			// Next
			// 
			this.Next.BackColor = System.Drawing.SystemColors.Control;
			this.Next.Dock = System.Windows.Forms.DockStyle.Right;
			this.Next.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Next.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Next.Location = new System.Drawing.Point(406, 8);
			this.Next.Name = "Next";
			this.Next.Size = new System.Drawing.Size(80, 22);
			this.Next.TabIndex = 7;
			this.Next.Text = "Next >";
			this.Next.Click += new System.EventHandler(this.Next_Click);
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = System.Drawing.Color.White;
			this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHeader.Controls.Add(this.pictureBox1);
			this.panelHeader.Controls.Add(this.lblWizardTitle);
			this.panelHeader.DockPadding.All = 4;
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(496, 70);
			this.panelHeader.TabIndex = 40;
			// 
			// lblWizardTitle
			// 
			this.lblWizardTitle.BackColor = System.Drawing.Color.White;
			this.lblWizardTitle.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblWizardTitle.Font = new System.Drawing.Font("Verdana", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.lblWizardTitle.ForeColor = System.Drawing.Color.Black;
			this.lblWizardTitle.Location = new System.Drawing.Point(4, 4);
			this.lblWizardTitle.Name = "lblWizardTitle";
			this.lblWizardTitle.Size = new System.Drawing.Size(436, 60);
			this.lblWizardTitle.TabIndex = 36;
			this.lblWizardTitle.Text = " Community Server Setup Wizard";
			this.lblWizardTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(434, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(56, 60);
			this.pictureBox1.TabIndex = 37;
			this.pictureBox1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.CustomDataWizardPage);
			this.panel1.Controls.Add(this.FinishedWizardPage);
			this.panel1.Controls.Add(this.InstallWizardPage);
			this.panel1.Controls.Add(this.RequirementsWizardPage);
			this.panel1.Controls.Add(this.SqlConnectionWizardPage);
			this.panel1.Controls.Add(this.SqlLoginWizardPage);
			this.panel1.Controls.Add(this.WebSiteWizardPage);
			this.panel1.Controls.Add(this.WelcomeWizardPage);
			this.panel1.DockPadding.All = 4;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 70);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(496, 270);
			this.panel1.TabIndex = 41;
			// 
			// CustomDataWizardPage
			// 
			this.CustomDataWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.CustomDataWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CustomDataWizardPage.IsValid = false;
			this.CustomDataWizardPage.Location = new System.Drawing.Point(4, 4);
			this.CustomDataWizardPage.Name = "CustomDataWizardPage";
			this.CustomDataWizardPage.Size = new System.Drawing.Size(486, 260);
			this.CustomDataWizardPage.TabIndex = 0;
			// 
			// FinishedWizardPage
			// 
			this.FinishedWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.FinishedWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FinishedWizardPage.IsValid = true;
			this.FinishedWizardPage.Location = new System.Drawing.Point(4, 4);
			this.FinishedWizardPage.LogFileName = null;
			this.FinishedWizardPage.Name = "FinishedWizardPage";
			this.FinishedWizardPage.Size = new System.Drawing.Size(486, 260);
			this.FinishedWizardPage.Status = "Your Community Server is set up and ready to go!";
			this.FinishedWizardPage.TabIndex = 1;
			// 
			// InstallWizardPage
			// 
			this.InstallWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.InstallWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InstallWizardPage.IsValid = false;
			this.InstallWizardPage.Location = new System.Drawing.Point(4, 4);
			this.InstallWizardPage.Name = "InstallWizardPage";
			this.InstallWizardPage.Size = new System.Drawing.Size(486, 260);
			this.InstallWizardPage.TabIndex = 2;
			// 
			// RequirementsWizardPage
			// 
			this.RequirementsWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.RequirementsWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RequirementsWizardPage.IsValid = true;
			this.RequirementsWizardPage.Location = new System.Drawing.Point(4, 4);
			this.RequirementsWizardPage.Name = "RequirementsWizardPage";
			this.RequirementsWizardPage.Size = new System.Drawing.Size(486, 260);
			this.RequirementsWizardPage.TabIndex = 3;
			// 
			// SqlConnectionWizardPage
			// 
			this.SqlConnectionWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.SqlConnectionWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SqlConnectionWizardPage.IsValid = true;
			this.SqlConnectionWizardPage.Location = new System.Drawing.Point(4, 4);
			this.SqlConnectionWizardPage.Name = "SqlConnectionWizardPage";
			this.SqlConnectionWizardPage.Size = new System.Drawing.Size(486, 260);
			this.SqlConnectionWizardPage.TabIndex = 4;
			// 
			// SqlLoginWizardPage
			// 
			this.SqlLoginWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.SqlLoginWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SqlLoginWizardPage.IsValid = true;
			this.SqlLoginWizardPage.Location = new System.Drawing.Point(4, 4);
			this.SqlLoginWizardPage.Name = "SqlLoginWizardPage";
			this.SqlLoginWizardPage.Size = new System.Drawing.Size(486, 260);
			this.SqlLoginWizardPage.TabIndex = 5;
			// 
			// WebSiteWizardPage
			// 
			this.WebSiteWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.WebSiteWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WebSiteWizardPage.IsValid = true;
			this.WebSiteWizardPage.Location = new System.Drawing.Point(4, 4);
			this.WebSiteWizardPage.Name = "WebSiteWizardPage";
			this.WebSiteWizardPage.Size = new System.Drawing.Size(486, 260);
			this.WebSiteWizardPage.TabIndex = 6;
			// 
			// WelcomeWizardPage
			// 
			this.WelcomeWizardPage.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.WelcomeWizardPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WelcomeWizardPage.IsValid = true;
			this.WelcomeWizardPage.Location = new System.Drawing.Point(4, 4);
			this.WelcomeWizardPage.Name = "WelcomeWizardPage";
			this.WelcomeWizardPage.Size = new System.Drawing.Size(486, 260);
			this.WelcomeWizardPage.TabIndex = 7;
			// 
			// InstallWizardForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
			this.ClientSize = new System.Drawing.Size(496, 380);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelHeader);
			this.Controls.Add(this.panelFooter);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "InstallWizardForm";
			this.Text = "Community Server Configuration";
			this.Load += new System.EventHandler(this.InstallWizard_Load);
			this.panelFooter.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Starts the wizard on the first step once the form loads.
		/// </summary>
		private void InstallWizard_Load(object sender, System.EventArgs e)
		{
			currentStep = Step.Welcome;
			DisplayCurrentStep();
		}

		/// <summary>
		/// Hides all pages first so exactly one page is visible after the switch below picks the
		/// current one.
		/// </summary>
		private void DisplayCurrentStep()
		{
			WelcomeWizardPage.Visible = false;
			RequirementsWizardPage.Visible = false;
			WebSiteWizardPage.Visible = false;
			SqlConnectionWizardPage.Visible = false;
			SqlLoginWizardPage.Visible = false;
			FinishedWizardPage.Visible = false;
			CustomDataWizardPage.Visible = false;
			InstallWizardPage.Visible = false;


			// Previous is hidden on the first page so PrevStep can never move below Welcome, and
			// hidden on Install and Finished so the user cannot step back over a completed
			// install.
			if ( currentStep == Step.Welcome )
			{
				Previous.Enabled = false;
				Previous.Visible = false;
			}
			else if (currentStep == Step.Finished || currentStep == Step.Install)
			{
				Previous.Visible = false;
			}
			else
			{
				Previous.Enabled = true;
				Previous.Visible = true;
			}

			switch ( currentStep )
			{
				case Step.Welcome:
					Previous.Enabled = false; 
					Previous.Visible = false;
					SetActive(WelcomeWizardPage);
					break;
				case Step.WebSite:
					SetActive(WebSiteWizardPage);
					break;
				case Step.SqlConnection:
					SetActive(SqlConnectionWizardPage);
					break;
				case Step.SqlLogin:
					SetActive(SqlLoginWizardPage);
					break;
				case Step.CompanyData:
					SetActive(CustomDataWizardPage);
					break;
				case Step.Install:
					Previous.Visible = false;
					SetActive(InstallWizardPage);
					// Install runs synchronously on the UI thread; when it returns, NextStep moves
					// directly to Finished without the user pressing Next.
					Install();
					NextStep();
					break;
				case Step.Finished:
					Previous.Visible = false;
					Next.Visible = true;
					Next.Text = "Finish";
					// Points the Finished page at the same log file that Install passed to the
					// controller.
					FinishedWizardPage.LogFileName = Path.Combine(rootDirectory, LOG_FILE_NAME);
					FinishedWizardPage.Status = installationStatus;
					SetActive(FinishedWizardPage);
					// Reads the URL from the controller built in Install; FillBag stores this key
					// only when an existing site is chosen.
					FinishedWizardPage.SetURL((string)controller.StateBag[Properties.WebApplicationURL]);
					FinishedWizardPage.ShowSuccess(installationStatus == null);					 
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Shows the page and sets Next from its IsValid flag. The handler is removed before it is
		/// added so that revisiting a page with Previous does not attach it a second time; removing
		/// a handler that is not attached does nothing.
		/// </summary>
		private void SetActive(BaseWizardPageControl controlToActivate)
		{
			controlToActivate.Visible = true;
			controlToActivate.IsValidChanged -= new EventHandler(controlToActivate_IsValidChanged);
			controlToActivate.IsValidChanged += new EventHandler(controlToActivate_IsValidChanged);
			if(controlToActivate.IsValid)
			{
				Next.Enabled = true;
			}
			else
			{
				Next.Enabled = false;
			}
		}

		/// <summary>
		/// Handlers stay attached to hidden pages, so only the visible page may change the Next
		/// button.
		/// </summary>
		private void controlToActivate_IsValidChanged(object sender, System.EventArgs e)
		{
			BaseWizardPageControl control = (BaseWizardPageControl) sender;
			if (control.Visible)
				Next.Enabled = control.IsValid;
		}

		private void controller_ActionFinished(object sender, ActionFinishedEventArgs e)
		{
			// The double cast keeps the division from being integer division, which would give 0
			// until the end; e.g. ActionIndex 2 with TotalActions 8 gives 3 / 8 * 100 = 37.5,
			// shown as 37.
			InstallWizardPage.UpdateProgressBar((int)((double)(e.ActionIndex+1)/e.TotalActions*100));
		}

		private void controller_InstallationFinished(object sender, System.EventArgs e)
		{
			// Marks the Install page as valid once the controller reports that installation has
			// finished.
			InstallWizardPage.IsValid = true;
		}

		/// <summary>
		/// Copies user input from every page, plus fixed values and absolute paths, into the given
		/// state bag. Next_Click also calls it on a throwaway controller to test the connection, so
		/// it reads pages the user may not have reached yet.
		/// </summary>
		private void FillBag(IDictionary bag)
		{
			bag[Properties.WebApplicationCreateSite] = 
				WebSiteWizardPage.radioCreateWebsite.Checked;			
		
			// Creating a new website also counts as installing at the site root.
			bag[Properties.WebApplicationUseRoot] =
				WebSiteWizardPage.radioRoot.Checked || WebSiteWizardPage.radioCreateWebsite.Checked;
				
			bag[Properties.WebApplicationName] =
				WebSiteWizardPage.webApplicationName.Text;

			if (WebSiteWizardPage.radioCreateWebsite.Checked)
			{
				bag[Properties.WebApplicationSiteName] =
					WebSiteWizardPage.webSiteName.Text;
			}
			else
			{
				bag[Properties.WebApplicationSiteName] =
					WebSiteWizardPage.comboWebsites.Text;

				// When an existing site is used, the selected combo item supplies the URL and site
				// ID.
				Helpers.Website Website =
					(Helpers.Website)WebSiteWizardPage.comboWebsites.SelectedValue;

				// If they didn't select to create a VDir, 
				// then we pass "" so the CalculatePath function returns
				// the root of the web site.
				String VDir = String.Empty;
				if (WebSiteWizardPage.radioVdir.Checked)
				{
					VDir = WebSiteWizardPage.webApplicationName.Text;
				}

				bag[Properties.WebApplicationURL] =
					Website.CalculatePath(VDir);
				bag[Properties.WebApplicationID] =
					Website.id;
			}
			bag[Properties.SqlServerName] = 				
				SqlConnectionWizardPage.dbServerName.Text;
			bag[Properties.WindowsAuthConnection] = 
				SqlConnectionWizardPage.sqlAuthenticationWindows.Checked;
			bag[Properties.SqlAuthConnection] = 
				SqlConnectionWizardPage.sqlAuthenticationSQL.Checked;
			bag[Properties.SqlAuthConnectionUsername] = 
				SqlConnectionWizardPage.sqlUsername.Text;
			bag[Properties.SqlAuthConnectionPassword] = 
				SqlConnectionWizardPage.sqlPassword.Text;
				
			bag[Properties.WindowsAuthLogin] = 
				SqlLoginWizardPage.optForumLoginTrusted.Checked;
			bag[Properties.SqlAuthLogin] = 
				SqlLoginWizardPage.optForumLoginSql.Checked;
			bag[Properties.SqlAuthLoginUsername] = 
				SqlLoginWizardPage.txtSqlLoginUserName.Text;
			bag[Properties.SqlAuthLoginPassword] = 
				SqlLoginWizardPage.txtSqlLoginPassword.Text;
			bag[Properties.SqlAuthLoginCreate] = 
				SqlLoginWizardPage.cbxCreateNew.Checked;
				
			bag[Properties.SqlObjectsAreUserOwned] =
				SqlLoginWizardPage.btnUserOwned.Checked;

			bag[Properties.AppName] = "dev";
				
			bag[Properties.AdminUserName] = 
				CustomDataWizardPage.txtAdminName.Text;
			bag[Properties.AdminUserPwd] = 
				CustomDataWizardPage.txtAdminPwd.Text;
			bag[Properties.AdminUserEmail] = 
				CustomDataWizardPage.txtAdminEmail.Text;

			bag[Properties.CreateSampleData] = "1";

			// which SiteConfig to use?
			if (CustomDataWizardPage.radioTypeBlogsOnly.Checked) 
				bag[Properties.SiteConfiguration] = SiteConfig.ConfigType.BlogOnly;
			else if (CustomDataWizardPage.radioTypeForumsOnly.Checked) 
				bag[Properties.SiteConfiguration] = SiteConfig.ConfigType.ForumOnly;
			else if (CustomDataWizardPage.radioTypeSingleBlog.Checked) 
				bag[Properties.SiteConfiguration] = SiteConfig.ConfigType.SingleBlog;
			else 
				bag[Properties.SiteConfiguration] = SiteConfig.ConfigType.Default;
			
			string dbName = SqlConnectionWizardPage.dbName.Text;
			// Removes double quotes, square brackets and apostrophes from the database name, e.g.
			// [my'db] becomes mydb.
			dbName = dbName.Replace("\"", "").Replace("[", "").Replace("]", "").Replace("'", "");
			bag[Properties.SqlDatabaseName] = dbName;
			bag[Properties.WebApplicationPath] = Path.Combine(rootDirectory,
				VIRTUAL_DIR_DIRECTORY_NAME);
			bag[Properties.SqlTempScriptPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_TEMP_PATH);
			bag[Properties.SqlDbCommonPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_COMMON_PATH);
			bag[Properties.SqlDbMembershipPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_MEMBERSHIP_PATH);
			bag[Properties.SqlDbUpdateMembershipPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_UPDATEMEMBERSHIP_PATH);
			bag[Properties.SqlDbProfilePath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_PROFILE_PATH);
			bag[Properties.SqlDbRolesPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_ROLES_PATH);
			bag[Properties.SqlDbSchemaPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_SCHEMA_PATH);
			bag[Properties.SqlDbProceduresPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_PROCEDURES_PATH);
			bag[Properties.SqlDbDefaultPath] = Path.Combine(
				rootDirectory, SQL_SCRIPT_DEFAULT_PATH);
			bag[Properties.AppConfigPath] = Path.Combine(
				rootDirectory, APPCONFIG_PATH);
			bag[Properties.CSConfigPath] = Path.Combine(
				rootDirectory, CSCONFIG_PATH);
			bag[Properties.ConnstrConfigPath] = Path.Combine(
				rootDirectory, CONNSTRCONFIG_PATH);
			bag[Properties.BlogsPath] = Path.Combine( 
				rootDirectory, BLOGS_PATH);
			bag[Properties.FilesPath] = Path.Combine(
				rootDirectory, FILES_PATH);
			bag[Properties.SiteFilesPath] = Path.Combine(
				rootDirectory, SITEFILES_PATH);
			bag[Properties.ForumsPath] = Path.Combine(
				rootDirectory, FORUMS_PATH);
			bag[Properties.PhotosPath] = Path.Combine(
				rootDirectory, PHOTOS_PATH);
			bag[Properties.RankImagesPath] = Path.Combine(
				rootDirectory, RANKIMAGES_PATH);
			bag[Properties.RoleImagesPath] = Path.Combine(
				rootDirectory, ROLEIMAGES_PATH);
			bag[Properties.InstallLogPath] = Path.Combine(
				rootDirectory, LOG_FILE_NAME);
			bag[Properties.ActionLogPath] = Path.Combine(
				rootDirectory, INSTALL_ACTIONLOG_FILE_NAME);
			// Windows Server 2003 uses the NETWORK SERVICE account; any other version uses the
			// local ASPNET account on this machine.
			if (OsVersion.GetOsVersion() == OsVersion.Version.Win2003)
			{
				bag[Properties.AspNetUser] = WIN2K3_ASPNET_USER;
			}
			else
			{
				bag[Properties.AspNetUser] = WIN_ASPNET_USER;
			}
			
			// This connection uses the credentials from the connection page and targets master,
			// because the chosen database is expected not to exist yet; Next_Click turns down
			// names that already exist.
			if ((bool)bag[Properties.WindowsAuthConnection])
				bag[Properties.SqlConnectionString] =
					String.Format(TRUSTED_CONNSTRING,
						bag[Properties.SqlServerName], "master");
			else
				bag[Properties.SqlConnectionString] =
					String.Format(SQLAUTH_CONNSTRING,
						bag[Properties.SqlServerName],
						"master",
						((string)bag[Properties.SqlAuthConnectionUsername]).Replace("\"", "\"\""),
						((string)bag[Properties.SqlAuthConnectionPassword]).Replace("\"", "\"\""));
						
			// The web application's own connection goes to the new database with the login chosen
			// on the SQL login page, which may differ from the credentials used for setup.
			if ((bool)bag[Properties.WindowsAuthLogin])
				bag[Properties.WebAppSqlConnectionString] =
					String.Format(TRUSTED_CONNSTRING,
						bag[Properties.SqlServerName],
						bag[Properties.SqlDatabaseName]);
			else
				bag[Properties.WebAppSqlConnectionString] =
					String.Format(SQLAUTH_CONNSTRING,
						bag[Properties.SqlServerName], bag[Properties.SqlDatabaseName],
						((string)bag[Properties.SqlAuthLoginUsername]).Replace("\"", "\"\""), ((string)bag[Properties.SqlAuthLoginPassword]).Replace("\"", "\"\""));
						
			// The admin connection string targets the new database but reuses the connection page
			// credentials rather than the application login.
			if ((bool)bag[Properties.WindowsAuthConnection])
				bag[Properties.WebAppSqlConnectionStringAdmin] =
					String.Format(TRUSTED_CONNSTRING, bag[Properties.SqlServerName], bag[Properties.SqlDatabaseName]);
			else
				bag[Properties.WebAppSqlConnectionStringAdmin] =
					String.Format(SQLAUTH_CONNSTRING, bag[Properties.SqlServerName], bag[Properties.SqlDatabaseName],
					((string)bag[Properties.SqlAuthConnectionUsername]).Replace("\"", "\"\""), ((string)bag[Properties.SqlAuthConnectionPassword]).Replace("\"", "\"\""));
		}

		private void Install()
		{
			// The controller writes to the same InstallLog.txt and ActionLog.xml under
			// rootDirectory that the Finished page links to.
			controller = new InstallerController( Path.Combine(rootDirectory,LOG_FILE_NAME), Path.Combine(rootDirectory, INSTALL_ACTIONLOG_FILE_NAME));
			controller.ActionFinished +=new CommunityServerInstall.WebApplicationInstaller.InstallerController.ActionFinishedEventHandler(controller_ActionFinished);
			controller.InstallationFinished += new CommunityServerInstall.WebApplicationInstaller.InstallerController.InstallationFinishedEventHandler(controller_InstallationFinished);
			// The bag must be filled before actions are added and run, since it carries every
			// setting the actions receive.
			FillBag(controller.StateBag);
			Trace.WriteLine("Starting Installation");

			Trace.Indent();

			// Actions are added in this order: preconditions, then the database, its users and
			// structure, then the website, custom data, web.config and permissions.
			controller.AddAction(new PreConditions());
			controller.AddAction(new DatabaseInstall());
			controller.AddAction(new DatabaseUsersCreation());
			controller.AddAction(new DatabaseStructureCreation());
			controller.AddAction(new WebSiteInstall());			
			controller.AddAction(new CustomDataInsert());	
			controller.AddAction(new WebConfigUpdate());
			controller.AddAction(new GrantPermission());

			controller.Install();

			// A failure recorded by the controller is shown on the Finished page as ERROR_STATUS;
			// with no failure, installationStatus stays null.
			if(controller.ErrorOccuredDuringInstallation)
			{
				installationStatus = ERROR_STATUS;
			}

			Trace.Unindent();
			Trace.WriteLine("Installation Complete.");
			Trace.Flush();
			// Closes the Trace listeners once the install completes and the last message is
			// flushed.
			Trace.Close();
		}

		/// <summary>
		/// Validates the current page before moving on; each early return leaves the user on the
		/// same page. On Finished, the button performs the selected launch options and exits rather
		/// than moving to another step.
		/// </summary>
		private void Next_Click(object sender, System.EventArgs e)
		{
			switch (currentStep)
			{
				case Step.SqlConnection:
					// Connect to the server and see if the database already exists
					InstallerController testController = new InstallerController();
					FillBag(testController.StateBag);

					string sMessage;
				
					// Tests the master connection string; on failure the message from the
					// connection test is shown under the explanation.
					if (!SqlConfig.TestConnection((string)testController.StateBag[Properties.SqlConnectionString], out sMessage))
					{
						MessageBox.Show(this, "Failed to connect to the database - please check " +
							"the connection details and that your database server is running.\n" +
							"A technical description of the error is shown below:\n\n" + sMessage,
							"Database connection failed");

						return;
					}

					// Refuses an existing database name, so the installer always works on a new
					// database.
					if (SqlConfig.CheckDatabaseExists((string)testController.StateBag[Properties.SqlDatabaseName],(string)testController.StateBag[Properties.SqlConnectionString]))
					{
						MessageBox.Show(this, "The database " +
							testController.StateBag[Properties.SqlDatabaseName] +
							" already exists. Please choose a different database name.",
							"Database already exists");

						return;
					}
					break;
				case Step.WebSite:
					// Asks for confirmation only when installing into the root of an existing
					// site, since that places the application over the site's current content.
					if (!WebSiteWizardPage.radioCreateWebsite.Checked && WebSiteWizardPage.radioRoot.Checked)
					{
						if (DialogResult.Yes != MessageBox.Show(this, "Are you absolutely sure that you want to overwrite the EXISTING website?\n\nWe recommend that you choose No and install into a virtual folder or new website.",
							"Overwrite existing web site?", MessageBoxButtons.YesNo))
							return;
					}
					break;
				case Step.Finished:
					// Opens the installed site's URL, taken from the controller's bag, when the
					// launch box is checked.
					if (FinishedWizardPage.cbxLaunch.Checked)
					{
						string url = (string)controller.StateBag[Properties.WebApplicationURL];
						CommunityServerInstall.WebApplicationInstaller.Helpers.Process.LaunchProcess(url);					
					}

					if (FinishedWizardPage.cbxReadMe.Checked)
					{						
						string fileName = Path.Combine(rootDirectory, README_FILE_NAME);
						CommunityServerInstall.WebApplicationInstaller.Helpers.Process.LaunchProcess(fileName);
					}

					// Exits the application after the selected launch options have been started.
					Application.Exit();

					return;
			}

			// Reached for every step that did not return early, including steps with no checks.
			NextStep();
		}

		private void Previous_Click(object sender, System.EventArgs e)
		{
			PrevStep();
		}

		private void PrevStep()
		{
			// Moves back one Step value; because Previous is hidden on Welcome, the value never
			// drops below 1.
			currentStep = (Step)((int)currentStep - 1);
			DisplayCurrentStep();
		}

		private void NextStep()
		{
			// Moves forward one Step value and redraws; from Install this shows Finished straight
			// away, which relies on Install having set the controller.
			currentStep = (Step)((int)currentStep + 1);
			DisplayCurrentStep();
		}

	}
}
