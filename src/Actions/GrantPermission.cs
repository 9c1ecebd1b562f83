/*
 * Grants the ASP.NET account change rights on seven folders from the bag. Each folder is created
 * if needed, cacls edits its rights, the tool's output goes to Trace, and a nonzero exit code
 * throws. Folders done before a failure keep their rights, since Undo does nothing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using CommunityServerInstall.WebApplicationInstaller.Resources;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Gives the ASP.NET account change rights on the folders the web application writes to, with cacls.
	/// </summary>
	public class GrantPermission : IAction
	{
		public void Do(IDictionary bag)
		{
			string User = (string)bag[Properties.AspNetUser];

			foreach (string key in new string[] { Properties.BlogsPath, Properties.FilesPath, Properties.SiteFilesPath, Properties.ForumsPath,
				Properties.PhotosPath, Properties.RankImagesPath, Properties.RoleImagesPath })
			{
				string Folder = (string)bag[key];
				Directory.CreateDirectory(Folder);
				// /T covers the folder and all below it, /E edits the rights list instead of
				// replacing it, and /G with :C grants change; the quotes allow spaces in either
				// name.
				ProcessStartInfo info = new ProcessStartInfo("cacls", String.Format("\"{0}\" /T /E /G \"{1}\":C", Folder, User));
				info.UseShellExecute = false;
				info.CreateNoWindow = true;
				info.RedirectStandardOutput = true;
				System.Diagnostics.Process cacls = System.Diagnostics.Process.Start(info);
				// The output is read to its end before waiting, so the tool can't block on a full
				// output buffer.
				string output = cacls.StandardOutput.ReadToEnd();
				cacls.WaitForExit();
				Trace.WriteLine(output.TrimEnd());
				if (cacls.ExitCode != 0)
				{
					throw new ApplicationException(String.Format("Error granting {0} access to {1}: {2}", User, Folder, output));
				}
			}
		}

		public void Undo(IDictionary bag)
		{
		}
	}
}
