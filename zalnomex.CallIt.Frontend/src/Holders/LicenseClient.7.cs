namespace Holders
{
	using System;
	using System.IO;
	using Microsoft.Win32;
	
	internal sealed partial class LicenseClient
	{
		/// <summary>
		/// Implements 'KeyExists' method
		/// </summary>
		/// <param name="guidRegKeyName"></param>
		/// <returns></returns>
		public bool KeyExists(string guidRegKeyName)
		{
			try
			{
				Microsoft.Win32.RegistryKey registryKey;
				registryKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(ResourceStrings.GetString(150945) + guidRegKeyName);
				if (registryKey != null)
				{
					registryKey.Close();
					return true;
				}

			}
			catch
			{}
			
			try
			{
				Microsoft.Win32.RegistryKey registryKey2;
				registryKey2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ResourceStrings.GetString(150958) + guidRegKeyName);
				if (registryKey2 != null)
				{
					registryKey2.Close();
					return true;
				}

			}
			catch{}
			return false;
		}
		
		/// <summary>
		/// Implements 'Verify' method
		/// </summary>
		/// <returns></returns>
		public bool Verify()
		{
			try
			{
				this.SetRegKeyName();
				return Verify(KeyName);
			}
			catch{}
			
			return false;
		}
		
		/// <summary>
		/// Implements 'Verify(string guidRegKeyName)' method
		/// </summary>
		/// <param name="guidRegKeyName"></param>
		/// <returns></returns>
		public bool Verify(string guidRegKeyName)
		{
			bool registry_x86;
			bool registryLocal;
			
			registry_x86 = false;
			registryLocal = false;

			try
			{
				Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(ResourceStrings.GetString(150945) + guidRegKeyName, false);
				registryLocal = true;
			}
			catch
			{}
			
			try
			{
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(ResourceStrings.GetString(150958) + guidRegKeyName, false);
				
				registry_x86 = true;
			}
			catch{}
			
			if (!registryLocal)
			{
				return registry_x86;
			}
			return true;
		}
		
		/// <summary>
		/// Implements 'RunSetupCommand' method
		/// </summary>
		/// <returns></returns>
		public Exception RunSetupCommand()
		{
			Exception ex;
			ex = null;

			try
			{
				string[] subkeys;
				string[] keywords;
				string regvalue;

				subkeys = new string[] {ResourceStrings.GetString(148479)};
				keywords = new string[] {OwnerName};
				regvalue = PostRequest(ResourceStrings.GetString(151005), subkeys, keywords);
			}
			catch(Exception error)
			{
				ex = error;
			}
			return ex;
		}
		
		/// <summary>
		/// Implements 'CheckInstallState' method
		/// </summary>
		/// <returns></returns>
		public bool CheckInstallState()
		{
			string[] keys;
			string[] values;
			string response;
			
			try
			{
				keys = new string[] {ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479)};
				values = new string[] {Protect(Label), GetMachineCode().ToString(), OwnerName};
				
				response = PostRequest(ResourceStrings.GetString(151042), keys, values);
				if (!TextHelper.IsNullOrEmpty(response))
				{
					response = Unprotect(response);
					if (!TextHelper.IsNullOrEmpty(response))
					{
						return bool.Parse(response);
					}
				}
			}
			catch(Exception error)
			{
				SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option1, error);
			}
			return false;
		}
		
		/// <summary>
		/// Implements 'CheckUpdateState' method
		/// </summary>
		/// <returns></returns>
		public bool CheckUpdateState()
		{
			string[] keys;
			string[] values;
			string response;
			
			try
			{
				keys = new string[] {ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479)};
				values = new string[] {Protect(Label), GetMachineCode().ToString(), OwnerName};
				
				response = PostRequest(ResourceStrings.GetString(151069), keys, values);
				if (!TextHelper.IsNullOrEmpty(response))
				{
					response = Unprotect(response);
					if (!TextHelper.IsNullOrEmpty(response))
					{
						return bool.Parse(response);
					}
				}
			}
			catch(Exception error)
			{
				SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option1, error);
			}
			return false;
		}
		
		private bool IsWithinGracePeriod()
		{
			try
			{
				string[] setting_subkeys, datime_subkeys;
				setting_subkeys = new string[] {ResourceStrings.GetString(148479)};
				
				string strLastAcity;
				long lastAcity;
				DateTime lastCollection;
				TimeSpan spend;
				
				datime_subkeys = new string[] {OwnerName}; 
				strLastAcity = PostRequest(ResourceStrings.GetString(151098),
				                                      setting_subkeys, datime_subkeys);
				if (!TextHelper.IsNullOrEmpty(strLastAcity))
				{
					strLastAcity = Unprotect(strLastAcity);
					if (!TextHelper.IsNullOrEmpty(strLastAcity))
					{
						lastAcity = Convert.ToInt64(strLastAcity);
						lastCollection = new DateTime(lastAcity);
						spend = lastCollection.Subtract(DateTime.Now);
						if (Math.Abs(spend.TotalDays) <= 4d)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option4194304, ex);
			}
			return false;
		}
		
		public string RegKeyName
		{
			get { return OwnerName; }
			set
			{
				OwnerName = value;
				if (OwnerName == null) { OwnerName=string.Empty; }
			}
		}
		
		protected internal byte[] ReadLicenseData()
		{
			Microsoft.Win32.RegistryKey regkey = OpenLicenseKey(false);
			try
			{
				if (regkey != null)
				{
					object regValue = regkey.GetValue(null);
					return regValue as byte[];
				}
			}
			finally
			{ if (regkey != null) { regkey.Close(); } }

			return null;
		}
		
		protected internal void WriteLicenseData(byte[] newValue)
		{
			Microsoft.Win32.RegistryKey regkey = OpenLicenseKey(true);
			try
			{ if (regkey != null) { regkey.SetValue(null, newValue); } }
			finally
			{ if (regkey != null) { regkey.Close(); } }
		}
		
		private Microsoft.Win32.RegistryKey OpenLicenseKey(bool isCreating)
		{
			String keyName = TextHelper.NormalizeKey(Label + ResourceStrings.GetString(91966));
			Microsoft.Win32.RegistryKey regkey = null;
			try
			{
				if (isCreating)
				{ regkey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(Path.Combine(ResourceStrings.GetString(150945), keyName, ResourceStrings.GetString(149687))); }
				else { regkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Path.Combine(ResourceStrings.GetString(150945), keyName, ResourceStrings.GetString(149687)), false); }
			}
			catch { }

			if (regkey == null)
			{
				try
				{
					if (isCreating)
					{ regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Path.Combine(ResourceStrings.GetString(150958), keyName, ResourceStrings.GetString(149687))); }
					else { regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Path.Combine(ResourceStrings.GetString(150958), keyName, ResourceStrings.GetString(149687)), false); }
				}
				catch { }
			}
			return regkey;
		}
		
		protected internal byte[] ReadBackupData()
		{
			Microsoft.Win32.RegistryKey regkey = OpenBackupKey(false);
			try
			{
				if (regkey != null)
				{
					object regValue = regkey.GetValue(null);
					return regValue as byte[];
				}
			}
			finally
			{ if (regkey != null) { regkey.Close(); } }

			return null;
		}
		
		protected internal void WriteBackupData(byte[] newValue)
		{
			Microsoft.Win32.RegistryKey regkey = OpenBackupKey(true);
			try
			{ if (regkey != null) { regkey.SetValue(null, newValue); } }
			finally
			{ if (regkey != null) { regkey.Close(); } }
		}
		
		private Microsoft.Win32.RegistryKey OpenBackupKey(bool isCreating)
		{
			String keyName = TextHelper.NormalizeKey(Label);
			Microsoft.Win32.RegistryKey regkey = null;
			try
			{
				if (isCreating)
				{ regkey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(Path.Combine(ResourceStrings.GetString(150945), keyName, ResourceStrings.GetString(149687))); }
				else { regkey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Path.Combine(ResourceStrings.GetString(150945), keyName, ResourceStrings.GetString(149687)), false); }
			}
			catch { }

			if (regkey == null)
			{
				if (isCreating)
				{ regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Path.Combine(ResourceStrings.GetString(150958), keyName, ResourceStrings.GetString(149687))); }
				else { regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Path.Combine(ResourceStrings.GetString(150958), keyName, ResourceStrings.GetString(149687)), false); }
			}
			return regkey;
		}
		
		public string BinaryLocation
		{
			get { bool trial = ActivateLicense(); return ActivationToken; }
			set
			{
				if (!CanChangeAutoUpdate)
				{
					throw new NotSupportedException(ResourceStrings.GetString(146663));
				}
				ActivationToken = value;
				if (ActivationToken != null)
				{
					if (ActivationToken.Length>0)
					{
						Flags |= Options.Option4194304;
						return;
					}
				}
				Flags &= ~Options.Option4194304;
			}
		}
		
		public bool HasActivationToken
		{
			get { bool trial = ActivateLicense();
				return (Flags & Options.Option4194304) != 0; }
		}

		public bool Legations
		{
			get { bool trial = ActivateLicense();
				return (Flags & Options.Option16777216) != 0; }
			set
			{
				if (!CanChangeAutoUpdate)
				{
					throw new NotSupportedException(ResourceStrings.GetString(146663));
				}
				if (value)
				{
					Flags |= Options.Option16777216;
					return;
				}
				Flags &= ~Options.Option16777216;
			}
		}

		public bool PeriodExpiration
		{
			get {bool trial = ActivateLicense();
				return (Flags & Options.Option33554432) != 0; }
		}
	}
}
