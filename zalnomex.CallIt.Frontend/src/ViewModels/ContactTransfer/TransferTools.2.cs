/*
 * Moves contact data between device vCards, database contacts, Outlook contact items and
 * phone-book entries, using TransferableContact as the shared intermediate form. Each source type
 * has its own CreateTransferableContact overload, and the Create* methods build a target object
 * back from that form. Phone-book entry names come from a settings template whose placeholders are
 * filled from the transferable contact and a per-type replacement string. ChoosePhoneNumberType
 * opens a pop-up menu of number types and hands the user's choice back through an AsyncOperation.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Device.DX.VCards;
    using zalnomex.CallIt.Frontend.Extensions;
    using zalnomex.CallIt.Frontend.Outlook;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Database;
    using zalnomex.CallIt.Shared.Helpers;
    using zalnomex.CallIt.Shared.Localization;
    using Telerik.Windows;
    using Telerik.Windows.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    public static class TransferTools
    {
        /// <summary>
        /// Returns the AsyncOperation at once, before any menu exists. The caller gets a result
        /// only when a number-type item is clicked, because the Click handler of each item is the
        /// only place that calls SetResult.
        /// </summary>
        public static AsyncOperation<PhoneNumberType> ChoosePhoneNumberType()
        {
            AsyncOperation<PhoneNumberType> choosePhoneNumberTypeTask = new AsyncOperation<PhoneNumberType>();
            // BeginInvoke queues the menu construction on the UI dispatcher, so this method can be
            // called from a non-UI thread and returns without waiting for the menu to open.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Telerik.Windows.Controls.ZalnomexContextMenu contextMenu = new Telerik.Windows.Controls.ZalnomexContextMenu();
                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;


                // The element under the mouse pointer becomes the anchor for the menu. When the
                // pointer is over no UIElement, PlacementTarget is left unset.
                var element = System.Windows.Input.Mouse.DirectlyOver as UIElement;
                if (element != null)
                {
                    contextMenu.PlacementTarget = element;
                }

                var items = contextMenu.Items;

                // The title item is disabled and has no Click handler, so it cannot complete the
                // operation.
                var menuTitle = new Telerik.Windows.Controls.ZalnomexMenuItem();
                menuTitle.Header = Texts.LabelTransferPhoneNumberTypeMenuChooserTitle;
                menuTitle.FontSize = 14;
                menuTitle.IsEnabled = false;
                menuTitle.FontWeight = System.Windows.FontWeights.Bold;
                items.Add(menuTitle);

                var separator = new Telerik.Windows.Controls.ZalnomexMenuItem();
                separator.IsSeparator = true;
                contextMenu.Items.Add(separator);

                // One menu item is added per enum value, so every PhoneNumberType value, Internal
                // included, appears in the list.
                var phoneNumberTypes = typeof(PhoneNumberType).EnumValues().OfType<PhoneNumberType>();
                foreach (PhoneNumberType phoneNumberType in phoneNumberTypes)
                {
                    var menuItem = new Telerik.Windows.Controls.ZalnomexMenuItem();
                    menuItem.Header = Localization.GetText(phoneNumberType);
                    // The icon geometry is parsed from a resource path string, and its fill
                    // follows the system control-text colour.
                    menuItem.Icon = new System.Windows.Shapes.Path()
                    {
                        Data = System.Windows.Media.Geometry.Parse(Texts.PathSvg_dialog_question),
                        Width = 16,
                        Height = 16,
                        Fill = new System.Windows.Media.SolidColorBrush(System.Windows.SystemColors.ControlTextBrush.Color),
                        Stretch = System.Windows.Media.Stretch.Uniform
                    };
                    // Since C# 5 each foreach iteration has its own phoneNumberType variable, so
                    // each handler reports the type of its own item and not the type from the last
                    // iteration.
                    menuItem.Click += (x, y) =>
                    {
                        choosePhoneNumberTypeTask.SetResult(phoneNumberType);
                    };
                    var index = contextMenu.Items.Add(menuItem);
                }

                contextMenu.IsOpen = true;
            }));

            return choosePhoneNumberTypeTask;
        }

        /// <summary>
        /// Builds a new database Contact with a fresh Guid on every call, so converting the same
        /// transferable twice gives two distinct records. Address and Note are not copied to the
        /// Contact.
        /// </summary>
        public static Contact CreateContact(TransferableContact transferable)
        {
            var contact = new Contact();

            contact.Guid = Guid.NewGuid();
            contact.CallerIDs = transferable.CallerIDNames;
            contact.Company = transferable.Company;
            contact.Firstname = transferable.Firstname;
            contact.Lastname = transferable.Lastname;
            contact.Title = transferable.Title;
            contact.Email1 = transferable.Email1;
            contact.Email2 = transferable.Email2;
            contact.Email3 = transferable.Email3;
            contact.Sound = transferable.Sound;

            contact.Categories.AddRange(transferable.Categories, false);

            // Every transferable number becomes a PhoneNumber with its own new Guid, in the same
            // order as the transferable list.
            foreach (TransferablePhoneNumber transferablePhoneNumber in transferable.PhoneNumbers)
            {
                var phoneNumber = new PhoneNumber();
                phoneNumber.Guid = Guid.NewGuid();
                phoneNumber.Type = transferablePhoneNumber.Type;
                phoneNumber.Number = transferablePhoneNumber.Number;

                contact.PhoneNumbers.Add(phoneNumber);
            }

            return contact;
        }

        /// <summary>
        /// Builds an Outlook contact item from the transferable contact. CallerIDNames and Sound
        /// are not carried over.
        /// </summary>
        public static OutlookContactItem CreateContactItem(TransferableContact transferable)
        {
            OutlookContactItem contactItem = new OutlookContactItem();
            // string.Concat treats a null as empty, so a contact with only a last name "Berg" gets
            // the FullName " Berg", with a leading space.
            contactItem.FullName = string.Concat(transferable.Firstname, " ", transferable.Lastname);

            contactItem.Company = transferable.Company;
            contactItem.Firstname = transferable.Firstname;
            contactItem.Lastname = transferable.Lastname;
            contactItem.Title = transferable.Title;
            contactItem.Email1 = transferable.Email1;
            contactItem.Email2 = transferable.Email2;
            contactItem.Email3 = transferable.Email3;

            contactItem.Categories.AddRange(transferable.Categories, false);

            contactItem.Address = transferable.Address;
            contactItem.Note = transferable.Note;

            foreach (TransferablePhoneNumber transferablePhoneNumber in transferable.PhoneNumbers)
            {
                // Each number goes into the Outlook slot for its type. If two numbers share a
                // type, both are passed to SetPhoneNumber one after the other.
                contactItem.SetPhoneNumber(transferablePhoneNumber.Type, transferablePhoneNumber.Number);
            }

            return contactItem;
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even the conversion below, until the result is
        /// enumerated. Entries come out in the order home, office, mobile, one entry for each
        /// number that is not blank.
        /// </summary>
        public static IEnumerable<PhoneBookEntry> CreatePhoneBookEntries(VCard contact)
        {
            var transferable = CreateTransferableContact(contact);

            if (!string.IsNullOrWhiteSpace(contact.HomeNumber))
            {
                var typeTwoEntry = new PhoneBookEntry();
                typeTwoEntry.PhoneBookId = contact.PhoneBookId;
                // First cannot fail here, because CreateTransferableContact(VCard) adds a Home
                // number under the same IsNullOrWhiteSpace test. Passing null makes
                // GetPhoneBookEntryName read the current application settings.
                typeTwoEntry.Name = GetPhoneBookEntryName(transferable.PhoneNumbers.First(x => x.Type == PhoneNumberType.Home), null);
                typeTwoEntry.Number = contact.HomeNumber;
                yield return typeTwoEntry;
            }

            if (!string.IsNullOrWhiteSpace(contact.OfficeNumber))
            {
                var typeZeroEntry = new PhoneBookEntry();
                typeZeroEntry.PhoneBookId = contact.PhoneBookId;
                typeZeroEntry.Name = GetPhoneBookEntryName(transferable.PhoneNumbers.First(x => x.Type == PhoneNumberType.Business), null);
                typeZeroEntry.Number = contact.OfficeNumber;
                yield return typeZeroEntry;
            }

            if (!string.IsNullOrWhiteSpace(contact.MobilNumber))
            {
                var typeFourEntry = new PhoneBookEntry();
                typeFourEntry.PhoneBookId = contact.PhoneBookId;
                typeFourEntry.Name = GetPhoneBookEntryName(transferable.PhoneNumbers.First(x => x.Type == PhoneNumberType.Mobile), null);
                typeFourEntry.Number = contact.MobilNumber;
                yield return typeFourEntry;
            }
        }

        /// <summary>
        /// Copies type and number into a new PhoneNumber with a new Guid, matching the per-number
        /// loop in CreateContact.
        /// </summary>
        public static PhoneNumber CreatePhoneNumber(TransferablePhoneNumber transferable)
        {
            var phoneNumber = new PhoneNumber();

            phoneNumber.Guid = Guid.NewGuid();
            phoneNumber.Type = transferable.Type;
            phoneNumber.Number = transferable.Number;

            return phoneNumber;
        }

        /// <summary>
        /// A vCard has no company, title, e-mail or category data here. Those fields are set to
        /// empty strings or an empty list instead of null, so later template and list code has
        /// non-null values to work with.
        /// </summary>
        public static TransferableContact CreateTransferableContact(VCard contact)
        {
            var transferable = new TransferableContact();

            transferable.CallerIDNames = contact.CallerIDNames;
            transferable.Company = "";
            transferable.Firstname = contact.GivenName;
            transferable.Lastname = contact.FamilyName;
            transferable.Title = "";
            transferable.Email1 = "";
            transferable.Email2 = "";
            transferable.Email3 = "";
            transferable.Sound = System.String.Empty;
            transferable.Address = contact.Address;
            transferable.Note = contact.Notes;
            transferable.Categories = new List<string>();

            // Only non-blank numbers are added, in the order Home, Business, Mobile. Each
            // TransferablePhoneNumber also gets a reference to this contact, and
            // GetPhoneBookEntryName later reads the names through that reference.
            if (!string.IsNullOrWhiteSpace(contact.HomeNumber))
            {
                transferable.PhoneNumbers.Add(TransferTools.CreateTransferablePhoneNumber(transferable, PhoneNumberType.Home, contact.HomeNumber));
            }
            if (!string.IsNullOrWhiteSpace(contact.OfficeNumber))
            {
                transferable.PhoneNumbers.Add(TransferTools.CreateTransferablePhoneNumber(transferable, PhoneNumberType.Business, contact.OfficeNumber));
            }
            if (!string.IsNullOrWhiteSpace(contact.MobilNumber))
            {
                transferable.PhoneNumbers.Add(TransferTools.CreateTransferablePhoneNumber(transferable, PhoneNumberType.Mobile, contact.MobilNumber));
            }

            return transferable;
        }

        /// <summary>
        /// Maps a database contact one to one. Address and Note are left unset.
        /// </summary>
        public static TransferableContact CreateTransferableContact(Contact contact)
        {
            var transferable = new TransferableContact();

            transferable.CallerIDNames = contact.CallerIDs;
            transferable.Company = contact.Company;
            transferable.Firstname = contact.Firstname;
            transferable.Lastname = contact.Lastname;
            transferable.Title = contact.Title;
            transferable.Email1 = contact.Email1;
            transferable.Email2 = contact.Email2;
            transferable.Email3 = contact.Email3;
            transferable.Sound = contact.Sound;
            // ToList gives the transferable its own category list, so adding or removing
            // categories on it leaves the source contact's collection unchanged.
            transferable.Categories = contact.Categories.ToList();

            // Unlike the vCard and Outlook overloads, this loop has no blank check, so stored
            // numbers are copied even when they are empty.
            foreach (PhoneNumber phone in contact.PhoneNumbers)
            {
                transferable.PhoneNumbers.Add(TransferTools.CreateTransferablePhoneNumber(transferable, phone.Type, phone.Number));
            }

            return transferable;
        }

        /// <summary>
        /// Maps an Outlook contact item into the transferable form, reducing Outlook's many number
        /// and address fields to one list and one address.
        /// </summary>
        public static TransferableContact CreateTransferableContact(OutlookContactItem contact)
        {
            var transferable = new TransferableContact();

            // The caller ID is built as "Lastname, Firstname", e.g. Berg and Anna give "Berg,
            // Anna".
            transferable.CallerIDNames = string.Concat(contact.Lastname, ", ", contact.Firstname);
            transferable.Company = contact.Company;
            transferable.Firstname = contact.Firstname;
            transferable.Lastname = contact.Lastname;
            transferable.Title = contact.Title;
            // The ?? operator falls back to the address property only when Email1 is null. An
            // empty string is kept as it is.
            transferable.Email1 = contact.Email1 ?? contact.Email1Address;
            transferable.Email2 = contact.Email2 ?? contact.Email2Address;
            transferable.Email3 = contact.Email3 ?? contact.Email3Address;
            // Takes the business address if it is not blank, else the home address if it is not
            // blank, else the other address, whatever that holds.
            transferable.Address = !string.IsNullOrWhiteSpace(contact.BusinessAddress) ? contact.BusinessAddress : !string.IsNullOrWhiteSpace(contact.HomeAddress) ? contact.HomeAddress : contact.OtherAddress;
            transferable.Note = contact.Body;
            // Sound is null here, while the vCard overload uses an empty string.
            transferable.Sound = null;
            transferable.Categories = contact.Categories.ToList();

            // The calls run in a fixed order that sets the order of the phone list. Blank Outlook
            // fields are skipped by PopulatePhoneNumberList, and no Outlook field maps to
            // Internal.
            PopulatePhoneNumberList(transferable, contact.BusinessTelephoneNumber, PhoneNumberType.Business);
            PopulatePhoneNumberList(transferable, contact.BusinessTelephoneNumber2, PhoneNumberType.Business2);
            PopulatePhoneNumberList(transferable, contact.HomeTelephoneNumber, PhoneNumberType.Home);
            PopulatePhoneNumberList(transferable, contact.HomeTelephoneNumber2, PhoneNumberType.Home2);
            PopulatePhoneNumberList(transferable, contact.MobileTelephoneNumber, PhoneNumberType.Mobile);
            PopulatePhoneNumberList(transferable, contact.BusinessFaxNumber, PhoneNumberType.Fax);
            PopulatePhoneNumberList(transferable, contact.HomeFaxNumber, PhoneNumberType.HomeFax);
            PopulatePhoneNumberList(transferable, contact.OtherTelephoneNumber, PhoneNumberType.Other);
            PopulatePhoneNumberList(transferable, contact.PagerNumber, PhoneNumberType.Pager);
            PopulatePhoneNumberList(transferable, contact.IsdnNumber, PhoneNumberType.Isdn);

            return transferable;
        }

        /// <summary>
        /// Only the entry's Guid, stored as Store, and its phone-book id are carried over.
        /// </summary>
        public static TransferablePhoneBookEntry CreateTransferablePhoneBookEntry(PhoneBookEntry phoneBookEntry)
        {
            var transferable = new TransferablePhoneBookEntry();

            transferable.Store = phoneBookEntry.Guid;
            transferable.PhoneBookId = phoneBookEntry.PhoneBookId;

            return transferable;
        }

        public static TransferablePhoneNumber CreateTransferablePhoneNumber(TransferableContact contact, PhoneNumber phoneNumber)
        {
            TransferablePhoneNumber transferable = new TransferablePhoneNumber(contact, phoneNumber.Type, phoneNumber.Number);

            return transferable;
        }

        public static TransferablePhoneNumber CreateTransferablePhoneNumber(TransferableContact contact, PhoneNumberType numberType, string number)
        {
            TransferablePhoneNumber transferable = new TransferablePhoneNumber(contact, numberType, number);

            return transferable;
        }

        /// <summary>
        /// Returns the text before the first space, e.g. "Anna Maria Berg" gives "Anna". A name
        /// without a space gives "", and a null fullname throws at Contains.
        /// </summary>
        public static string GetFirstname(string fullname)
        {
            if (fullname.Contains(" "))
            {
                return fullname.Substring(0, fullname.IndexOf(" "));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns everything after the first space, e.g. "Anna Maria Berg" gives "Maria Berg". A
        /// single word such as "Berg" is treated as the last name.
        /// </summary>
        public static string GetLastname(string fullname)
        {
            if (fullname.Contains(" "))
            {
                return fullname.Substring(fullname.IndexOf(" ") + 1);
            }
            else
            {
                return fullname;
            }
        }

        /// <summary>
        /// Reads the settings again on each call. Internal numbers are always used, and any value
        /// not listed here throws ArgumentOutOfRangeException.
        /// </summary>
        public static bool UsePhoneNumberTypeForPhoneBooks(PhoneNumberType numberType)
        {
            ContactTransferPhoneBookSettings settings = ApplicationContext.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings;
            switch (numberType)
            {
                case PhoneNumberType.Business:
                    return settings.UsePhoneNumberTypeBusiness;
                case PhoneNumberType.Business2:
                    return settings.UsePhoneNumberTypeBusiness2;
                case PhoneNumberType.Home:
                    return settings.UsePhoneNumberTypeHome;
                case PhoneNumberType.Home2:
                    return settings.UsePhoneNumberTypeHome2;
                case PhoneNumberType.Fax:
                    return settings.UsePhoneNumberTypeFax;
                case PhoneNumberType.HomeFax:
                    return settings.UsePhoneNumberTypeHomeFax;
                case PhoneNumberType.Isdn:
                    return settings.UsePhoneNumberTypeIsdn;
                case PhoneNumberType.Mobile:
                    return settings.UsePhoneNumberTypeMobile;
                case PhoneNumberType.Other:
                    return settings.UsePhoneNumberTypeOther;
                case PhoneNumberType.Pager:
                    return settings.UsePhoneNumberTypePager;
                case PhoneNumberType.Internal:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("numberType", string.Format("Not a instance of type PhoneNumberType: {0}", numberType));
            }
        }

        /// <summary>
        /// Fills the settings template in a fixed order: title, first name, last name, number type.
        /// Because text inserted by an earlier step is searched again by the later ones, a name
        /// that literally contains a later placeholder would be replaced as well.
        /// </summary>
        public static string GetPhoneBookEntryName(TransferablePhoneNumber phoneNumber, ContactTransferPhoneBookSettings settings = null)
        {
            if (settings == null)
            {
                settings = ApplicationContext.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings;
            }

            string numberTypeString = GetStringForPhoneBookEntry(phoneNumber.Type, settings);

            // Example: with the template "{Nachname}, {Vorname} {Nummertyp}", contact Berg/Anna
            // and a Mobile replacement of "M", the result is "Berg, Anna M".
            string name = settings.Template;

            name = PhoneBookNameReplacement(name, "{Anrede}", phoneNumber.Contact.Title);
            name = PhoneBookNameReplacement(name, "{Vorname}", phoneNumber.Contact.Firstname);
            name = PhoneBookNameReplacement(name, "{Nachname}", phoneNumber.Contact.Lastname);
            name = PhoneBookNameReplacement(name, "{Nummertyp}", numberTypeString);

            return name;
        }

        #region Private

        /// <summary>
        /// Adds a number only when it is not null, empty or whitespace, so empty Outlook fields
        /// never make list entries.
        /// </summary>
        private static void PopulatePhoneNumberList(TransferableContact transferable, string number, PhoneNumberType numberType)
        {
            if (!string.IsNullOrWhiteSpace(number))
            {
                transferable.PhoneNumbers.Add(TransferTools.CreateTransferablePhoneNumber(transferable, numberType, number));
            }
        }

        /// <summary>
        /// Maps a number type to its configured replacement text. Internal and any unknown type
        /// give an empty string, while UsePhoneNumberTypeForPhoneBooks throws for unknown types.
        /// </summary>
        private static string GetStringForPhoneBookEntry(PhoneNumberType type, ContactTransferPhoneBookSettings settings)
        {
            string s = string.Empty;
            switch (type)
            {
                case PhoneNumberType.Business:
                    s = settings.ReplacementBusiness;
                    break;
                case PhoneNumberType.Business2:
                    s = settings.ReplacementBusiness2;
                    break;
                case PhoneNumberType.Home:
                    s = settings.ReplacementHome;
                    break;
                case PhoneNumberType.Home2:
                    s = settings.ReplacementHome2;
                    break;
                case PhoneNumberType.Fax:
                    s = settings.ReplacementFax;
                    break;
                case PhoneNumberType.HomeFax:
                    s = settings.ReplacementHomeFax;
                    break;
                case PhoneNumberType.Isdn:
                    s = settings.ReplacementIsdn;
                    break;
                case PhoneNumberType.Mobile:
                    s = settings.ReplacementMobile;
                    break;
                case PhoneNumberType.Other:
                    s = settings.ReplacementOther;
                    break;
                case PhoneNumberType.Pager:
                    s = settings.ReplacementPager;
                    break;
                case PhoneNumberType.Internal:
                    s = "";
                    break;
                default:
                    s = string.Empty;
                    break;
            }
            return s;
        }

        private static string PhoneBookNameReplacement(string name, string entry, string replacement)
        {
            // The backslash escapes the placeholder's opening brace. The optional group takes a
            // sign and one or two digits, e.g. "{Vorname}-3" captures "-3", and "{Vorname}+123"
            // captures "+12" and leaves "3" in the output.
            return Regex.Replace(name, @"\" + entry + @"([+-]{1}\d{1,2})?", new MatchEvaluator(m => {
                int parameter;
                // Groups.Count is 2 for this pattern whether or not the suffix matched. When it
                // did not match, the group value is "" and TryParse fails, so the plain
                // replacement is used; otherwise the signed number is passed to Truncate.
                return m.Groups.Count == 2 && int.TryParse(m.Groups[1].Value, out parameter) ? replacement.Truncate(parameter) : replacement;
            }));
        }

        #endregion Private

        #region zalnomex.Extensions

        /// <summary>
        /// A blank category matches contacts that have no categories or that have a blank category
        /// entry. Any other category needs an exact entry in the collection.
        /// </summary>
        public static bool IsContactInCategory(Contact contact, string category)
        {
            if (string.IsNullOrWhiteSpace(category))
            {
                return contact.Categories.Count == 0 ? true : contact.Categories.Any(x => string.IsNullOrWhiteSpace(x));
            }

            return contact.Categories.Contains(category);
        }

        /// <summary>
        /// Uses the same matching rule as the Contact overload, applied to an Outlook item's
        /// categories.
        /// </summary>
        public static bool IsContactInCategory(OutlookContactItem contact, string category)
        {
            if (string.IsNullOrWhiteSpace(category))
            {
                return contact.Categories.Count == 0 ? true : contact.Categories.Any(x => string.IsNullOrWhiteSpace(x));
            }

            return contact.Categories.Contains(category);
        }

        #endregion zalnomex.Extensions
    }
}
