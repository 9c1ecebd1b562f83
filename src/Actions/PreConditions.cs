/*
 * Stops the installation with an ApplicationException at the first missing file among the web
 * site's config, the two config files and the eight scripts, before any other step changes the
 * machine.
 */
using System;
using System.Collections;
using System.IO;

using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Checks, before anything changes, that the files the later steps read are there.
	/// </summary>
	public class PreConditions : IAction
	{
		public void Do(IDictionary bag)
		{
			ArrayList paths = new ArrayList();
			paths.Add(Website.ConfigPath);
			paths.Add(bag[Properties.AppConfigPath]);
			paths.Add(bag[Properties.ConnstrConfigPath]);
			paths.AddRange(DatabaseStructureCreation.ScriptPaths(bag));
			foreach (string path in paths)
			{
				// File.Exists is false for a null path, so a key missing from the bag fails here
				// too.
				if (!File.Exists(path))
				{
					throw new ApplicationException(String.Format("A file the installation needs is missing: {0}", path));
				}
			}
		}

		public void Undo(IDictionary bag)
		{
		}
	}
}
