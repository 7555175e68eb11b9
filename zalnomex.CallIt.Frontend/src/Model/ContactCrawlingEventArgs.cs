/*
 * Carries the phone number being crawled as event data; the number is set in the constructor and
 * can only be read from outside the class.
 */
using System;

namespace zalnomex.CallIt.Frontend.Model
{
    public class ContactCrawlingEventArgs : EventArgs
    {
        private string crawledPhoneNumber;

        public ContactCrawlingEventArgs(string crawledPhoneNumber)
        {
            CrawledPhoneNumber = crawledPhoneNumber;
        }

        public string CrawledPhoneNumber
        {
            get { return crawledPhoneNumber; }
            private set { crawledPhoneNumber = value; }
        }
    }
}
