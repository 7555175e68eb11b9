/*
 * Reads license details from an entry into a plain data object. ReadLicense throws when the entry
 * is not available. Otherwise it gets a table of values under an embedded key and copies the
 * issuer, product name, version and edition as strings. The machine count is parsed from text and
 * falls back to an embedded default.
 */
using System.Collections;

namespace InstanceHolders
{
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

        internal static LicenseInfo ReadLicense(ILicenseEntry entry)
        {
            LicenseInfo licenseInfo = new LicenseInfo();
            // The exception reaches Activation's callers, and they all catch it.
            if (!entry.IsAvailable)
            {
                throw Holder073.CreateException(EmbeddedStringReader.ReadString(30009));
            }
            Hashtable values = entry.GetValues(EmbeddedStringReader.ReadString(30048));
            // The string casts throw if a stored value is some other type, while a null value
            // passes through as null.
            licenseInfo.TokenIssuer = (string)Singleton143.GetValue(values, EmbeddedStringReader.ReadString(30051));
            licenseInfo.ProductName = (string)Singleton143.GetValue(values, EmbeddedStringReader.ReadString(30078));
            licenseInfo.ProductVersion = (string)Singleton143.GetValue(values, EmbeddedStringReader.ReadString(30101));
            licenseInfo.ProductEdition = (string)Singleton143.GetValue(values, EmbeddedStringReader.ReadString(30130));
            string machines = (string)Singleton143.GetValue(values, EmbeddedStringReader.ReadString(30159));
            int count = 0;
            // If the count text fails to parse, the embedded default is used instead of zero.
            if (InstanceHolder0414.TryParse(machines, ref count))
            {
                licenseInfo.MaximumNumberOfMachines = count;
            }
            else
            {
                licenseInfo.MaximumNumberOfMachines = EmbeddedBinaryReader.ReadInt32(5572);
            }
            return licenseInfo;
        }
    }
}
