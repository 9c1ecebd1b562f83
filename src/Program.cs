using System;
using System.Windows.Forms;

namespace CommunityServerInstall.WebApplicationInstaller
{
	/// <summary>
	/// Starts the wizard with the exe's folder as its root folder.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(new InstallWizardForm(AppDomain.CurrentDomain.BaseDirectory, 20));
		}
	}
}
