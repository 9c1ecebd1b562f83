/*
 * Classifies the running OS: GetOsVersion returns Win2003 only for an NT platform reporting
 * version 5.2, else Other.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Helpers
{
	/// <summary>
	/// Tells which Windows the wizard runs on.
	/// </summary>
	public class OsVersion
	{
		public enum Version
		{
			Other,
			Win2003,
		}

		public static Version GetOsVersion()
		{
			OperatingSystem system = Environment.OSVersion;
			// Both numbers must match, so 5.1 or 6.2 returns Other.
			if (system.Platform == PlatformID.Win32NT && system.Version.Major == 5 && system.Version.Minor == 2)
			{
				return Version.Win2003;
			}
			return Version.Other;
		}
	}
}
