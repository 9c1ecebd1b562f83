/*
 * Runs the steps that write files, each on a fresh root from StandIns.NewRoot, which copies the
 * built Web, SQLScripts and windows folders and points windir at the copy. Each test first changes
 * the bag or the copied files, then runs Do, then reads back the written files or the thrown
 * message.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using CommunityServerInstall.WebApplicationInstaller.Actions;
using CommunityServerInstall.WebApplicationInstaller.Helpers;
using CommunityServerInstall.WebApplicationInstaller.Resources;
using Xunit;

namespace CommunityServerInstall.WebApplicationInstaller.Tests
{
	/// <summary>
	/// The steps that change files: IIS's configuration, the web application's config files and folders.
	/// </summary>
	public class FileActionsTests
	{
		[Fact]
		public void ANewSiteTakesTheNextIdAndTheFirstFreePort()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "SiteDb");
			bag[Properties.WebApplicationCreateSite] = true;
			bag[Properties.WebApplicationSiteName] = "Second Site";
			new WebSiteInstall().Do(bag);
			// Starting from the copied configuration, the created site must get ID 2 and be
			// reached on port 81.
			Assert.Equal(2, bag[Properties.WebApplicationID]);
			Assert.Equal("http://localhost:81", bag[Properties.WebApplicationURL]);
		}

		[Fact]
		public void UndoOfAVirtualDirectoryLeavesTheFileAsItWas()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "VdirDb");
			// Without WebApplicationCreateSite the bag describes a virtual directory, webapp, on
			// localhost.
			Assert.Equal("http://localhost/webapp/", bag[Properties.WebApplicationURL]);
			// The raw text is kept so that Undo is checked character for character, not only for
			// the application element going away.
			string original = File.ReadAllText(Website.ConfigPath);
			WebSiteInstall action = new WebSiteInstall();
			action.Do(bag);
			Assert.Contains("<application path=\"/webapp\">", File.ReadAllText(Website.ConfigPath));
			action.Undo(bag);
			Assert.Equal(original, File.ReadAllText(Website.ConfigPath));
		}

		[Fact]
		public void TheOwnerIsWrittenOnlyForASqlLoginWithUserOwnedObjects()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "ConfigDb");
			bag[Properties.SqlAuthLogin] = true;
			bag[Properties.SqlAuthLoginUsername] = "ConfigLogin";
			XmlDocument webConfig = new XmlDocument();
			new WebConfigUpdate().Do(bag);
			webConfig.Load((string)bag[Properties.AppConfigPath]);
			// A SQL login alone still writes dbo as owner. The login name appears only once
			// SqlObjectsAreUserOwned is also set, and the same document is reloaded to read that
			// second write.
			Assert.Equal("dbo", webConfig.SelectSingleNode("//add[@key='SiteSqlServerOwner']/@value").Value);
			bag[Properties.SqlObjectsAreUserOwned] = true;
			new WebConfigUpdate().Do(bag);
			webConfig.Load((string)bag[Properties.AppConfigPath]);
			Assert.Equal("ConfigLogin", webConfig.SelectSingleNode("//add[@key='SiteSqlServerOwner']/@value").Value);
		}

		[Fact]
		public void AMissingConnectionStringEntryFailsNamingItsFile()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "ConfigDb");
			// An empty connectionStrings element leaves no entry to update, so the exception must
			// name that file.
			File.WriteAllText((string)bag[Properties.ConnstrConfigPath], "<connectionStrings />");
			Exception error = Assert.Throws<ApplicationException>(delegate() { new WebConfigUpdate().Do(bag); });
			Assert.Contains("connectionstrings.config", error.Message);
		}

		[Fact]
		public void GrantPermissionFailsWithTheToolsOutput()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "GrantDb");
			bag[Properties.AspNetUser] = "nobody";
			// The account nobody cannot be resolved, and the exception must carry the failure text
			// from the permission step.
			Exception error = Assert.Throws<ApplicationException>(delegate() { new GrantPermission().Do(bag); });
			Assert.Contains("No mapping between account names and security IDs was done.", error.Message);
		}

		[Fact]
		public void PreConditionsNameTheMissingFile()
		{
			string root = StandIns.NewRoot();
			Hashtable bag = StandIns.Bag(root, "CheckDb");
			// One script is removed from the copied root only, so the check fails on it and must
			// name it.
			File.Delete(Path.Combine(root, "SQLScripts/cs_default.sql"));
			Exception error = Assert.Throws<ApplicationException>(delegate() { new PreConditions().Do(bag); });
			Assert.Contains("cs_default.sql", error.Message);
		}
	}
}
