using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using System;
using System.Linq;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.Extensions;
using System.Windows;
using zalnomex.CallIt.Frontend.Outlook;
using Telerik.Windows;
using Telerik.Windows.Controls;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Model
{
    public class ContactManager
    {
        /// <summary>
        /// Lazily get the current contact manager instance.
        /// </summary>
        public static ContactManager Current
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both saw null from each
                // creating an instance. The field is volatile so a reader never sees a reference
                // to a partly built object.
                if (_container == null)
                {
                    lock (_lock)
                    {
                        if (_container == null)
                        {
                            _container = new ContactManager();
                        }
                    }
                }
                return _container;
            }
        }
        /// <summary>
        /// Written only inside the lock in Current; read without the lock.
        /// </summary>
        private static volatile ContactManager _container;
        private static readonly object _lock = new object();


        /// <summary>
        /// Event when a phone number will be searched in the internet
        /// </summary>
        public event EventHandler<ContactCrawlingEventArgs> CrawlingContact;
        /// <summary>
        /// Event when a phone number was crawled from the internet
        /// </summary>
        public event EventHandler<ContactCrawlingEventArgs> CrawledContact;

        /// <summary>
        /// If a phone number doesn't exists in the database,
        /// then the phone number is searched in the internet and
        /// the first result is saved as a new contact.
        /// </summary>
        /// <param name="number"></param>
        public void CrawlContactIfNotExists(string number)
        {
            // first check if we finds the contact in our local database
            if (ExistsPhoneNumber(number))
            {
                return;
            }

            // crawl data from the internet
            OnCrawlingContact(number);
            // The crawl runs asynchronously, so this method returns before any result is stored.
            var crawlContactsAsync = ContactCrawler.Current.CrawlContactsAsync(number);
            crawlContactsAsync.Completed(() =>
            {
                // use the first result from the crawler
                var results = crawlContactsAsync.Result;
                // A null (crawler off or lookup failed) or empty result saves nothing; only the
                // first hit is ever used.
                if (results != null && results.Any())
                {
                    var crawlerResult = results.First();

                    // crawler finished and we have data, so save the contact to the database
                    var contactGuid = Guid.NewGuid();
                    // The new Guid doubles as SyncIdentifier. String.Concat turns a null profile name
                    // into an empty Source instead of null.
                    Contact contact = new Contact
                    {
                        Id = contactGuid,
                        SyncIdentifier = contactGuid.ToString(),
                        Source = String.Concat("", crawlerResult.CrawlerProfile.Name),
                        LastName = crawlerResult.Name,
                        Street = crawlerResult.Street,
                        ZipCode = crawlerResult.ZipCode,
                        City = crawlerResult.City
                    };
                    var phoneNumber = new PhoneNumber
                    {
                        Id = Guid.NewGuid(),
                        Number = PhoneNumberHelper.Normalize(number),
                        NumberType = PhoneNumberType.Business,
                        Contact = contact
                    };

                    // A fresh DataService is used and disposed for this single save; only the
                    // contact is passed to AddEntity.
                    using (var dataService = new DataService())
                    {
                        dataService.AddEntity(contact);
                        dataService.SaveChanges();
                    }
                }

            });
            crawlContactsAsync.Completed(() =>
            {
                OnCrawledContact(number);
            });
        }
        /// <summary>
        /// Creates an new contact without a phone number
        /// </summary>
        public void CreateContact()
        {
            CreateContact((string)null);
        }
        /// <summary>
        /// Creates an new contact with the phone number
        /// </summary>
        /// <param name="phoneNumber"></param>
        public void CreateContact(string phoneNumber)
        {
            var editContact = new EditContactView();
            editContact.CreateContact(phoneNumber, Shared.Database.PhoneNumberType.Business);
            editContact.ShowDialog();
        }
        /// <summary>
        /// Find the first contact by the phone number
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public Contact FindContact(string phoneNumber)
        {
            string number = PhoneNumberHelper.Normalize(phoneNumber);
            // Stored numbers are compared with the normalized form, so only numbers saved
            // normalized will match.
            return DataService.CallItPhoneBook.Contacts.FirstOrDefault(d => d.PhoneNumbers.Any(d1 => d1.Number == number));
        }
        /// <summary>
        /// Checks if the phone number exists in the database
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool ExistsPhoneNumber(string number)
        {
            string normalizedNumber = PhoneNumberHelper.Normalize(number);
            return DataService.CallItPhoneBook.PhoneNumbers.Any(d => d.Number == normalizedNumber);
        }
        /// <summary>
        /// Tries to get the phone number from database and returns it.
        /// If the phone number is not available in our database,
        /// then the phone number will be created and returned.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public PhoneNumber FindPhoneNumber(string number)
        {
            // A matching row is returned as loaded. Otherwise a new PhoneNumber is built that is
            // not added to the database, so this method never returns null.
            string normalizedNumber = PhoneNumberHelper.Normalize(number);
            PhoneNumber phoneNumber = DataService.CallItPhoneBook.PhoneNumbers.FirstOrDefault(d => d.Number == normalizedNumber);
            if (phoneNumber == null)
            {
                phoneNumber = new PhoneNumber();
                phoneNumber.Id = Guid.NewGuid();
                phoneNumber.Number = normalizedNumber;
                phoneNumber.NumberType = PhoneNumberType.Fax;
            }
            return phoneNumber;
        }
        /// <summary>
        /// Searches the phone number in the database and returns the <see cref="PhoneNumber.DisplayName"/>.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public string GetPhoneNumberDisplayName(string number)
        {
            // Null or empty input gives the localized "unknown" text joined to the phone number
            // label by a single space, with no database lookup.
            if (String.IsNullOrEmpty(number))
            {
                LocString locString = new LocString();
                locString.AddString("LOCApplication:Value.Unknown");
                locString.Append(" ");
                locString.AppendDefault("LOCApplication:Value.PhoneNumber");
                return locString.ToString();
            }
            PhoneNumber phoneNumber = FindPhoneNumber(number);
            if (phoneNumber != null)
            {
                return phoneNumber.DisplayName;
            }
            // Returns the raw input as given, not the normalized form.
            return number;
        } 
        /// <summary>
        /// Opens the contact item depending upon the model data
        /// </summary>
        /// <param name="contact"></param>
        /// <param name="showOpenMenu"></param>
        public void OpenContact(Contact contact, bool showOpenMenu = true)
        {
            String contactSource;
            // A contact with a null Source always opens in the built-in editor.
            if ((contactSource = contact.Source) != null)
            {
                // Case-sensitive exact match; any other source value falls through to the built-in
                // editor.
                if (contactSource == "Outlook")
                {
                    if (OutlookManager.Current.IsOutlookAvailable)
                    {
                        if (showOpenMenu)
                        {
                            OpenContactMenu(contact);
                        }
                        else
                        {
                            OpenContactOutlook(contact);
                        }
                        // Falls back to the built-in editor when Outlook is not available, even if
                        // the menu was requested.
                        return;
                    }
                    OpenContactDefault(contact);
                    return;
                }
            }
            OpenContactDefault(contact);
        }
        private void OnCrawledContact(String number)
        {
            // Copy the delegate first so an unsubscribe on another thread between the null check
            // and the call cannot leave a null handler.
            EventHandler<ContactCrawlingEventArgs> handler = CrawledContact;
            if (handler != null)
            {
                handler(this, new ContactCrawlingEventArgs(number));
            }
        }
        private void OnCrawlingContact(String number)
        {
            EventHandler<ContactCrawlingEventArgs> handler = CrawlingContact;
            if (handler != null)
            {
                handler(this, new ContactCrawlingEventArgs(number));
            }
        }
        private void OpenContactOutlook(Contact contact)
        {
            // A false result from OpenContactItem shows a message box; the contact is not opened
            // in the built-in editor instead.
            if (!OutlookManager.Current.OpenContactItem(contact))
            {

                LocString locString = new LocString();
                locString.AddString("LOCApplication:Value.ErrorOutlookIntegration");
                locString.Append("LOCApplication:Value.ErrorOutlookIntegrationMessage");
                locString.AppendDefault("LOCApplication:Value.ErrorOutlookIntegrationMessage");
                String message = locString.ToString();
                locString = new LocString();
                locString.AddString("LOCApplication:Value.ErrorOutlookIntegrationSolution");
                locString.Append("LOCApplication:Value.ErrorOutlookIntegrationSolutionMessage");
                locString.AppendDefault("LOCApplication:Value.ErrorOutlookIntegrationSolutionMessage");
                // MessageBox.Show takes the text first and the caption second, so the solution
                // string becomes the window title.
                MessageBoxResult messageBoxResult = MessageBox.Show(message, locString.ToString());
            }
        }
        private void OpenContactDefault(Contact contact)
        {
            // Invoke runs the window on the UI thread and is synchronous, so the caller blocks
            // until the modal dialog closes.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                EditContactView editContact = new EditContactView();
                editContact.LoadContact(contact.Id);
                editContact.ShowDialog();
            }));
        }
        private void OpenContactMenu(Contact contact)
        {
            // The menu is built on the UI thread because WPF controls can only be created and
            // shown there.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                ZalnomexContextMenu zalnomexContextMenu = new ZalnomexContextMenu();
                zalnomexContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                UIElement elementAtMousePosition = VisualTreeExtensions.GetElementAtMousePosition();
                // With no element under the mouse, the menu opens without a placement target and
                // still uses the mouse position.
                if (elementAtMousePosition != null)
                {
                    zalnomexContextMenu.PlacementTarget = elementAtMousePosition;
                }
                ZalnomexMenuItem zalnomexMenuItem;
                ZalnomexMenuItem zalnomexMenuItem1;
                ZalnomexMenuItem zalnomexMenuItem2 = new ZalnomexMenuItem();

                zalnomexMenuItem=zalnomexMenuItem2;
                LocString locString = new LocString();
                locString.AddString("LOCApplication:Value.Open");
                locString.Append("LOCApplication:Value.OpenInMessageCenter");
                locString.AppendDefault("LOCApplication:Value.OpenInMessageCenter");
                zalnomexMenuItem2.Header = locString;
                ZalnomexMenuItem zalnomexMenuItem3 = new ZalnomexMenuItem();
                zalnomexMenuItem1 = zalnomexMenuItem3;
                LocString locString1 = new LocString();
                locString1.AddString("LOCApplication:Value.Open");
                locString1.Append("LOCApplication:Value.OpenInOutlook");
                locString1.AppendDefault("LOCApplication:Value.OpenInOutlook");
                zalnomexMenuItem3.Header = locString1;
                zalnomexMenuItem.Click += delegate(object sender, ZalnomexRoutedEventArgs e)
                {
                    OpenContactDefault(contact);
                };
                zalnomexMenuItem1.Click += delegate(object sender, ZalnomexRoutedEventArgs e)
                {
                    OpenContactOutlook(contact);
                };
                zalnomexContextMenu.Items.Add(zalnomexMenuItem);
                zalnomexContextMenu.Items.Add(zalnomexMenuItem1);
                // Opening is deferred to the end so both items and their click handlers are
                // attached before the menu appears.
                zalnomexContextMenu.IsOpen = true;
            }));
        }
    }
}
