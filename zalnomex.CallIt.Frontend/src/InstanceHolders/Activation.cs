/*
 * Holds the product's license activation state as static data shared by every caller. TryActivate
 * builds a license entry for this device, checks that the stored activity is valid, and runs
 * CheckState on the entry's key. Only when that state matches a configured level does it read the
 * license and fill Issuer, LicenseType and ExpireDate. CheckState checks the license's product
 * name, version and edition against embedded values and sends a keep-alive, and Deactivate and
 * CheckTokenIssuer both call it first. Every method catches exceptions and returns a fallback
 * value read from embedded data.
 */
using Holders;

namespace InstanceHolders
{
    internal static class Activation
    {
        /// <summary>
        /// CheckState requires the license's product name and version to equal these two values
        /// exactly.
        /// </summary>
        private static readonly string kRealProductName = EmbeddedStringReader.ReadString(29496);
        private static readonly string kRealProductVersion = EmbeddedStringReader.ReadString(29517);
        /// <summary>
        /// ClientId is writable and becomes the DeviceKey in GetMaximumMachines, TryActivate and
        /// Deactivate, so changing it affects every later call.
        /// </summary>
        internal static string ClientId = EmbeddedStringReader.ReadString(29526);
        internal static readonly string ProductCode = EmbeddedStringReader.ReadString(29615);
        /// <summary>
        /// Writable; CheckState requires the license edition to equal it, and compares it again to
        /// choose between two keep-alive branches.
        /// </summary>
        internal static string ExpectedProductEdition = EmbeddedStringReader.ReadString(29985);
        /// <summary>
        /// The issuer stays empty, and the expiry keeps its embedded default, until TryActivate
        /// succeeds and overwrites both.
        /// </summary>
        private static string LicensingIssuer = "";
        private static string LicensingExpire = EmbeddedStringReader.ReadString(30006);

        internal static string Issuer
        {
            get { return LicensingIssuer; }
        }

        internal static string ExpireDate
        {
            get { return LicensingExpire; }
        }

