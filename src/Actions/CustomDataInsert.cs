/*
 * Writes the installation's first rows through the admin connection string: the application, the
 * administrator with a salted password hash, the administrator's role, the site user and the site
 * settings, plus a sample section and post when asked. The table owner defaults to
 * InstallWizardForm.OWNER_DB and becomes the SQL login's name only when that login owns the
 * objects. Any failure is rethrown as an ApplicationException. Undo does nothing, so rows already
 * written stay.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Writes the application, the administrator, the site's settings and the sample data.
	/// </summary>
	public class CustomDataInsert : IAction
	{
		public void Do(IDictionary bag)
		{
			string ConnString = (string)bag[Properties.WebAppSqlConnectionStringAdmin];
			string Owner = InstallWizardForm.OWNER_DB;
			// Both flags must be true; a SQL login with dbo-owned objects keeps the default owner.
			// DatabaseStructureCreation renames the owner in its scripts under the same test, so
			// these inserts reach the tables those scripts made.
			if ((bool)bag[Properties.SqlAuthLogin] && (bool)bag[Properties.SqlObjectsAreUserOwned])
			{
				Owner = (string)bag[Properties.SqlAuthLoginUsername];
			}

			// ASP.NET membership's hashed format: SHA1 over the salt and the UTF-16 password, both in base 64.
			byte[] salt = new byte[16];
			// A new random salt on each run makes the same password give a different hash.
			new RNGCryptoServiceProvider().GetBytes(salt);
			byte[] password = Encoding.Unicode.GetBytes((string)bag[Properties.AdminUserPwd]);
			// The salt comes first, then the password bytes: for the password "ab" (4 bytes) the
			// buffer is 20 bytes, with the salt at 0 to 15 and the password at 16 to 19.
			byte[] salted = new byte[salt.Length + password.Length];
			Buffer.BlockCopy(salt, 0, salted, 0, salt.Length);
			Buffer.BlockCopy(password, 0, salted, salt.Length, password.Length);

			// One id links the rows in aspnet_Users, aspnet_Membership, aspnet_UsersInRoles and
			// cs_Users, and the sample post's author, so it is made once.
			string UserId = Guid.NewGuid().ToString();
			try {
				// Only the owner is formatted into the text, since a name in brackets can't be a
				// parameter; every value goes in as a name and value pair.
				SqlConfig.ExecuteNonQuery(ConnString, String.Format(
					"INSERT INTO [{0}].aspnet_Applications (ApplicationId, ApplicationName) VALUES (@applicationId, @applicationName); " +
					"INSERT INTO [{0}].aspnet_Users (UserId, ApplicationId, UserName) VALUES (@userId, @applicationId, @userName); " +
					"INSERT INTO [{0}].aspnet_Membership (UserId, Password, PasswordFormat, PasswordSalt, Email) VALUES (@userId, @password, 1, @salt, @email); " +
					"INSERT INTO [{0}].aspnet_UsersInRoles (UserId, RoleName) VALUES (@userId, @roleName); " +
					"INSERT INTO [{0}].cs_Users (MembershipID, UserName) VALUES (@userId, @userName); " +
					"INSERT INTO [{0}].cs_SiteSettings (ApplicationName, SiteConfiguration) VALUES (@applicationName, @siteConfiguration)", Owner),
					"@applicationId", Guid.NewGuid().ToString(), "@applicationName", bag[Properties.AppName], "@userId", UserId,
					"@userName", bag[Properties.AdminUserName], "@password", Convert.ToBase64String(SHA1.Create().ComputeHash(salted)),
					"@salt", Convert.ToBase64String(salt), "@email", bag[Properties.AdminUserEmail], "@roleName", "SystemAdministrator",
					"@siteConfiguration", (int)bag[Properties.SiteConfiguration]);
				// This flag is a string compared with "1", unlike the bool flags above; a missing
				// value skips the sample data.
				if ((string)bag[Properties.CreateSampleData] == "1")
				{
					SqlConfig.ExecuteNonQuery(ConnString, String.Format(
						"INSERT INTO [{0}].cs_Sections (SectionID, Name) VALUES (@sectionId, @name); " +
						"INSERT INTO [{0}].cs_Posts (PostID, SectionID, UserID, Subject, Body) VALUES (@postId, @sectionId, @userId, @subject, @body)", Owner),
						"@sectionId", 1, "@name", "Sample Section", "@postId", 1, "@userId", UserId, "@subject", "Welcome", "@body", "Your site is set up.");
				}
			}catch( Exception ex ) {
				// The first error is kept as the inner exception.
				throw new ApplicationException(String.Format("Error inserting the site's data using this connection string {0}", ConnString), ex);
			}
		}

		public void Undo(IDictionary bag)
		{
		}
	}
}
