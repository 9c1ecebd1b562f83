/*
 * Runs the database's eight setup scripts one at a time in a fixed order through the admin
 * connection string. Each script is read whole, has its owner prefix rewritten when a SQL login
 * owns the objects, is written to one temp file and run from there. ScriptPaths is shared with
 * PreConditions, which checks the same files before anything changes.
 */
using System;
using System.Collections;
using System.IO;

using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Creates the database's tables and procedures from the eight scripts.
	/// </summary>
	public class DatabaseStructureCreation : IAction
	{
		/// <summary>
		/// The array's order is the order the scripts run in; a key missing from the bag adds a
		/// null.
		/// </summary>
		public static ArrayList ScriptPaths(IDictionary bag)
		{
			ArrayList paths = new ArrayList();
			foreach (string key in new string[] { Properties.SqlDbCommonPath, Properties.SqlDbMembershipPath, Properties.SqlDbUpdateMembershipPath,
				Properties.SqlDbProfilePath, Properties.SqlDbRolesPath, Properties.SqlDbSchemaPath, Properties.SqlDbProceduresPath, Properties.SqlDbDefaultPath })
			{
				paths.Add(bag[key]);
			}
			return paths;
		}

		public void Do(IDictionary bag)
		{
			string ConnString = (string)bag[Properties.WebAppSqlConnectionStringAdmin];
			string TempPath = (string)bag[Properties.SqlTempScriptPath];

			// The first script that fails stops the loop, and what the earlier scripts created is
			// left in place.
			foreach (string scriptPath in ScriptPaths(bag))
			{
				try {
					string script;
					using (StreamReader reader = new StreamReader(scriptPath))
					{
						script = reader.ReadToEnd();
					}
					// User-owned objects belong to the SQL login instead of dbo.
					if ((bool)bag[Properties.SqlAuthLogin] && (bool)bag[Properties.SqlObjectsAreUserOwned])
					{
						// Only text written exactly as the bracketed default owner followed by a
						// dot changes; an unbracketed owner name stays as it is.
						script = script.Replace("[" + InstallWizardForm.OWNER_DB + "].", "[" + bag[Properties.SqlAuthLoginUsername] + "].");
					}
					// The same temp file is overwritten for every script, and the writer is closed
					// before the script runs so the file is complete.
					using (StreamWriter writer = new StreamWriter(TempPath))
					{
						writer.Write(script);
					}
					SqlConfig.ExecuteScript(ConnString, TempPath);
				}catch( Exception ex ) {
					// The message names the source script, not the temp file.
					throw new ApplicationException(String.Format("Error running the script {0}", scriptPath), ex);
				}
			}
		}

		public void Undo(IDictionary bag)
		{
		}
	}
}