        internal static string VersionText
        {
            // Comes from the assembly's own version, not from the license.
            get { return typeof(Activation).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Keeps its default until a successful TryActivate sets it.
        /// </summary>
        internal static LicenseType LicenseType { get; private set; }

        internal static System.TimeSpan TrialTimeLeft { get; private set; }

        /// <summary>
        /// Reads the license for the given key on this device; any exception, including ReadLicense
        /// throwing for an unavailable entry, falls through to the embedded count below.
        /// </summary>
        internal static int GetMaximumMachines(string licenseKey)
        {
            try
            {
                ILicenseEntry entry = new ILicenseEntry((LevelKind)EmbeddedBinaryReader.ReadInt32(5476), ProductCode);
                entry.DeviceKey = ClientId;
                entry.LicenseKey = licenseKey;
                LicenseInfo licenseInfo = LicenseInfo.ReadLicense(entry);
                return licenseInfo.MaximumNumberOfMachines;
            }
            catch { }
            return EmbeddedBinaryReader.ReadInt32(5480);
        }

        internal static bool TryActivate()
        {
            try
            {
                ILicenseEntry entry = new ILicenseEntry((LevelKind)EmbeddedBinaryReader.ReadInt32(5484), ProductCode);
                entry.DeviceKey = ClientId;
                // If the stored activity is invalid, CheckState is skipped and the embedded result
                // below is returned.
                bool activityIsValid = entry.ActivityIsValid();
                if (activityIsValid)
                {
                    // Uses the key the entry already holds, since TryActivate takes no key
                    // argument.
                    Level state = CheckState(entry.LicenseKey);
                    if ((int)state == EmbeddedBinaryReader.ReadInt32(5488))
                    {
                        LicenseInfo licenseInfo = LicenseInfo.ReadLicense(entry);
                        LicensingIssuer = licenseInfo.TokenIssuer;
                        LicenseType type;
                        // A null or unparseable edition gives LicenseType.None.
                        LicenseType = System.Enum.TryParse(licenseInfo.ProductEdition, out type) ? type : LicenseType.None;
                        long ticks = entry.TicksExpire;
                        // If this conversion throws, the issuer and type are already updated while
                        // the expiry keeps its old value.
                        LicensingExpire = SharedHolder123.TicksToDateTimeString(ref ticks);
                        return EmbeddedBinaryReader.ReadInt32(5492) != 0;
                    }
                }
                return EmbeddedBinaryReader.ReadInt32(5496) != 0;
            }
            catch
            {
                return EmbeddedBinaryReader.ReadInt32(5500) != 0;
            }
        }

        /// <summary>
        /// Deactivates only when CheckState reports the expected level; failures are swallowed, so
        /// callers cannot tell whether deactivation happened.
        /// </summary>
        internal static void Deactivate(string licenseKey)
        {
            try
            {
                ILicenseEntry entry = new ILicenseEntry((LevelKind)EmbeddedBinaryReader.ReadInt32(5504), ProductCode);
                entry.DeviceKey = ClientId;
                entry.LicenseKey = licenseKey;
                Level state = CheckState(licenseKey);
                if ((int)state == EmbeddedBinaryReader.ReadInt32(5508))
                {
                    entry.Deactivate();
                }
            }
            catch { }
        }

        /// <summary>
        /// Any state other than the expected one is returned unchanged, so callers see exactly
        /// which CheckState check failed.
        /// </summary>
        internal static Level CheckTokenIssuer(string licenseKey, string tokenIssuer)
        {
            try
            {
                Level state = CheckState(licenseKey);
                if ((int)state != EmbeddedBinaryReader.ReadInt32(5512))
                {
                    return state;
                }
                // This entry has no DeviceKey, so only the key's own license data is read.
                ILicenseEntry entry = new ILicenseEntry(ProductCode);
                entry.LicenseKey = licenseKey;
                LicenseInfo licenseInfo = LicenseInfo.ReadLicense(entry);
                if (SentinelBx.AreEqual(licenseInfo.TokenIssuer, tokenIssuer))
                {
                    return (Level)EmbeddedBinaryReader.ReadInt32(5516);
                }
                return (Level)EmbeddedBinaryReader.ReadInt32(5520);
            }
            catch
            {
                return (Level)EmbeddedBinaryReader.ReadInt32(5524);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: entry state, then name, version and edition, and each
        /// failed check returns its own level. Each call sends a keep-alive when the first checks
        /// pass.
        /// </summary>
        private static Level CheckState(string licenseKey)
        {
            try
            {
                ILicenseEntry entry = new ILicenseEntry(ProductCode);
                entry.LicenseKey = licenseKey;
                if ((int)entry.State == 0)
                {
                    LicenseInfo licenseInfo = LicenseInfo.ReadLicense(entry);
                    if (SentinelBx.AreEqual(licenseInfo.ProductName, kRealProductName))
                    {
                        if (SentinelBx.AreEqual(licenseInfo.ProductVersion, kRealProductVersion))
                        {
                            if (SentinelBx.AreEqual(licenseInfo.ProductEdition, ExpectedProductEdition))
                            {
                                // The two branches map keep-alive success and failure to different
                                // levels.
                                if (Marker112.AreEqual(ExpectedProductEdition, EmbeddedStringReader.ReadString(29485)))
                                {
                                    if (!entry.SendLicensingKeepAlive())
                                    {
                                        return (Level)EmbeddedBinaryReader.ReadInt32(5528);
                                    }
                                    return (Level)EmbeddedBinaryReader.ReadInt32(5532);
                                }
                                if (entry.SendLicensingKeepAlive())
                                {
                                    return (Level)EmbeddedBinaryReader.ReadInt32(5536);
                                }
                                return (Level)EmbeddedBinaryReader.ReadInt32(5540);
                            }
                            return (Level)EmbeddedBinaryReader.ReadInt32(5544);
                        }
                        return (Level)EmbeddedBinaryReader.ReadInt32(5548);
                    }
                    return (Level)EmbeddedBinaryReader.ReadInt32(5552);
                }
                // A nonzero state is matched against one embedded value, and any other state gets
                // a separate level.
                if ((int)entry.State == EmbeddedBinaryReader.ReadInt32(5556))
                {
                    return (Level)EmbeddedBinaryReader.ReadInt32(5560);
                }
                return (Level)EmbeddedBinaryReader.ReadInt32(5564);
            }
            catch
            {
                // Exceptions from the entry, ReadLicense or the keep-alive all end here.
                return (Level)EmbeddedBinaryReader.ReadInt32(5568);
            }
        }
    }
}
