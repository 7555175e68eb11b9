/*
 * Validates license keys through LicenseClient and keeps the edition and expiry of the last
 * refreshed license. The static constructor reads the expected issuer, product name, version,
 * client id and service URL from ResourceStrings once, and every method then builds its own
 * LicenseClient. ValidateLicense is the shared gate, and callers go ahead only when it returns
 * Level.Level6. That value requires no client flags and a matching issuer, product name and
 * version as read through LicenseInfo.BuildLicenseInfo. Each internal method catches every
 * exception and returns a fallback value instead of throwing.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Holders
{
	internal static class LicenseChecker
	{
		[DebuggerStepThrough]
		[DebuggerNonUserCode]
		static LicenseChecker()
		{
			ExpectedIssuer = ResourceStrings.GetString(29419);
			ExpectedProductName = ResourceStrings.GetString(29440);
			ClientId = ResourceStrings.GetString(29449);
			ServiceUrl = ResourceStrings.GetString(29538);
			ExpectedVersion = ResourceStrings.GetString(17812);
			// Holds the resource default until a successful TryRefreshLicense replaces it with the
			// client's expiration.
			validUntil = ResourceStrings.GetString(29908);
			// Stays empty until TryRefreshLicense succeeds, so LicensedEdition reads as an empty
			// string before then.
			licensedEdition = "";
		}

		internal static string LicensedEdition
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return licensedEdition;
			}
		}

		/// <summary>
		/// After a refresh this is the Expiration number as decimal text, for example 1700000000
		/// becomes "1700000000".
		/// </summary>
		internal static string ValidUntil
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return validUntil;
			}
		}

		/// <summary>
		/// Returns the machine count stored in the license for this key and client id. Any failure
		/// yields 1, which is also BuildLicenseInfo's default, so callers cannot tell an error from
		/// a one-machine license.
		/// </summary>
		[DebuggerNonUserCode]
		[DebuggerStepThrough]
		internal static int ActivateLicense(string licenseKey)
		{
			int result;
			try
			{
				var client = new LicenseClient(ValueKind.Two, ServiceUrl);
				client.ClientId = ClientId;
				client.LicenseKey = licenseKey;
				var info = LicenseInfo.BuildLicenseInfo(client);
				result = info.MaximumNumberOfMachines;
			}
			catch
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Loads a stored key with TryLoad and updates the cached edition and expiry only when that
		/// key reaches Level6. In every other case it returns false and leaves the cached values
		/// unchanged.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerNonUserCode]
		internal static bool TryRefreshLicense()
		{
			bool result;
			try
			{
				var client = new LicenseClient(ValueKind.Two, ServiceUrl);
				client.ClientId = ClientId;
				bool loaded = client.TryLoad();
				if (loaded)
				{
					var level = ValidateLicense(client.LicenseKey);
					bool valid = level == Level.Level6;
					if (valid)
					{
						var info = LicenseInfo.BuildLicenseInfo(client);
						licensedEdition = info.ProductEdition;
						long expiration = client.Expiration;
						validUntil = expiration.ToString();
						result = true;
						return result;
					}
				}
				result = false;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Calls TrySave only for a key that reaches Level6. Failures are swallowed, so the caller
		/// gets no signal either way.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerNonUserCode]
		internal static void ReleaseLicense(string licenseKey)
		{
			try
			{
				var client = new LicenseClient(ValueKind.Two, ServiceUrl);
				client.ClientId = ClientId;
				client.LicenseKey = licenseKey;
				var level = ValidateLicense(licenseKey);
				bool valid = level == Level.Level6;
				if (valid)
				{
					client.TrySave();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Any non-Level6 result from ValidateLicense is passed through unchanged. A valid key
		/// whose edition differs from the one requested gives Level4, and an exception gives
		/// Level0.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerNonUserCode]
		internal static Level ValidateProduct(string licenseKey, string edition)
		{
			Level result;
			try
			{
				var level = ValidateLicense(licenseKey);
				bool invalid = level != Level.Level6;
				if (invalid)
				{
					result = level;
				}
				else
				{
					LicenseClient client = new LicenseClient(ServiceUrl);
					client.LicenseKey = licenseKey;
					var info = LicenseInfo.BuildLicenseInfo(client);
					bool editionMatches = info.ProductEdition == edition;
					if (editionMatches)
					{
						result = Level.Level6;
					}
					else
					{
						result = Level.Level4;
					}
				}
			}
			catch
			{
				result = Level.Level0;
			}
			return result;
		}

		/// <summary>
		/// Flags are checked before any field. Flags equal to exactly Option16 give Level5, and any
		/// other non-None value gives Level0. With no flags, the first mismatch decides the result:
		/// issuer gives Level1, product name gives Level2 and version gives Level3.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerNonUserCode]
		private static Level ValidateLicense(string licenseKey)
		{
			Level result;
			try
			{
				var client = new LicenseClient(ServiceUrl);
				client.LicenseKey = licenseKey;
				bool noFlags = client.Flags == FeatureFlags.None;
				if (!noFlags)
				{
					bool optionSet = client.Flags == FeatureFlags.Option16;
					if (optionSet)
					{
						result = Level.Level5;
						return result;
					}
					result = Level.Level0;
				}
				else
				{
					var info = LicenseInfo.BuildLicenseInfo(client);
					// These are ordinal string comparisons, so a null field read from the settings
					// never matches a non-null expected value.
					bool issuerMatches = info.TokenIssuer == ExpectedIssuer;
					if (issuerMatches)
					{
						bool productMatches = info.ProductName == ExpectedProductName;
						if (productMatches)
						{
							bool versionMatches = info.ProductVersion == ExpectedVersion;
							if (versionMatches)
							{
								bool otherVersion = ExpectedVersion != ResourceStrings.GetString(29408);
								if (otherVersion)
								{
									bool stateFailed = !client.CheckLicenseState();
									if (stateFailed)
									{
										result = Level.Level6;
										return result;
									}
									result = Level.Level0;
									return result;
								}
								else
								{
									bool stateOk = client.CheckLicenseState();
									if (stateOk)
									{
										result = Level.Level6;
										return result;
									}
									result = Level.Level0;
									return result;
								}
							}
							else
							{
								result = Level.Level3;
							}
						}
						else
						{
							result = Level.Level2;
						}
					}
					else
					{
						result = Level.Level1;
					}
				}
			}
			catch
			{
				result = Level.Level0;
			}
			return result;
		}

		private static readonly string ExpectedIssuer;

		private static readonly string ExpectedProductName;

		/// <summary>
		/// Unlike the issuer and product name, this field and ExpectedVersion are not readonly.
		/// Assigning them changes the result of every later call.
		/// </summary>
		internal static string ClientId;

		internal static readonly string ServiceUrl;

		internal static string ExpectedVersion;

		private static string licensedEdition;

		private static string validUntil;
	}

	internal sealed class LicenseInfo
	{
		public LicenseInfo()
		{
		}

		public string TokenIssuer { get; set; }

		public string ProductEdition { get; set; }

		public string ProductName { get; set; }

		public string ProductVersion { get; set; }

		public int MaximumNumberOfMachines { get; set; }

		/// <summary>
		/// Throws when the client holds no data. Otherwise it reads each field from the parsed
		/// settings by key, and a missing key gives null. The machine count falls back to 1 when it
		/// is absent or not an integer: "5" gives 5, while "five" or null give 1.
		/// </summary>
		internal static LicenseInfo BuildLicenseInfo(LicenseClient client)
		{
			LicenseInfo info = new LicenseInfo();
			if (!client.HasData)
			{
				throw new Exception(ResourceStrings.GetString(29911));
			}
			Hashtable settings = client.ParseSettings(ResourceStrings.GetString(29950));
			info.TokenIssuer = (string)settings[ResourceStrings.GetString(29953)];
			info.ProductEdition = (string)settings[ResourceStrings.GetString(29980)];
			info.ProductName = (string)settings[ResourceStrings.GetString(30003)];
			info.ProductVersion = (string)settings[ResourceStrings.GetString(30032)];
			string machines = (string)settings[ResourceStrings.GetString(30061)];
			int machineCount;
			if (int.TryParse(machines, out machineCount))
			{
				info.MaximumNumberOfMachines = machineCount;
			}
			else
			{
				info.MaximumNumberOfMachines = 1;
			}
			return info;
		}
	}
}
