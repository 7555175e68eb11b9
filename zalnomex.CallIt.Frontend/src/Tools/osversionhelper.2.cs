using System;
using Microsoft.Win32;

namespace zalnomex.CallIt.Frontend.Tools
{
	public static class OSVersionHelper
	{
		#region Public static methods

		/// <summary>
		/// Returns <c>true</c>, if the operating system is windows 8 or later.
		/// </summary>
		/// <returns><c>true</c>, if the operating system is windows 8 or later; otherwise <c>false</c>.</returns>
		public static bool IsWindows8OrLater()
		{
			Version version = GetOperatingSystemVersion();
			// Windows 8 reports version 6.2, and later releases report higher values.
			return version >= new Version(6, 2);
		}

		/// <summary>
		/// Returns the operating system version.
		/// </summary>
		/// <returns>The operating system version.</returns>
		public static Version GetOperatingSystemVersion()
		{
			Version osVersion = null;
			RegistryKey localMachine = Registry.LocalMachine;
			// The registry value comes first; Environment.OSVersion is used only when the key is
			// missing or its value is empty or does not parse.
			using (var adapter = localMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
			{
				if (adapter != null)
				{
					var name = adapter.GetValue("CurrentVersion") as string;
					if (!string.IsNullOrEmpty(name))
					{
						Version.TryParse(name, out osVersion);
					}
				}
			}

			if (osVersion == null)
			{
				osVersion = Environment.OSVersion.Version;
			}

			return osVersion;
		}

		#endregion  //  Public static methods
	}
}
