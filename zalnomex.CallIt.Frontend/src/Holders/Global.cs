/*
 * Supplies component licenses from a static cache of license clients keyed by type. At design time
 * GetLicense uses the cached client and records its key in the license context. At run time it
 * takes the key saved in the context or, failing that, searches registered assemblies for embedded
 * license resources. Each result is wrapped in a WrappedLicense, whose key and disposal forward to
 * the shared client, and any exception yields null.
 */
namespace Holders
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;

	[System.Runtime.InteropServices.ComVisible(false)]
	internal sealed class WrappedLicense : License
	{
		#region Fields

		private LicenseClient client;

		#endregion

		#region Constructors

		public WrappedLicense(LicenseClient client)
		{
			this.client = client;
		}

		#endregion

		#region Overriden Methods

		public override string LicenseKey
		{
			get { return this.client.LicenseKey; }
		}

		/// <summary>
		/// Disposes the client that is still held in the provider's cache.
		/// </summary>
		public override void Dispose()
		{
			this.client.Dispose();
		}

		#endregion

		#region Properties

		public LicenseClient Client
		{
			get { return this.client; }
		}

		#endregion
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	internal sealed class CachingLicenseProvider : LicenseProvider
	{
		#region Fields

		/// <summary>
		/// Maps a component Type to its LicenseClient; static, so shared by all provider instances.
		/// </summary>
		internal static Hashtable licenseTypes = new Hashtable();
		/// <summary>
		/// Assemblies scanned at run time in the order added; the same assembly can be added more
		/// than once.
		/// </summary>
		internal static ArrayList assemblies = new ArrayList();

		#endregion

		#region Methods

		public static void AddAssembly(Assembly assembly)
		{
			int index = CachingLicenseProvider.assemblies.Add(assembly);
		}

		public static void AddLicense(Type type, LicenseClient client)
		{
			// Replaces any earlier client for the same type.
			CachingLicenseProvider.licenseTypes[type] = client;
		}

		public static LicenseClient FindCachedLicense(Type type)
		{
			return CachingLicenseProvider.licenseTypes[type] as LicenseClient;
		}

		#endregion

		#region Overriden Methods

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				LicenseClient licenseProvider = null;
				licenseProvider = CachingLicenseProvider.licenseTypes[type] as LicenseClient;

                if (context.UsageMode == LicenseUsageMode.Designtime)
                {
                    if (licenseProvider == null)
                    {
                        // With no registered client there is no license at design time.
                        return null;
                    }

                    if (string.IsNullOrEmpty(licenseProvider.LicenseKey))
                    {
                        licenseProvider.TryLoad();
                    }

                    // The key saved into the context is what the run-time path later reads back
                    // with GetSavedLicenseKey.
                    string licenseKey = licenseProvider.IsFileLicense ? licenseProvider.Decrypt() : licenseProvider.LicenseKey;
                    context.SetSavedLicenseKey(type, licenseKey);
                    return new WrappedLicense(licenseProvider);
                }

                string savedLicense = context.GetSavedLicenseKey(type, null);

                if (!string.IsNullOrEmpty(savedLicense))
                {
                    // If no client was registered for the type, this throws, the catch below
                    // swallows it and the method returns null.
                    licenseProvider.LicenseKey = savedLicense;
                }
                else
                {
                    foreach (Assembly assembly in assemblies)
                    {
                        foreach (string resName in assembly.GetManifestResourceNames())
                        {
                            // The suffix match ignores case.
                            if (resName.ToLower().EndsWith(".radlicense"))
                            {
                                System.IO.Stream stream = assembly.GetManifestResourceStream(resName);
                                if (stream != null)
                                {
                                    IFormatter formater = new BinaryFormatter();
                                    // Each resource must deserialize to an object array whose
                                    // second element is a Hashtable from type full name to key;
                                    // anything else throws and ends in null.
                                    object[] licenses = formater.Deserialize(stream) as object[];
                                    stream.Close();
                                    if (licenses != null)
                                    {
                                        Hashtable hashTable = licenses[1] as Hashtable;
                                        savedLicense = hashTable[type.FullName] as string;
                                        if (!string.IsNullOrEmpty(savedLicense))
                                        {
                                            // The loops do not stop at a match, so a key found in
                                            // a later resource overwrites an earlier one.
                                            licenseProvider.LicenseKey = savedLicense;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Returned even when no key was found, leaving the client's key as it was.
                return new WrappedLicense(licenseProvider);
            }
            catch
            {
            }
            return null;
        }

        #endregion
    }
}
