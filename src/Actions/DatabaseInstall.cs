/*
 * Creates the SQL database named in the shared bag when it does not exist yet, and records in the
 * bag whether it did. Undo reads that flag and drops the database only when this action created
 * it, so Do must have run first.
 */
using System;
using System.Collections;
using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Summary description for DatabaseInstall.
	/// </summary>
	public class DatabaseInstall : IAction
	{
		public DatabaseInstall()
		{
			
		}

		public void Do(IDictionary bag)
		{
			string DbName = (string) bag[Properties.SqlDatabaseName];
			string ConnString = (string) bag[Properties.SqlConnectionString];

			try {
				// The flag is reset before the existence check, so a database that was already
				// there is never marked for dropping.
				bag[Properties.DropDb] = false;
				if( !SqlConfig.CheckDatabaseExists(DbName, ConnString) ) {
					SqlConfig.CreateDatabase(DbName, ConnString);
					bag[Properties.DropDb] = true;
				}
			}catch( Exception ex ) {
				// Any failure in the check or the creation is rethrown with the database name and
				// connection string.
				throw new ApplicationException(
					String.Format("Error creating the database {0} using this connection string {1}", DbName, ConnString),
					ex
					);
			}
		}

		public void Undo(IDictionary bag)
		{
			bool DropDb = (bool)bag[Properties.DropDb];
			if( DropDb )
			{
				string DbName = (string) bag[Properties.SqlDatabaseName];
				string ConnString = (string) bag[Properties.SqlConnectionString];

				SqlConfig.DropDatabase(DbName, ConnString);
			}
		}
	}
}
