using System;
using System.ComponentModel;

namespace CommunityServerInstall.WebApplicationInstaller.Helpers
{
	/// <summary>
	/// Opens a URL or a file with the desktop's handler.
	/// </summary>
	public class Process
	{
		public static void LaunchProcess(string target)
		{
			try
			{
				System.Diagnostics.Process.Start(target);
			}
			catch (Win32Exception)
			{
				// Where the shell can't open it (Mono on Linux), the desktop's own opener does.
				System.Diagnostics.Process.Start("xdg-open", "\"" + target + "\"");
			}
		}
	}
}
