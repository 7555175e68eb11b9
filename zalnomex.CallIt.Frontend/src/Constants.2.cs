/*
 * Holds the application identifier and the fixed web addresses the frontend uses for update
 * checks, update download, upgrade, purchase and the product page.
 */
using System;

namespace zalnomex.CallIt.Frontend
{
    public static class Constants
    {
        #region ApplicationIdentifiers

        /// <summary>
        /// A compile-time const, so assemblies that reference it embed its value when they are
        /// compiled.
        /// </summary>
        public const String ApplicationIdentifier = "zalnomex.CallIt";

        #endregion
        #region URLs

        /// <summary>
        /// Built once in the static initializer; the query string names the application and fixes
        /// each request's purpose.
        /// </summary>
        public static readonly Uri Url_UpdateCheck = new Uri("http://zalrotro.eu/zalrotro.eu/versioncheck.ashx?application=zalnomex.CallIt");
        public static readonly Uri Url_Update = new Uri("http://zalrotro.eu/zalrotro.eu/download.ashx?application=zalnomex.CallIt&version=2.0");
        public static readonly Uri Url_Upgrade = new Uri("http://zalrotro.eu/zalrotro.eu/upgrade.ashx?to=CallItProfessionalEdition&channel=zalnomex.CallIt");
        public static readonly Uri Url_Buy = new Uri("http://zalrotro.eu/zalrotro.eu/buy.ashx?product=CallIt&channel=zalnomex.CallIt");
        public static readonly Uri Url_CallIt = new Uri("http://zalrotro.eu/callit.aspx");

        #endregion
    }
}
