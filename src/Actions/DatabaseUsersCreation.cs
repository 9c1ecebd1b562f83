/*
 * Gives the web application access to the database through the admin connection string in the bag.
 * With SQL login it can create the login and then adds a database user for it. Otherwise it adds a
 * trusted login for the ASP.NET account. Undo does nothing.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Security.Principal;

using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Summary description for DatabaseUsersCreation.
	/// </summary>
	public class DatabaseUsersCreation : IAction
	{
		public DatabaseUsersCreation()
		{
			
		}

		public void Do(IDictionary bag)
		{
			string ConnString = (string) bag[Properties.WebAppSqlConnectionStringAdmin];
			string DbName = (string) bag[Properties.SqlDatabaseName];
			string user=null;

			try
			{
				if( (bool)bag[Properties.SqlAuthLogin] )
				{
					//create new login
					user = (string) bag[Properties.SqlAuthLoginUsername];
					if( (bool) bag[ Properties.SqlAuthLoginCreate ])
					{
						SqlConfig.CreateStandardLoginAccount(ConnString, user, (string) bag[Properties.SqlAuthLoginPassword], DbName);
					}
					// "sa" is matched in any letter case and gets no database user; for other
					// logins a user is created only when one does not exist.
					if(user.ToLower() != "sa" && !SqlConfig.CheckUserExists(user, ConnString))
					{
						SqlConfig.CreateUserInDb(ConnString, user);
					}
				}
				else
				{
					//create existing account
					user = (string) bag[Properties.AspNetUser];
					SqlConfig.CreateTrustedLoginAccount(ConnString, user);
				}
			}
			catch (SqlException ex) 
			{
				// error 15023/15024 = user already exists, creation still succeeds
				if (ex.Number != 15023 && ex.Number != 15024) {
					// Other SQL errors are rethrown as they are; the general handler below does
					// not wrap them.
					throw;
				}
			}
			catch(Exception e)
			{
				// The user can still be null here if a bag value failed to read before it was
				// assigned.
				throw new ApplicationException(
					String.Format("Error creating the user {0} using this connection string {1}", user, ConnString),
					e
					);
			}
		}

		public void Undo(IDictionary bag)
		{
		}
	}
}
