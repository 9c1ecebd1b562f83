using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommunityServerInstall.WebApplicationInstaller.Tests
{
	/// <summary>
	/// The SQL Server stand-in on a free port, and wizard root folders with their own copy of the IIS stand-in.
	/// </summary>
	public class StandIns
	{
		public const string SaPassword = "secret";
		public static readonly string Server;
		private static readonly string Built = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

		static StandIns()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
			probe.Stop();
			string folder = NewFolder();
			Thread server = new Thread(delegate() { SqlServerStandIn.SqlServer.Main(new string[] { folder, SaPassword, port }); });
			server.IsBackground = true;
			server.Start();
			for (int tries = 0; tries < 100; tries++)
			{
				try
				{
					new TcpClient("127.0.0.1", int.Parse(port)).Close();
					break;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			Server = "localhost," + port;
			Environment.SetEnvironmentVariable("PATH", Path.Combine(Built, "windows/system32") + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string ConnectionString(string database)
		{
			return String.Format(InstallWizardForm.SQLAUTH_CONNSTRING, Server, database, "sa", SaPassword);
		}

		/// <summary>
		/// A root folder laid out as the exe's folder, with windir at its own copy of the IIS stand-in.
		/// </summary>
		public static string NewRoot()
		{
			string root = NewFolder();
			foreach (string file in Directory.GetFiles(Built, "*", SearchOption.AllDirectories))
			{
				string relative = file.Substring(Built.Length + 1);
				if (relative.StartsWith("Web/") || relative.StartsWith("SQLScripts/") || relative.StartsWith("windows/"))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, relative)));
					File.Copy(file, Path.Combine(root, relative));
				}
			}
			Environment.SetEnvironmentVariable("windir", Path.Combine(root, "windows"));
			return root;
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Shows the wizard with the SQL connection page set for the stand-in: sa, SQL authentication, a new database.
		/// </summary>
		public static InstallWizardForm ShowWizard(string root, string database)
		{
			InstallWizardForm form = new InstallWizardForm(root, 20);
			form.Show();
			Find(form, "dbServerName").Text = Server;
			((RadioButton)Find(form, "sqlAuthenticationSQL")).Checked = true;
			Find(form, "sqlPassword").Text = SaPassword;
			Find(form, "dbName").Text = database;
			return form;
		}

		/// <summary>
		/// The state bag as the wizard fills it from its pages.
		/// </summary>
		public static Hashtable Bag(string root, string database)
		{
			InstallWizardForm form = ShowWizard(root, database);
			Hashtable bag = new Hashtable();
			typeof(InstallWizardForm).GetMethod("FillBag", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { bag });
			form.Close();
			return bag;
		}
	}
}
