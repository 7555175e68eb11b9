/*
 * Launches the separate frontend executable with a call argument for a phone number. StartCall
 * builds the quoted argument, and CallFrontend finds the executable through the registry install
 * path and starts it. Any failure along that path goes to ExceptionHelper and never reaches the
 * caller.
 */
namespace zalnomex.CallIt.Outlook
{
	using System;
	using System.Diagnostics;
	using System.IO;

	using Microsoft.Win32;

	using NLog;

	public static class FrontendAdapter
	{
		private static readonly Logger logger;

		static FrontendAdapter()
		{
			logger = LogManager.GetLogger("FrontendAdapter");
		}

		public static void StartCall(string number)
		{
			// Quotes are removed because the whole argument is wrapped in quotes, so 12"3 becomes
			// "/call:123". A null number leaves nothing after /call:.
			string safeNumber = number == null ? null : number.Replace("\"", string.Empty);
			CallFrontend(string.Format("\"/call:{0}\"", safeNumber));
		}

		private static void CallFrontend(string arguments)
		{
            try
            {
                string installationPath = GetInstallationPath();
                string frontendDir = Path.Combine(installationPath, "Frontend");
                string frontendPath = Path.Combine(frontendDir, "CallIt.exe");

                if (logger.IsEnabled(LogLevel.Trace))
                {
                    logger.Log(LogLevel.Trace, "Starting Frontend at: {0}", frontendPath);
                }

                ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = frontendPath, 
                        Arguments = arguments, 
                        WorkingDirectory = frontendDir
                    };

                // Disposing the Process object only releases the handle, and the started frontend
                // keeps running.
                using (var process = new Process { StartInfo = startInfo })
                {
                    process.Start();
                }
            }
		    catch (Exception ex)
		    {
		        ExceptionHelper.HandleException(ex);
		    }
		}

		private static string GetInstallationPath()
		{
			// Tries the native registry path first, then the 32-bit redirected path under
			// Wow6432Node.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\ExampleVendor\Call It");
			if (key == null)
			{
				key = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\ExampleVendor\Call It");
			}

			if (key == null)
			{
				throw new InvalidOperationException("Couldn't find Registry Key for Installation Path!");
			}

			using (key)
			{
				var installationPath = (string)key.GetValue("InstallationPath");
				return installationPath;
			}
		}
	}
}
