/*
 * Writes database settings into two XML files whose paths come from the bag. The owner setting in
 * the application config is set only when SQL login with user-owned objects is chosen, but that
 * file is saved either way. The SiteSqlServer connection string in the connection-strings file is
 * then set. Each file is loaded, edited through an XPath lookup and saved before the next one is
 * opened. failedPath follows the file being worked on, so the wrapped error names it. If the
 * second file fails, the first stays saved, and Undo does nothing.
 */
using System;
using System.Collections;
using System.Xml;

using CommunityServerInstall.WebApplicationInstaller.Resources;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Summary description for WebConfigUpdate.
	/// </summary>
	public class WebConfigUpdate : IAction
	{
		/// <summary>
		/// Fills the key of an appSettings-style entry; NAME_XPATH_EXPR fills the name of a
		/// connection-string entry.
		/// </summary>
		private const string KEY_XPATH_EXPR = "//add[@key = '{0}']";
		private const string NAME_XPATH_EXPR = "//add[@name = '{0}']";
		private const string CONN_STRING_KEY = "SiteSqlServer";
		private const string SQL_OWNER_KEY = "SiteSqlServerOwner";
		private const string MAILSERVER_KEY = "MailServer";
		private const string MAILUSER_KEY = "MailUser";
		private const string MAILPASSWORD_KEY = "MailPassword";
		private const string VALIDATION_KEY = "validationKey";
		private const string DECRYPTION_KEY = "decryptionKey";

		public WebConfigUpdate()
		{
			
		}

		public void Do(IDictionary bag)
		{
			string webConfigPath = (string)bag[Properties.AppConfigPath];
			string connStringsPath = (string)bag[Properties.ConnstrConfigPath];

			// This gives //add[@name = 'SiteSqlServer'], which matches an add element at any
			// depth.
			string connStringKeyXPath = string.Format(NAME_XPATH_EXPR, CONN_STRING_KEY);
			string sqlOwnerKeyXPath = string.Format(KEY_XPATH_EXPR, SQL_OWNER_KEY);

			string failedPath = webConfigPath;
			try {
				XmlDocument webConfigDoc = new XmlDocument();
				webConfigDoc.Load(webConfigPath);

				XmlNode ndSqlOwner;

				if ((bool)bag[Properties.SqlAuthLogin] && (bool)bag[Properties.SqlObjectsAreUserOwned]) {
					ndSqlOwner = webConfigDoc.SelectSingleNode(sqlOwnerKeyXPath);
			        // If no entry matches, SelectSingleNode gives null and this line throws. The
			        // error is reported as a failure modifying the application config.
			        ndSqlOwner.Attributes["value"].InnerText = (string)bag[Properties.SqlAuthLoginUsername];
				}

				//save web.config changes
				webConfigDoc.Save(webConfigPath);

				//Get Xml data
				webConfigDoc = new XmlDocument();
				// This is switched before Load, so any failure from here on names the
				// connection-strings file.
				failedPath = connStringsPath;
				webConfigDoc.Load(connStringsPath);

				//Fetch SiteSqlServer node to edit and set the new connection string
				XmlNode ndConnString = webConfigDoc.SelectSingleNode(connStringKeyXPath);
				ndConnString.Attributes["connectionString"].InnerText = (string)bag[Properties.WebAppSqlConnectionString];

				webConfigDoc.Save(connStringsPath);
			}

			catch (Exception e) {
				throw new ApplicationException(
					string.Format("Error modifying {0}", failedPath),
					e
					);
			}
		}


		public void Undo(IDictionary bag)
		{
		}

		private string ReplaceEmail(string oldEmail, string newDomain)
		{
			int atIndex = oldEmail.IndexOf("@");
			if (atIndex == -1) return oldEmail;
			string localPart = oldEmail.Substring(0, atIndex);

			return localPart + "@" + newDomain;
		}

		private string ReplaceToken(string oldValue, string newValue, string token)
		{
			// Every occurrence of token is replaced. The arguments come in a different order than
			// in String.Replace.
			return oldValue.Replace(token, newValue);
		}
	}
}
