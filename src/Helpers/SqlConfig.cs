using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

namespace CommunityServerInstall.WebApplicationInstaller.Helpers
{
	/// <summary>
	/// The SQL Server work of the installation: databases, logins, users and scripts.
	/// </summary>
	public class SqlConfig
	{
		/// <summary>
		/// Each command runs on a SqlConnection of its own, opened and disposed inside Execute, so
		/// no session setting or transaction carries from one command to the next, even between the
		/// two calls of CreateUserInDb or the batches of one script. Apart from TestConnection,
		/// every method ends in Execute with either SQL text or the name of a system stored
		/// procedure, passing parameters as alternating name and value. ExecuteScript sends a file
		/// as separate GO-delimited batches.
		/// </summary>
		public static bool TestConnection(string connString, out string message)
		{
			// Any failure, including a malformed connection string since the constructor sits
			// inside the try, becomes false with the exception's message; on success message stays
			// empty.
			message = String.Empty;
			try
			{
				using (SqlConnection connection = new SqlConnection(connString))
				{
					connection.Open();
				}
				return true;
			}
			catch (Exception e)
			{
				message = e.Message;
				return false;
			}
		}

		public static bool CheckDatabaseExists(string name, string connString)
		{
			// Reads master..sysdatabases, so the answer is the same whichever database the
			// connection string opens; the int cast holds because COUNT(*) returns int.
			return (int)ExecuteScalar(connString, "SELECT COUNT(*) FROM master..sysdatabases WHERE name = @name", "@name", name) > 0;
		}

		public static void CreateDatabase(string name, string connString)
		{
			ExecuteNonQuery(connString, "CREATE DATABASE [" + name + "]");
		}

		public static void DropDatabase(string name, string connString)
		{
			// Pooled connections stay open on the server after Close and would keep the database
			// in use, which makes DROP DATABASE fail; clearing every pool first releases them.
			SqlConnection.ClearAllPools();
			ExecuteNonQuery(connString, "DROP DATABASE [" + name + "]");
		}

		public static void CreateStandardLoginAccount(string connString, string user, string password, string database)
		{
			ExecuteProcedure(connString, "sp_addlogin", "@loginame", user, "@passwd", password, "@defdb", database);
		}

		public static bool CheckUserExists(string user, string connString)
		{
			// sysusers has no database prefix, so this checks users of the database the connection
			// string opens, not server logins.
			return (int)ExecuteScalar(connString, "SELECT COUNT(*) FROM sysusers WHERE name = @name", "@name", user) > 0;
		}

		public static void CreateUserInDb(string connString, string user)
		{
			ExecuteProcedure(connString, "sp_grantdbaccess", "@loginame", user);
			ExecuteProcedure(connString, "sp_addrolemember", "@rolename", "db_owner", "@membername", user);
		}

		public static void CreateTrustedLoginAccount(string connString, string user)
		{
			ExecuteProcedure(connString, "sp_grantlogin", "@loginame", user);
			CreateUserInDb(connString, user);
		}

		/// <summary>
		/// Runs a script batch by batch; a line holding only GO ends a batch.
		/// </summary>
		public static void ExecuteScript(string connString, string path)
		{
			string script;
			using (StreamReader reader = new StreamReader(path))
			{
				script = reader.ReadToEnd();
			}
			// Multiline makes ^ and $ match at each line, so GO counts only alone on its line, in
			// any case and with spaces around it, and the GO lines are dropped: "A\nGO\nB" gives
			// the batches "A\n" and "\nB".
			foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
			{
				if (batch.Trim().Length > 0)
				{
					ExecuteNonQuery(connString, batch);
				}
			}
		}

		/// <summary>
		/// Runs a statement; parameters come as pairs of name and value.
		/// </summary>
		public static int ExecuteNonQuery(string connString, string sql, params object[] parameters)
		{
			return (int)Execute(connString, sql, CommandType.Text, false, parameters);
		}

		public static object ExecuteScalar(string connString, string sql, params object[] parameters)
		{
			return Execute(connString, sql, CommandType.Text, true, parameters);
		}

		private static void ExecuteProcedure(string connString, string procedure, params object[] parameters)
		{
			Execute(connString, procedure, CommandType.StoredProcedure, false, parameters);
		}

		private static object Execute(string connString, string text, CommandType type, bool scalar, object[] parameters)
		{
			using (SqlConnection connection = new SqlConnection(connString))
			{
				SqlCommand command = new SqlCommand(text, connection);
				command.CommandType = type;
				// Pairs are read two at a time, so ("@name", "x") binds @name to "x"; an odd count
				// makes parameters[index + 1] run past the end and throw.
				for (int index = 0; index < parameters.Length; index += 2)
				{
					command.Parameters.AddWithValue((string)parameters[index], parameters[index + 1]);
				}
				connection.Open();
				if (scalar)
				{
					return command.ExecuteScalar();
				}
				return command.ExecuteNonQuery();
			}
		}
	}
}
