using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Crawler
{
    /// <summary>
    /// Definiert ein Crawler-Ergebnis.
    /// </summary>
    public class ContactCrawlerResult
    {
        /// <summary>
        /// Die Anruferkennung, aus deren Profil, die Daten ermittelt wurden.
        /// </summary>
        public ContactCrawlerProfile CrawlerProfile { get; set; }

        /// <summary>
        /// Die Telefonnummer.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Strasse.
        /// </summary>
        public string Street { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Stadt oder Gemeinde.
        /// </summary>
        public string City { get; set; }
    }
}
