/*
 * String keys for the Hashtable that InstallerController exposes as StateBag; each value repeats
 * its constant's name. That Hashtable compares keys by ordinal, case-sensitive string equality, so
 * any other spelling or case is a separate entry, and reading a key nobody set gives null rather
 * than throwing. Because these are const, their values are compiled into every assembly that uses
 * them, so changing one means rebuilding each of those assemblies.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Resources
{
	/// <summary>
	/// The keys of the state bag that the wizard fills and the actions read.
	/// </summary>
	public class Properties
	{
		/// <summary>
		/// Values must stay distinct, since two constants with one value would share one bag entry;
		/// the list runs in ordinal order of name, which is why CSConfigPath comes before
		/// ConnstrConfigPath.
		/// </summary>
		public const string ActionLogPath = "ActionLogPath";
		public const string AdminUserEmail = "AdminUserEmail";
		public const string AdminUserName = "AdminUserName";
		public const string AdminUserPwd = "AdminUserPwd";
		public const string AppConfigPath = "AppConfigPath";
		public const string AppName = "AppName";
		public const string AspNetUser = "AspNetUser";
		public const string BlogsPath = "BlogsPath";
		public const string CSConfigPath = "CSConfigPath";
		public const string ConnstrConfigPath = "ConnstrConfigPath";
		public const string CreateSampleData = "CreateSampleData";
		public const string DropDb = "DropDb";
		public const string FilesPath = "FilesPath";
		public const string ForumsPath = "ForumsPath";
		public const string InstallLogPath = "InstallLogPath";
		public const string PhotosPath = "PhotosPath";
		public const string RankImagesPath = "RankImagesPath";
		public const string RoleImagesPath = "RoleImagesPath";
		public const string SiteConfiguration = "SiteConfiguration";
		public const string SiteFilesPath = "SiteFilesPath";
		public const string SqlAuthConnection = "SqlAuthConnection";
		public const string SqlAuthConnectionPassword = "SqlAuthConnectionPassword";
		public const string SqlAuthConnectionUsername = "SqlAuthConnectionUsername";
		public const string SqlAuthLogin = "SqlAuthLogin";
		public const string SqlAuthLoginCreate = "SqlAuthLoginCreate";
		public const string SqlAuthLoginPassword = "SqlAuthLoginPassword";
		public const string SqlAuthLoginUsername = "SqlAuthLoginUsername";
		public const string SqlConnectionString = "SqlConnectionString";
		public const string SqlDatabaseName = "SqlDatabaseName";
		public const string SqlDbCommonPath = "SqlDbCommonPath";
		public const string SqlDbDefaultPath = "SqlDbDefaultPath";
		public const string SqlDbMembershipPath = "SqlDbMembershipPath";
		public const string SqlDbProceduresPath = "SqlDbProceduresPath";
		public const string SqlDbProfilePath = "SqlDbProfilePath";
		public const string SqlDbRolesPath = "SqlDbRolesPath";
		public const string SqlDbSchemaPath = "SqlDbSchemaPath";
		public const string SqlDbUpdateMembershipPath = "SqlDbUpdateMembershipPath";
		public const string SqlObjectsAreUserOwned = "SqlObjectsAreUserOwned";
		public const string SqlServerName = "SqlServerName";
		public const string SqlTempScriptPath = "SqlTempScriptPath";
		public const string WebAppSqlConnectionString = "WebAppSqlConnectionString";
		public const string WebAppSqlConnectionStringAdmin = "WebAppSqlConnectionStringAdmin";
		public const string WebApplicationCreateSite = "WebApplicationCreateSite";
		public const string WebApplicationID = "WebApplicationID";
		public const string WebApplicationName = "WebApplicationName";
		public const string WebApplicationPath = "WebApplicationPath";
		public const string WebApplicationSiteName = "WebApplicationSiteName";
		public const string WebApplicationURL = "WebApplicationURL";
		public const string WebApplicationUseRoot = "WebApplicationUseRoot";
		public const string WindowsAuthConnection = "WindowsAuthConnection";
		public const string WindowsAuthLogin = "WindowsAuthLogin";
	}
}
