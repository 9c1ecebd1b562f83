/*
 * Runs the database install steps and the SqlConfig helpers against the server that StandIns
 * starts. Each test uses its own database name and a bag that StandIns.Bag fills through the
 * wizard's FillBag. The bag holds the master connection under SqlConnectionString and the database
 * connection under WebAppSqlConnectionStringAdmin.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using CommunityServerInstall.WebApplicationInstaller.Actions;
using CommunityServerInstall.WebApplicationInstaller.Helpers;
using CommunityServerInstall.WebApplicationInstaller.Resources;
using Xunit;

namespace CommunityServerInstall.WebApplicationInstaller.Tests
{
	/// <summary>
	/// The database steps and SqlConfig against the SQL Server stand-in.
	/// </summary>
	public class DatabaseTests
	{
		[Fact]
		public void TestConnectionWithAWrongPasswordFailsWithTheMessage()
		{
			string message;
			// Only the password differs from the working master string. Failure comes back as
			// false plus the server's text in the out message, not as an exception.
			Assert.False(SqlConfig.TestConnection(StandIns.ConnectionString("master").Replace(StandIns.SaPassword, "wrong"), out message));
			Assert.Contains("Login failed for user 'sa'", message);
		}

		[Fact]
		public void UndoDropsOnlyADatabaseThatDoCreated()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "UndoDb");
			string master = (string)bag[Properties.SqlConnectionString];
			DatabaseInstall action = new DatabaseInstall();
			action.Do(bag);
			Assert.True(SqlConfig.CheckDatabaseExists("UndoDb", master));
			action.Undo(bag);
			Assert.False(SqlConfig.CheckDatabaseExists("UndoDb", master));

			// With the database made beforehand, Do finds it already there, so the Undo that
			// follows must leave it in place.
			SqlConfig.CreateDatabase("UndoDb", master);
			action.Do(bag);
			action.Undo(bag);
			Assert.True(SqlConfig.CheckDatabaseExists("UndoDb", master));
		}

		[Fact]
		public void AnExistingUserSucceedsWhileAnotherSqlErrorFails()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "UsersDb");
			SqlConfig.CreateDatabase("UsersDb", (string)bag[Properties.SqlConnectionString]);
			DatabaseUsersCreation action = new DatabaseUsersCreation();
			action.Do(bag);
			// A second Do meets the user it has just created and must still succeed.
			action.Do(bag);
			Assert.True(SqlConfig.CheckUserExists((string)bag[Properties.AspNetUser], (string)bag[Properties.WebAppSqlConnectionStringAdmin]));

			bag[Properties.SqlAuthLogin] = true;
			bag[Properties.SqlAuthLoginUsername] = "UsersLogin";
			bag[Properties.SqlAuthLoginCreate] = true;
			action.Do(bag);
			// Once login creation is on, repeating Do tries to create UsersLogin again, and that
			// SqlException, number 15025, reaches the caller.
			Assert.Equal(15025, Assert.Throws<SqlException>(delegate() { action.Do(bag); }).Number);
		}

		[Fact]
		public void UserOwnedObjectsGetTheLoginAsOwner()
		{
			Hashtable bag = StandIns.Bag(StandIns.NewRoot(), "OwnedDb");
			SqlConfig.CreateDatabase("OwnedDb", (string)bag[Properties.SqlConnectionString]);
			bag[Properties.SqlAuthLogin] = true;
			bag[Properties.SqlAuthLoginUsername] = "OwnerLogin";
			bag[Properties.SqlObjectsAreUserOwned] = true;
			new DatabaseStructureCreation().Do(bag);
			// The generated script must prefix tables with the login as owner. The count of 2
			// shows that its inserts actually ran.
			Assert.StartsWith("INSERT INTO [OwnerLogin].[aspnet_Roles]", File.ReadAllText((string)bag[Properties.SqlTempScriptPath]));
			Assert.Equal(2, SqlConfig.ExecuteScalar((string)bag[Properties.WebAppSqlConnectionStringAdmin], "SELECT COUNT(*) FROM aspnet_Roles"));
		}
	}
}
