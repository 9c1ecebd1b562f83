/*
 * Sets up the web application in IIS in one of three ways, picked by two bag flags; creating a
 * site wins over using a root. Undo goes down the same branch with the same flags. When a site is
 * created, Do writes its id and URL back to the bag. Undo relies on previousRootPath, so it must
 * run on the instance whose Do ran.
 */
using System;
using System.Collections;

using CommunityServerInstall.WebApplicationInstaller.Resources;
using CommunityServerInstall.WebApplicationInstaller.Helpers;

namespace CommunityServerInstall.WebApplicationInstaller.Actions
{
	/// <summary>
	/// Sets up the web application in IIS: a new site, the root of a site, or an application in a site.
	/// </summary>
	public class WebSiteInstall : IAction
	{
		private string previousRootPath;

		public void Do(IDictionary bag)
		{
			string WebPath = (string)bag[Properties.WebApplicationPath];

			if ((bool)bag[Properties.WebApplicationCreateSite])
			{
				Website website = Website.CreateSite((string)bag[Properties.WebApplicationSiteName], WebPath);
				// Undo later reads this id to remove the new site.
				bag[Properties.WebApplicationID] = website.id;
				bag[Properties.WebApplicationURL] = website.CalculatePath(String.Empty);
			}
			else if ((bool)bag[Properties.WebApplicationUseRoot])
			{
				// The value SetRootPath returns is kept so Undo can hand it back to SetRootPath.
				previousRootPath = Website.SetRootPath((int)bag[Properties.WebApplicationID], WebPath);
			}
			else
			{
				Website.AddApplication((int)bag[Properties.WebApplicationID], (string)bag[Properties.WebApplicationName], WebPath);
			}
		}

		public void Undo(IDictionary bag)
		{
			int Id = (int)bag[Properties.WebApplicationID];

			if ((bool)bag[Properties.WebApplicationCreateSite])
			{
				Website.RemoveSite(Id);
			}
			else if ((bool)bag[Properties.WebApplicationUseRoot])
			{
				// If Do never ran on this instance, previousRootPath is still null here.
				Website.SetRootPath(Id, previousRootPath);
			}
			else
			{
				Website.RemoveApplication(Id, (string)bag[Properties.WebApplicationName]);
			}
		}
	}
}
