using System;

namespace CommunityServerInstall.WebApplicationInstaller.Helpers
{
	/// <summary>
	/// The kinds of site that the installation can set up.
	/// </summary>
	public class SiteConfig
	{
		public enum ConfigType
		{
			Default,
			SingleBlog,
			ForumOnly,
			BlogOnly,
		}
	}
}
