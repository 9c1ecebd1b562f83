// Stand-in for Microsoft SQL Server: a small TDS server for System.Data.SqlClient that hands the SQL to SQLite
// (Mono.Data.Sqlite). master.db holds the server's logins and databases; each database is a file of its own.
// Start: mono SqlServer.exe <data folder> <sa password> [port]
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	/// <summary>
	/// Listens on 127.0.0.1 and serves each connection on a thread of its own.
	/// </summary>
	public class SqlServer
	{
		public static string DataFolder;

		public static void Main(string[] args)
		{
			DataFolder = args[0];
			Directory.CreateDirectory(DataFolder);
			SqliteConnection master = new SqliteConnection("Data Source=" + PathOf("master"));
			master.Open();
			SqliteCommand command = new SqliteCommand("CREATE TABLE IF NOT EXISTS sysdatabases (name TEXT COLLATE NOCASE PRIMARY KEY); " +
				"CREATE TABLE IF NOT EXISTS syslogins (name TEXT COLLATE NOCASE PRIMARY KEY, password TEXT, defdb TEXT); " +
				"INSERT OR IGNORE INTO sysdatabases VALUES ('master'); INSERT OR REPLACE INTO syslogins VALUES ('sa', @password, 'master')", master);
			command.Parameters.AddWithValue("@password", args[1]);
			command.ExecuteNonQuery();
			master.Close();

			TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 1433);
			listener.Start();
			Console.WriteLine("Listening on port {0}", ((IPEndPoint)listener.LocalEndpoint).Port);
			while (true)
			{
				Thread thread = new Thread(new ThreadStart(new Connection(listener.AcceptTcpClient()).Serve));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		public static string PathOf(string database)
		{
			return Path.Combine(DataFolder, database + ".db");
		}
	}

	/// <summary>
	/// An error that goes back to the client as an ERROR token with SQL Server's number.
	/// </summary>
	public class SqlServerError : Exception
	{
		public int Number;

		public SqlServerError(int number, string format, object argument) : base(String.Format(format, argument))
		{
			Number = number;
		}
	}

	/// <summary>
	/// One client: reads its TDS messages, runs them on SQLite and writes the tokens back.
	/// </summary>
	public class Connection
	{
		private static readonly byte[] Collation = new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private TcpClient client;
		private NetworkStream stream;
		private MemoryStream reply = new MemoryStream();
		private BinaryWriter writer;
		private SqliteConnection database;

		public Connection(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
			writer = new BinaryWriter(reply);
		}

		public void Serve()
		{
			try
			{
				int type;
				byte[] message;
				while ((message = ReadMessage(out type)) != null)
				{
					if (type == 0x12)
						writer.Write(new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02 });
					else if (type == 0x10 && !Login(message))
						break;
					else if (type == 0x01)
						Batch(message);
					else if (type == 0x03)
						Rpc(message);
					Flush();
				}
				Flush();
			}
			catch (IOException)
			{
			}
			finally
			{
				if (database != null)
					database.Close();
				client.Close();
			}
		}

		private byte[] ReadMessage(out int type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			do
			{
				if (!ReadFully(header))
					return null;
				byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
				if (!ReadFully(body))
					return null;
				message.Write(body, 0, body.Length);
			} while ((header[1] & 0x01) == 0);
			type = header[0];
			return message.ToArray();
		}

		private bool ReadFully(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int count = stream.Read(buffer, read, buffer.Length - read);
				if (count <= 0)
					return false;
				read += count;
			}
			return true;
		}

		private void Flush()
		{
			byte[] data = reply.ToArray();
			for (int offset = 0; offset < data.Length; offset += 4088)
			{
				int length = Math.Min(4088, data.Length - offset);
				byte[] packet = new byte[length + 8];
				packet[0] = 0x04;
				packet[1] = (byte)(offset + length == data.Length ? 1 : 0);
				packet[2] = (byte)((length + 8) >> 8);
				packet[3] = (byte)(length + 8);
				Buffer.BlockCopy(data, offset, packet, 8, length);
				stream.Write(packet, 0, packet.Length);
			}
			reply.SetLength(0);
		}

		private bool Login(byte[] message)
		{
			string user = LoginString(message, 40);
			byte[] password = new byte[BitConverter.ToUInt16(message, 46) * 2];
			for (int index = 0; index < password.Length; index++)
			{
				int value = message[BitConverter.ToUInt16(message, 44) + index] ^ 0xA5;
				password[index] = (byte)((value << 4 | value >> 4) & 0xFF);
			}
			string name = LoginString(message, 68);
			Open("master");
			SqliteCommand command = Command("SELECT password, defdb FROM syslogins WHERE name = @name", "@name", user);
			string stored = null, defaultDatabase = "master";
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				if (reader.Read() && !reader.IsDBNull(0))
				{
					stored = reader.GetString(0);
					defaultDatabase = reader.IsDBNull(1) ? "master" : reader.GetString(1);
				}
			}
			if (stored != Encoding.Unicode.GetString(password))
				return LoginFailed(18456, "Login failed for user '{0}'.", user);
			if (name.Length == 0)
				name = defaultDatabase;
			if (!Exists("sysdatabases", name))
				return LoginFailed(4060, "Cannot open database \"{0}\" requested by the login. The login failed.", name);
			Open(name);
			WriteEnvChange(1, name, "master");
			writer.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
			writer.Write(Collation);
			writer.Write((byte)0);
			writer.Write((byte)0xAD);
			writer.Write((ushort)(10 + 2 * "SqlServerStandIn".Length));
			writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
			WriteBVarchar("SqlServerStandIn");
			writer.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
			WriteEnvChange(4, "4096", "4096");
			WriteDone(0, 0);
			return true;
		}

		private bool LoginFailed(int number, string format, string argument)
		{
			WriteError(new SqlServerError(number, format, argument), 14);
			WriteDone(0x02, 0);
			Flush();
			return false;
		}

		private static string LoginString(byte[] message, int position)
		{
			return Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, position), BitConverter.ToUInt16(message, position + 2) * 2);
		}

		private void Open(string name)
		{
			if (database != null)
				database.Close();
			// Connecting to master opens an empty in-memory SQLite database with master.db
			// attached as master, so tables a client creates while in master vanish when the
			// connection closes or changes database, whereas SQL Server keeps them.
			database = new SqliteConnection("Data Source=" + (name == "master" ? ":memory:" : SqlServer.PathOf(name)));
			database.Open();
			Command("ATTACH DATABASE @path AS master", "@path", SqlServer.PathOf("master")).ExecuteNonQuery();
		}

		private void Batch(byte[] message)
		{
			int headers = BitConverter.ToInt32(message, 0);
			Execute(null, Encoding.Unicode.GetString(message, headers, message.Length - headers), new Hashtable());
		}

		private void Rpc(byte[] message)
		{
			int position = BitConverter.ToInt32(message, 0);
			int nameLength = BitConverter.ToUInt16(message, position);
			string procedure = null;
			// 0xFFFF is followed by a procedure id: SqlClient sends 10, sp_executesql.
			if (nameLength != 0xFFFF)
				procedure = Encoding.Unicode.GetString(message, position + 2, nameLength * 2);
			position += nameLength == 0xFFFF ? 6 : 4 + nameLength * 2;
			ArrayList values = new ArrayList();
			Hashtable parameters = new Hashtable();
			while (position < message.Length)
			{
				string name = Encoding.Unicode.GetString(message, position + 1, message[position] * 2);
				position += 2 + message[position] * 2;
				object value = ReadValue(message, ref position);
				values.Add(value);
				parameters[name.ToLower()] = value;
			}
			if (procedure == null || procedure.ToLower() == "sp_executesql")
				Execute(null, (string)values[0], parameters);
			else
				Execute(procedure.ToLower(), null, parameters);
		}

		private static object ReadValue(byte[] message, ref int position)
		{
			if (message[position] == 0xE7)
			{
				int length = BitConverter.ToUInt16(message, position + 8);
				position += 10 + (length == 0xFFFF ? 0 : length);
				if (length == 0xFFFF)
					return DBNull.Value;
				return Encoding.Unicode.GetString(message, position - length, length);
			}
			// INTN, BITN and the other integer types: a maximum length, then the value's length and little-endian bytes.
			int size = message[position + 2];
			long number = 0;
			for (int index = size - 1; index >= 0; index--)
				number = number << 8 | message[position + 3 + index];
			position += 3 + size;
			return size == 0 ? (object)DBNull.Value : number;
		}

		private void Execute(string procedure, string sql, Hashtable parameters)
		{
			try
			{
				if (procedure != null)
					Procedure(procedure, parameters);
				else
					Statement(sql, parameters);
			}
			catch (SqlServerError e)
			{
				WriteError(e, 16);
				WriteDone(0x02, 0);
			}
			catch (SqliteException e)
			{
				// Every SQLite failure comes back as error 50000 with SQLite's own message, not
				// with the number and text SQL Server would give.
				WriteError(new SqlServerError(50000, "{0}", e.Message), 16);
				WriteDone(0x02, 0);
			}
		}

		private void Statement(string sql, Hashtable parameters)
		{
			// Qualifiers such as [x]. and dbo. are stripped and SET ... ON/OFF lines are dropped,
			// so those options change nothing here, unlike SQL Server, which applies them to the
			// session.
			sql = Regex.Replace(sql, @"(\[[^\]]+\]|\bdbo)\.(?=[\[\w])", "").Replace("..", ".");
			sql = Regex.Replace(sql, @"^\s*SET\s+\w+\s+(ON|OFF)\s*;?\s*$", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			Match match = Regex.Match(sql, @"^\s*(CREATE|DROP)\s+DATABASE\s+\[?([^\]\s;]+)\]?\s*;?\s*$", RegexOptions.IgnoreCase);
			if (match.Success)
			{
				string name = match.Groups[2].Value;
				bool exists = Exists("master.sysdatabases", name);
				if (match.Groups[1].Value.ToUpper() == "CREATE")
				{
					if (exists)
						throw new SqlServerError(1801, "Database '{0}' already exists. Choose a different database name.", name);
					File.Delete(SqlServer.PathOf(name));
					SqliteConnection created = new SqliteConnection("Data Source=" + SqlServer.PathOf(name));
					created.Open();
					new SqliteCommand("CREATE TABLE sysusers (name TEXT COLLATE NOCASE PRIMARY KEY); INSERT INTO sysusers VALUES ('dbo'); " +
						"CREATE TABLE sysmembers (role TEXT, member TEXT); CREATE TABLE sysprocedures (name TEXT, text TEXT)", created).ExecuteNonQuery();
					created.Close();
					Command("INSERT INTO master.sysdatabases VALUES (@name)", "@name", name).ExecuteNonQuery();
				}
				else
				{
					if (!exists)
						throw new SqlServerError(3701, "Cannot drop the database '{0}', because it does not exist or you do not have permission.", name);
					Command("DELETE FROM master.sysdatabases WHERE name = @name", "@name", name).ExecuteNonQuery();
					File.Delete(SqlServer.PathOf(name));
				}
				WriteDone(0, 0);
				return;
			}
			// CREATE PROCEDURE only stores its text. This stub never runs a stored procedure, and
			// a call to any procedure other than those handled below gets error 2812, where SQL
			// Server would execute it.
			match = Regex.Match(sql, @"^\s*CREATE\s+PROC(EDURE)?\s+\[?([^\]\s]+)", RegexOptions.IgnoreCase);
			if (match.Success)
			{
				SqliteCommand store = Command("INSERT INTO sysprocedures VALUES (@name, @text)", "@name", match.Groups[2].Value);
				store.Parameters.AddWithValue("@text", sql);
				store.ExecuteNonQuery();
				WriteDone(0, 0);
				return;
			}
			SqliteCommand command = new SqliteCommand(sql, database);
			foreach (DictionaryEntry parameter in parameters)
				command.Parameters.AddWithValue((string)parameter.Key, parameter.Value);
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				do
				{
					if (reader.FieldCount > 0)
						WriteResult(reader);
				} while (reader.NextResult());
				WriteDone(0x10, Math.Max(reader.RecordsAffected, 0));
			}
		}

		private void Procedure(string procedure, Hashtable parameters)
		{
			string login = (string)parameters["@loginame"];
			if (procedure == "sp_addlogin")
			{
				if (Exists("master.syslogins", login))
					throw new SqlServerError(15025, "The server principal '{0}' already exists.", login);
				SqliteCommand command = Command("INSERT INTO master.syslogins VALUES (@name, @password, @database)", "@name", login);
				command.Parameters.AddWithValue("@password", parameters["@passwd"]);
				command.Parameters.AddWithValue("@database", parameters["@defdb"]);
				command.ExecuteNonQuery();
			}
			else if (procedure == "sp_grantlogin")
				Command("INSERT OR IGNORE INTO master.syslogins (name) VALUES (@name)", "@name", login).ExecuteNonQuery();
			else if (procedure == "sp_grantdbaccess" || procedure == "sp_adduser")
			{
				if (!Exists("master.syslogins", login))
					throw new SqlServerError(15007, "'{0}' is not a valid login or you do not have permission.", login);
				if (Exists("sysusers", login))
					throw new SqlServerError(15023, "User, group, or role '{0}' already exists in the current database.", login);
				Command("INSERT INTO sysusers VALUES (@name)", "@name", login).ExecuteNonQuery();
			}
			else if (procedure == "sp_addrolemember")
			{
				string member = (string)parameters["@membername"];
				if (!Exists("sysusers", member))
					throw new SqlServerError(15410, "User or role '{0}' does not exist in this database.", member);
				// Role membership is only recorded; this stub checks no permissions, whereas SQL
				// Server enforces db_owner and each login's rights.
				SqliteCommand command = Command("INSERT INTO sysmembers VALUES (@role, @member)", "@role", parameters["@rolename"]);
				command.Parameters.AddWithValue("@member", member);
				command.ExecuteNonQuery();
			}
			else
				throw new SqlServerError(2812, "Could not find stored procedure '{0}'.", procedure);
			WriteDone(0, 0);
		}

		private SqliteCommand Command(string sql, string name, object value)
		{
			SqliteCommand command = new SqliteCommand(sql, database);
			command.Parameters.AddWithValue(name, value);
			return command;
		}

		private bool Exists(string table, string name)
		{
			return Convert.ToInt32(Command("SELECT COUNT(*) FROM " + table + " WHERE name = @name", "@name", name).ExecuteScalar()) > 0;
		}

		private void WriteResult(SqliteDataReader reader)
		{
			ArrayList rows = new ArrayList();
			bool[] numeric = new bool[reader.FieldCount];
			bool[] typed = new bool[reader.FieldCount];
			while (reader.Read())
			{
				object[] row = new object[reader.FieldCount];
				reader.GetValues(row);
				rows.Add(row);
				for (int column = 0; column < row.Length; column++)
				{
					if (!typed[column] && row[column] != DBNull.Value)
						numeric[column] = row[column] is long || row[column] is int || row[column] is bool;
					typed[column] |= row[column] != DBNull.Value;
				}
			}
			writer.Write((byte)0x81);
			writer.Write((ushort)numeric.Length);
			for (int column = 0; column < numeric.Length; column++)
			{
				writer.Write(0);
				writer.Write((ushort)1);
				if (numeric[column])
					writer.Write(new byte[] { 0x26, 0x04 });
				else
				{
					writer.Write(new byte[] { 0xE7, 0x40, 0x1F });
					writer.Write(Collation);
				}
				WriteBVarchar(reader.GetName(column));
			}
			foreach (object[] row in rows)
			{
				writer.Write((byte)0xD1);
				for (int column = 0; column < row.Length; column++)
				{
					if (numeric[column])
					{
						writer.Write((byte)(row[column] == DBNull.Value ? 0 : 4));
						if (row[column] != DBNull.Value)
							writer.Write(Convert.ToInt32(row[column]));
					}
					else if (row[column] == DBNull.Value)
						writer.Write((ushort)0xFFFF);
					else
					{
						byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[column]));
						writer.Write((ushort)text.Length);
						writer.Write(text);
					}
				}
			}
			WriteDone(0x11, rows.Count);
		}

		private void WriteEnvChange(byte type, string newValue, string oldValue)
		{
			writer.Write((byte)0xE3);
			writer.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
			writer.Write(type);
			WriteBVarchar(newValue);
			WriteBVarchar(oldValue);
		}

		private void WriteError(SqlServerError error, byte errorClass)
		{
			writer.Write((byte)0xAA);
			writer.Write((ushort)(32 + 2 * error.Message.Length));
			writer.Write(error.Number);
			writer.Write((byte)1);
			writer.Write(errorClass);
			writer.Write((ushort)error.Message.Length);
			writer.Write(Encoding.Unicode.GetBytes(error.Message));
			WriteBVarchar("localhost");
			WriteBVarchar("");
			writer.Write(1);
		}

		private void WriteDone(ushort status, int count)
		{
			writer.Write((byte)0xFD);
			writer.Write(status);
			writer.Write((ushort)0);
			writer.Write((long)count);
		}

		private void WriteBVarchar(string text)
		{
			writer.Write((byte)text.Length);
			writer.Write(Encoding.Unicode.GetBytes(text));
		}
	}
}
