/*
 * Event data carrying a single phone number, set at construction and read-only to handlers.
 */
namespace zalnomex.CallIt.Frontend.Model
{
    #region

    using System;

    #endregion

    public class ContactCrawlingEventArgs : EventArgs
    {
        public ContactCrawlingEventArgs(string crawledPhoneNumber)
        {
            this.CrawledPhoneNumber = crawledPhoneNumber;
        }

        public string CrawledPhoneNumber { get; private set; }
    }
}
