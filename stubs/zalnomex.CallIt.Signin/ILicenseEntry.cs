// Stands in for the licence-service client entry of zalnomex.CallIt.Signin: no server is reachable, so every check refuses.
namespace InstanceHolders
{
    using System;
    using System.Collections;

    public class ILicenseEntry
    {
        public const int StateUnreachable = -1;

        public ILicenseEntry(string productCode)
        {
            ProductCode = productCode;
        }

        public ILicenseEntry(Enum level, string productCode)
            : this(productCode)
        {
            Level = level;
        }

        public Enum Level { get; private set; }

        public string ProductCode { get; private set; }

        public string DeviceKey { get; set; }

        public string LicenseKey { get; set; }

        public long TicksExpire
        {
            get { return 0L; }
        }

        public int State
        {
            get { return StateUnreachable; }
        }

        public bool IsAvailable
        {
            get { return false; }
        }

        public bool ActivityIsValid()
        {
            return false;
        }

        public bool SendLicensingKeepAlive()
        {
            return false;
        }

        public void Deactivate()
        {
        }

        public Hashtable GetValues(string section)
        {
            throw new InvalidOperationException("The licence service is not available.");
        }
    }
}
