/*
 * Drives InstallWizardForm through its controls by name, as a user would, clicking Next and
 * Previous and filling fields. It then checks which page shows, how the administrator page
 * validates and what a full install leaves in files, logs and the database.
 * WalkToAdministratorPage and EnterAdministrator are shared setup, and Next asserts the page that
 * follows each click.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CommunityServerInstall.WebApplicationInstaller.Controls;
using CommunityServerInstall.WebApplicationInstaller.Helpers;
using Xunit;

namespace CommunityServerInstall.WebApplicationInstaller.Tests
{
	/// <summary>
	/// The wizard as a user drives it: its pages, the administrator's rules and the whole install.
	/// </summary>
	public class WizardTests
	{
		private static void Next(Form form, string page)
		{
			((Button)StandIns.Find(form, "Next")).PerformClick();
			// The page name doubles as the assertion message, so a wrong page reports which one
			// was expected.
			Assert.True(StandIns.Find(form, page).Visible, page);
		}

		/// <summary>
		/// From Welcome to the administrator page: a new web site and a new SQL login that owns the objects.
		/// </summary>
		private static InstallWizardForm WalkToAdministratorPage(string root, string database)
		{
			// ShowWizard has already set server, SQL authentication, password and database on the
			// connection page, so walking past it needs only Next.
			InstallWizardForm form = StandIns.ShowWizard(root, database);
			Assert.True(StandIns.Find(form, "WelcomeWizardPage").Visible);
			Next(form, "WebSiteWizardPage");
			((RadioButton)StandIns.Find(form, "radioCreateWebsite")).Checked = true;
			StandIns.Find(form, "webSiteName").Text = "Test Site";
			Next(form, "SqlConnectionWizardPage");
			Next(form, "SqlLoginWizardPage");
			((RadioButton)StandIns.Find(form, "optForumLoginSql")).Checked = true;
			// The login takes its name from the database, so InstallDb gives InstallDbLogin, the
			// owner and user later checked in the written config files.
			StandIns.Find(form, "txtSqlLoginUserName").Text = database + "Login";
			StandIns.Find(form, "txtSqlLoginPassword").Text = "loginpw";
			((CheckBox)StandIns.Find(form, "cbxCreateNew")).Checked = true;
			((RadioButton)StandIns.Find(form, "btnUserOwned")).Checked = true;
			Next(form, "CustomDataWizardPage");
			return form;
		}

		private static void EnterAdministrator(Control form)
		{
			// The administrator name is not set here, so the page's own value stays; the install
			// test later looks up the user admin.
			StandIns.Find(form, "txtAdminPwd").Text = "adminpw";
			StandIns.Find(form, "txtAdminConfirm").Text = "adminpw";
			StandIns.Find(form, "txtAdminEmail").Text = "admin@example.com";
		}

		[Fact]
		public void NextAndPreviousWalkThePages()
		{
			InstallWizardForm form = WalkToAdministratorPage(StandIns.NewRoot(), "WalkDb");
			Button next = (Button)StandIns.Find(form, "Next");
			// Next stays disabled on the administrator page until the password, confirmation and
			// email are filled.
			Assert.False(next.Enabled);
			EnterAdministrator(form);
			Assert.True(next.Enabled);
			((Button)StandIns.Find(form, "Previous")).PerformClick();
			Assert.True(StandIns.Find(form, "SqlLoginWizardPage").Visible);
			Assert.False(StandIns.Find(form, "CustomDataWizardPage").Visible);
			form.Close();
		}

		[Fact]
		public void AdministratorPageRules()
		{
			// The page is built alone, outside any form, so IsValid is read straight from it.
			CustomDataWizardPage page = new CustomDataWizardPage();
			EnterAdministrator(page);
			Assert.True(page.IsValid);
			page.txtAdminName.Text = "";
			Assert.False(page.IsValid);
			page.txtAdminName.Text = "admin";
			page.txtAdminConfirm.Text = "other";
			Assert.False(page.IsValid);
			// A three-character password is rejected while four characters pass, with a matching
			// confirmation in both cases.
			page.txtAdminPwd.Text = "abc";
			page.txtAdminConfirm.Text = "abc";
			Assert.False(page.IsValid);
			page.txtAdminPwd.Text = "abcd";
			page.txtAdminConfirm.Text = "abcd";
			Assert.True(page.IsValid);
			foreach (string email in new string[] { "a@b.c", "admin.site@example", "admin@@example.com", "admin@example.123", "admin@ex.com." })
			{
				page.txtAdminEmail.Text = email;
				// Each address in the list must be refused, and passing it as the message names
				// the one that got through.
				Assert.False(page.IsValid, email);
			}
			page.txtAdminEmail.Text = "admin@example.com";
			Assert.True(page.IsValid);
		}

		[Fact]
		public void InstallFromTheWizard()
		{
			string root = StandIns.NewRoot();
			InstallWizardForm form = WalkToAdministratorPage(root, "InstallDb");
			EnterAdministrator(form);
			// Next on the administrator page runs the whole install and lands on the finished
			// page.
			Next(form, "FinishedWizardPage");

			Assert.Equal("http://localhost:81", StandIns.Find(form, "lblDetail").Text);
			Assert.Contains("Installation Complete.", File.ReadAllText(Path.Combine(root, "InstallLog.txt")));
			XmlDocument actionLog = new XmlDocument();
			actionLog.Load(Path.Combine(root, "ActionLog.xml"));
			Assert.Equal(8, actionLog.SelectNodes("/actions/action[@outcome='done']").Count);
			XmlDocument webConfig = new XmlDocument();
			webConfig.Load(Path.Combine(root, "Web/web.config"));
			Assert.Equal("InstallDbLogin", webConfig.SelectSingleNode("//add[@key='SiteSqlServerOwner']/@value").Value);
			XmlDocument connectionStrings = new XmlDocument();
			connectionStrings.Load(Path.Combine(root, "Web/connectionstrings.config"));
			// The expected string uses the created login and its password, not sa, so the site
			// connects as that login.
			string webAppConnection = String.Format(InstallWizardForm.SQLAUTH_CONNSTRING, StandIns.Server, "InstallDb", "InstallDbLogin", "loginpw");
			Assert.Equal(webAppConnection, connectionStrings.SelectSingleNode("//add[@name='SiteSqlServer']/@connectionString").Value);
			// Index 1 is the site after the one already in the copied configuration.
			Assert.Equal("Test Site", Website.GetWebsites()[1].ToString());
			// Querying through the login's connection, with the name bound as a parameter, shows
			// that the administrator row was written and that this login can read it.
			Assert.Equal("admin@example.com", SqlConfig.ExecuteScalar(webAppConnection,
				"SELECT Email FROM aspnet_Membership WHERE UserId IN (SELECT UserId FROM aspnet_Users WHERE UserName = @name)", "@name", "admin"));
			form.Close();
		}
	}
}
