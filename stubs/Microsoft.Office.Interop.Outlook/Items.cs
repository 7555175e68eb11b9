// Stand-in for Outlook's item types (ContactItem, JournalItem, MailItem, Links): kept in their folder's Items once saved.
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public abstract class OutlookItem
    {
        private MAPIFolder folder;

        public string EntryID { get; private set; }

        public string Subject { get; set; }

        public string Categories { get; set; }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        internal static OutlookItem Create(OlItemType itemType, MAPIFolder folder)
        {
            OutlookItem item;
            switch (itemType)
            {
                case OlItemType.olContactItem:
                    item = new ContactItem();
                    break;
                case OlItemType.olJournalItem:
                    item = new JournalItem();
                    break;
                case OlItemType.olMailItem:
                    item = new MailItem();
                    break;
                default:
                    throw new COMException("Unsupported item type " + itemType);
            }
            item.folder = folder;
            return item;
        }

        public virtual void Save()
        {
            if (EntryID == null)
            {
                EntryID = NewId();
                folder.Items.List.Add(this);
            }
        }

        public void Delete()
        {
            folder.Items.List.Remove(this);
        }

        public void Display(object modal = null)
        {
            folder.Session.Application.Open(this);
        }
    }

    public class ContactItem : OutlookItem
    {
        public ContactItem()
        {
            Birthday = new DateTime(4501, 1, 1);
        }

        public string FileAs { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string HomeAddressStreet { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string BusinessAddressCity { get; set; }
        public string HomeAddressCity { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string ISDNNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherFaxNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string TTYTDDTelephoneNumber { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public DateTime Birthday { get; set; }

        public override void Save()
        {
            if (string.IsNullOrEmpty(FileAs))
            {
                FileAs = string.IsNullOrEmpty(LastName) ? (FirstName ?? CompanyName) : (string.IsNullOrEmpty(FirstName) ? LastName : LastName + ", " + FirstName);
            }
            base.Save();
        }
    }

    public class JournalItem : OutlookItem
    {
        public string Type { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public Links Links { get; } = new Links();
    }

    public class MailItem : OutlookItem
    {
        public string To { get; set; }
        public string Body { get; set; }
    }

    public class Links
    {
        private readonly List<Link> links = new List<Link>();

        public Link Add(object item)
        {
            var link = new Link(item);
            links.Add(link);
            return link;
        }
    }

    public class Link
    {
        private readonly object item;

        internal Link(object item)
        {
            this.item = item;
        }
    }
}
