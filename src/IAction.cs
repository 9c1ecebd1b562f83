using System;
using System.Collections;

namespace CommunityServerInstall.WebApplicationInstaller
{
	/// <summary>
	/// One step of the installation, run by InstallerController on the state bag.
	/// </summary>
	public interface IAction
	{
		void Do(IDictionary bag);
		void Undo(IDictionary bag);
	}
}
