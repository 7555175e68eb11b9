/*
 * Carries one contact found by crawling: the crawler profile used, plus phone number, name,
 * street, zip code and city as plain strings.
 */
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Crawler
{
    public class ContactCrawlerResult
    {
        #region Properties

        public ContactCrawlerProfile CrawlerProfile { get; set; }

        public string PhoneNumber { get; set; }

        public string Name { get; set; }

        public string Street { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        #endregion
    }
}
