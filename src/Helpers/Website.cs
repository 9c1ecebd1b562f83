/*
 * Edits IIS's applicationHost.config as plain XML. Each static method loads a fresh copy, changes
 * it and saves the whole file back, so nothing is cached between calls and a change written by
 * anything else between that Load and Save is overwritten. Sites are found by their id attribute
 * through FindSite, and an instance keeps only id, name and binding, for listing and for building
 * the site's URL.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace CommunityServerInstall.WebApplicationInstaller.Helpers
{
	/// <summary>
	/// A web site of IIS, read from and written to IIS's configuration file, applicationHost.config.
	/// </summary>
	public class Website
	{
		public int id;
		private string name;
		private string binding;

		public Website(int id, string name, string binding)
		{
			this.id = id;
			this.name = name;
			this.binding = binding;
		}

		public static string ConfigPath
		{
			get { return Environment.ExpandEnvironmentVariables(@"%windir%\system32\inetsrv\config\applicationHost.config"); }
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// The site's URL from its binding (IP:port:host), with the virtual directory when there is one.
		/// </summary>
		public string CalculatePath(string vdir)
		{
			string[] parts = binding.Split(':');
			string url = "http://" + (parts[2].Length > 0 ? parts[2] : "localhost");
			if (parts[1] != "80")
			{
				url += ":" + parts[1];
			}
			if (vdir.Length > 0)
			{
				url += "/" + vdir + "/";
			}
			return url;
		}

		public static ArrayList GetWebsites()
		{
			ArrayList websites = new ArrayList();
			// A missing config file gives an empty list rather than an exception.
			if (File.Exists(ConfigPath))
			{
				foreach (XmlElement site in Load().SelectNodes("//sites/site"))
				{
					websites.Add(new Website(int.Parse(site.GetAttribute("id")), site.GetAttribute("name"),
						((XmlElement)site.SelectSingleNode("bindings/binding")).GetAttribute("bindingInformation")));
				}
			}
			return websites;
		}

		/// <summary>
		/// Adds a site with the next free id, bound to the first port from 80 up that no site uses.
		/// </summary>
		public static Website CreateSite(string name, string path)
		{
			XmlDocument config = Load();
			int id = 1;
			foreach (XmlElement site in config.SelectNodes("//sites/site"))
			{
				// The new id is one past the largest existing id and at least 1: ids 1, 2 and 5
				// give 6.
				id = Math.Max(id, int.Parse(site.GetAttribute("id")) + 1);
			}
			int port = 80;
			// The colons keep ':8:' from matching ':80:'; a port counts as taken if any site binds
			// it on any address, so with 80 and 81 in use the new site gets 82.
			while (config.SelectSingleNode(String.Format("//sites/site/bindings/binding[contains(@bindingInformation, ':{0}:')]", port)) != null)
			{
				port++;
			}
			Website website = new Website(id, name, String.Format("*:{0}:", port));
			XmlElement created = config.CreateElement("site");
			created.SetAttribute("name", name);
			created.SetAttribute("id", id.ToString());
			// The path is XML-escaped because it is spliced into InnerXml; the binding needs no
			// escaping since it is built from a number.
			created.InnerXml = String.Format("<application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{0}\" /></application>" +
				"<bindings><binding protocol=\"http\" bindingInformation=\"{1}\" /></bindings>", System.Security.SecurityElement.Escape(path), website.binding);
			config.SelectSingleNode("//sites").AppendChild(created);
			config.Save(ConfigPath);
			return website;
		}

		public static void RemoveSite(int id)
		{
			XmlDocument config = Load();
			XmlNode site = FindSite(config, id);
			site.ParentNode.RemoveChild(site);
			config.Save(ConfigPath);
		}

		/// <summary>
		/// Points the site's root virtual directory at path, and gives back the path it had.
		/// </summary>
		public static string SetRootPath(int id, string path)
		{
			XmlDocument config = Load();
			// Returning the old physical path lets a caller put it back later with a second call.
			XmlElement root = (XmlElement)FindSite(config, id).SelectSingleNode("application[@path='/']/virtualDirectory[@path='/']");
			string previousPath = root.GetAttribute("physicalPath");
			root.SetAttribute("physicalPath", path);
			config.Save(ConfigPath);
			return previousPath;
		}

		public static void AddApplication(int id, string name, string path)
		{
			XmlDocument config = Load();
			XmlElement application = config.CreateElement("application");
			application.SetAttribute("path", "/" + name);
			application.InnerXml = String.Format("<virtualDirectory path=\"/\" physicalPath=\"{0}\" />", System.Security.SecurityElement.Escape(path));
			XmlNode site = FindSite(config, id);
			// InsertBefore with a null reference node appends, so a site without a bindings child
			// still gets the application, at its end.
			site.InsertBefore(application, site.SelectSingleNode("bindings"));
			config.Save(ConfigPath);
		}

		public static void RemoveApplication(int id, string name)
		{
			XmlDocument config = Load();
			XmlNode application = FindSite(config, id).SelectSingleNode(String.Format("application[@path='/{0}']", name));
			application.ParentNode.RemoveChild(application);
			config.Save(ConfigPath);
		}

		private static XmlDocument Load()
		{
			XmlDocument config = new XmlDocument();
			// PreserveWhitespace keeps the file's layout on Save, so only the edited nodes change
			// in the written file.
			config.PreserveWhitespace = true;
			config.Load(ConfigPath);
			return config;
		}

		private static XmlNode FindSite(XmlDocument config, int id)
		{
			return config.SelectSingleNode(String.Format("//sites/site[@id='{0}']", id));
		}
	}
}
