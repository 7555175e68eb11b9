/*
 * Wraps a running Outlook instance, reached over COM interop, so the rest of the frontend can
 * browse folders, read and write contacts, open contacts, mails and journal entries, and find
 * journal entries. A shared instance is created lazily through Current. Its Initialize call
 * decides once, from a configuration setting and possibly registry lookups, whether Outlook counts
 * as available; callers read IsOutlookAvailable, and the methods here do not check it themselves.
 * Most operations get the application through the replaceable FindApplication delegate, open the
 * MAPI namespace and locate folders or items by an entry id plus a store id. Field values are
 * copied between OutlookContactItem models and Outlook ContactItem objects. Most failures are
 * logged through ExceptionHelper and rethrown wrapped in OutlookException, while ExistsContact,
 * OpenContact and OpenContactItem turn failures into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Outlook
{   using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Holds no Outlook object between calls: every public operation looks the application up again
    /// through FindApplication, so the only instance state is the cached availability flag.
    /// </summary>
    public class OutlookManager
    {
        #region Fields
        /// <summary>
        /// Lock object that serialises the first creation of the shared instance in Current.
        /// </summary>
        private static readonly object Padlock;
        /// <summary>
        /// Logger named after this class; its Is*Enabled checks keep message formatting out of the
        /// hot path when a level is off.
        /// </summary>
        private static readonly Logger Logger;

        /// <summary>
        /// Marked volatile so the unlocked null check in Current reads the latest published
        /// instance rather than a stale cached value, which double-checked locking relies on.
        /// </summary>
        private static volatile OutlookManager _CurrentInstance;
        /// <summary>
        /// Defaults to false and is only set by Initialize, so a manager built with the public
        /// constructor reports Outlook as unavailable until Initialize has run.
        /// </summary>
        private bool _IsOutlookAvailable;

        /// <summary>Finds the running Outlook; a host without COM (the stand-in) puts its own finder here.</summary>
        public static Func<Outlook.Application> FindApplication = () => (Outlook.Application)System.Runtime.InteropServices.Marshal.GetActiveObject(new Guid("0006F03A-0000-0000-C000-000000000046").ToString());

        #endregion

        /// <summary>
        /// Runs once before first use of the type; GetCurrentMethod().DeclaringType resolves to
        /// this class, so the logger name is the class's full name.
        /// </summary>
        static OutlookManager()
        {
            Padlock = new object();
            Logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName);
        }

        /// <summary>
        /// Performs no detection; callers that construct their own instance must call Initialize
        /// before IsOutlookAvailable means anything.
        /// </summary>
        public OutlookManager()
        {
        }

        /// <summary>
        /// Returns the shared, initialized instance using double-checked locking: the fast path
        /// skips the lock once an instance exists.
        /// </summary>
        public static OutlookManager Current
        {
            get
            {
                if (_CurrentInstance == null)
                {
                    // The ref overload of Monitor.Enter sets locked only when the lock was really
                    // taken, so the finally block never exits a lock it does not hold.
                    bool locked = false;
                    try
                    {
                        System.Threading.Monitor.Enter(Padlock, ref locked);
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one was waiting.
                        if (_CurrentInstance == null)
                        {
                            OutlookManager manager = new OutlookManager();
                            // Initialize runs detection and can throw NotSupportedException for an
                            // unknown detection setting. That exception escapes from the Current
                            // getter, and the instance is published only after it succeeded.
                            manager.Initialize();
                            _CurrentInstance = manager;
                        }
                    }
                    finally
                    {
                        if (locked) System.Threading.Monitor.Exit(Padlock);
                    }
                }

                // After a failed Initialize this field stays null, so the next call to Current
                // tries creation and detection again.
                return _CurrentInstance;
            }
        }

        /// <summary>
        /// Reports the result of the most recent Initialize; it does not probe Outlook again on
        /// each read.
        /// </summary>
        public bool IsOutlookAvailable
        {
            get
            {
                return _IsOutlookAvailable;
            }
        }

        #region Methods
        /// <summary>
        /// Creates a contact inside the folder named by contactItem.Folder, copies the model's
        /// fields onto it, saves it, and then writes the values Outlook generated back into the
        /// model. The model is therefore changed by this call, and a caller that keeps it can later
        /// pass it to UpdateContact, RefreshContact or DeleteContact by its new EntryId.
        /// </summary>
        public void AddContact(OutlookContactItem contactItem)
        {
            try
            {

                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                // A folder is found by its entry id together with the id of the store that holds
                // it; both come from the model's folder, not from the contact itself.
                Outlook.MAPIFolder f = ns.GetFolderFromID(contactItem.Folder.EntryId, contactItem.Folder.StoreId);

                // Adding through the folder's Items places the new contact in that folder, unlike
                // Application.CreateItem, which uses the default contacts folder.
                Outlook.ContactItem anotherContact = f.Items.Add(Outlook.OlItemType.olContactItem);
                anotherContact.Title = contactItem.Title;
                anotherContact.FirstName = contactItem.FirstName;
                anotherContact.LastName = contactItem.LastName;
                anotherContact.CompanyName = contactItem.CompanyName;
                anotherContact.BusinessAddressStreet = contactItem.BusinessAddressStreet;
                anotherContact.HomeAddressStreet = contactItem.HomeAddressStreet;
                anotherContact.BusinessAddressPostalCode = contactItem.BusinessAddressPostalCode;
                anotherContact.HomeAddressPostalCode = contactItem.HomeAddressPostalCode;
                anotherContact.BusinessAddressCity = contactItem.BusinessAddressCity;
                anotherContact.HomeAddressCity = contactItem.HomeAddressCity;
                anotherContact.Categories = contactItem.CategoriesString;
                anotherContact.AssistantTelephoneNumber = contactItem.AssistantTelephoneNumber;
                anotherContact.Business2TelephoneNumber = contactItem.Business2TelephoneNumber;
                anotherContact.BusinessFaxNumber = contactItem.BusinessFaxNumber;
                anotherContact.BusinessTelephoneNumber = contactItem.BusinessTelephoneNumber;
                anotherContact.CallbackTelephoneNumber = contactItem.CallbackTelephoneNumber;
                anotherContact.CarTelephoneNumber = contactItem.CarTelephoneNumber;
                anotherContact.CompanyMainTelephoneNumber = contactItem.CompanyMainTelephoneNumber;
                anotherContact.Home2TelephoneNumber = contactItem.Home2TelephoneNumber;
                anotherContact.HomeFaxNumber = contactItem.HomeFaxNumber;
                anotherContact.HomeTelephoneNumber = contactItem.HomeTelephoneNumber;
                anotherContact.ISDNNumber = contactItem.ISDNNumber;
                anotherContact.MobileTelephoneNumber = contactItem.MobileTelephoneNumber;
                anotherContact.OtherFaxNumber = contactItem.OtherFaxNumber;
                anotherContact.OtherTelephoneNumber = contactItem.OtherTelephoneNumber;
                anotherContact.PagerNumber = contactItem.PagerNumber;
                anotherContact.PrimaryTelephoneNumber = contactItem.PrimaryTelephoneNumber;
                anotherContact.RadioTelephoneNumber = contactItem.RadioTelephoneNumber;
                anotherContact.TelexNumber = contactItem.TelexNumber;
                anotherContact.TTYTDDTelephoneNumber = contactItem.TTYTDDTelephoneNumber;
                anotherContact.Email1Address = contactItem.Email1Address;
                anotherContact.Email2Address = contactItem.Email2Address;
                anotherContact.Email3Address = contactItem.Email3Address;
                anotherContact.Birthday = contactItem.OutlooCompatibleBirthday;
                // Save has to come first: Outlook assigns the EntryID and computes FileAs only for
                // a saved item, so the two reads below depend on this order.
                anotherContact.Save();

                //Write generated Values to ContactItem
                contactItem.FileAs = anotherContact.FileAs;
                contactItem.EntryId = anotherContact.EntryID;

                // The COM reference is released only after the generated values were read; reading
                // them after release would fail.
                if (System.Runtime.InteropServices.Marshal.IsComObject(anotherContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(anotherContact);
            }
            catch (Exception ex)
            {
                // Any failure, including a failed folder lookup or save, is logged and rethrown as
                // OutlookException with the original exception kept as the inner one.
                string errorMessage = string.Format("An error occured while trying to add a new Outlook ContactItem. (FolderPath: {0}, StoreId: {1})", contactItem.Folder.EntryId , contactItem.Folder.StoreId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Opens a new, unsaved contact window with the business phone number filled in; nothing is
        /// stored unless the user saves it in Outlook.
        /// </summary>
        public void CreateContact(string phoneNumber)
        {
            try
            {

                Outlook.Application o = FindApplication();
                Outlook.ContactItem newContactItemNr1 = o.CreateItem(Outlook.OlItemType.olContactItem);
                newContactItemNr1.BusinessTelephoneNumber = phoneNumber;

                // Display(false) opens the inspector modelessly, so this call returns at once
                // instead of waiting for the window to close.
                newContactItemNr1.Display(false);
            }
            catch (Exception ex)
            {
                string errorMessage = "An error occured while trying to CreateContact in Outlook.";
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Adds an empty contact to the given folder and returns it unsaved; the caller owns the
        /// COM object and must fill, save and release it.
        /// </summary>
        public Outlook.ContactItem CreateContact(string folderEntryId, string folderStoreId)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                Outlook.MAPIFolder f = ns.GetFolderFromID(folderEntryId, folderStoreId);

                Outlook.ContactItem anotherContact = f.Items.Add(Outlook.OlItemType.olContactItem);
                return anotherContact;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to add a new Outlook ContactItem. (FolderPath: {0}, StoreId: {1})", folderEntryId, folderStoreId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Returns a new, unsaved journal item from the default journal folder; the caller must
        /// save and release it.
        /// </summary>
        public Outlook.JournalItem CreateJournalItem()
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.JournalItem journalItem = o.CreateItem(Outlook.OlItemType.olJournalItem);
                // The OutlookException thrown here is caught by this method's own catch block,
                // logged and wrapped once more, so callers see an OutlookException whose inner
                // exception is also an OutlookException.
                if (journalItem == null)
                {
                    throw new OutlookException("Unknown error occured while trying to create a Outlook JournalItem.");
                }
                return journalItem;
            }
            catch (Exception ex)
            {
                string errorMessage = "Unknown error occured while trying to create a Outlook JournalItem.";
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Opens a prefilled mail window without sending it; sending is left to the user in
        /// Outlook.
        /// </summary>
        public void CreateMail(string to, string subject, string body)
        {
            try
            {

                Outlook.Application o = FindApplication();
                Outlook.MailItem mailItem = o.CreateItem(Outlook.OlItemType.olMailItem);
                mailItem.Body = body;
                mailItem.To = to;
                mailItem.Subject = subject;

                mailItem.Display(false);
            }
            catch (Exception ex)
            {
                string errorMessage = "An error occured while trying to CreateMail in Outlook.";
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Looks the contact up by the model's own EntryId and StoreId, deletes it, then releases
        /// the COM reference; lookup and delete failures both end up as OutlookException.
        /// </summary>
        public void DeleteContact(OutlookContactItem contactItem)
        {
            try
            {
                Outlook.ContactItem olContact = GetContactItem(contactItem.EntryId, contactItem.StoreId);
                // If the entry id names an item that is not a contact, GetContactItem returns null
                // and this call throws, which the catch below reports like any other failure.
                olContact.Delete();
                //Release COM object
                if (System.Runtime.InteropServices.Marshal.IsComObject(olContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(olContact);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to GetContactItem with EntryId '{0}' from FolderEntryId '{1}' and StoreId '{2}'.", contactItem.EntryId, contactItem.Folder.EntryId, contactItem.Folder.StoreId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Reports whether any item exists for the two ids by trying to fetch it; every exception,
        /// including an id Outlook does not know, results in false.
        /// </summary>
        public bool ExistsContact(string entryId, string storeId)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                // The fetched item is neither type-checked nor used, so an existing mail or
                // journal item with these ids also yields true.
                var item = ns.GetItemFromID(entryId, storeId);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Applies an Outlook Items.Restrict filter string to the default journal folder and
        /// returns the matching journal items; a malformed filter throws inside Restrict and
        /// becomes an OutlookException.
        /// </summary>
        public List<Outlook.JournalItem> FindJournalItems(string filter)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                Outlook.MAPIFolder folder = ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderJournal);
                Outlook.Items f = folder.Items.Restrict(filter);

                // OfType skips any matching item that is not a JournalItem; the returned items are
                // live COM objects that the caller owns.
                return f.OfType<Outlook.JournalItem>().ToList<Outlook.JournalItem>();
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Unknown error occured while trying run Outlook Filter '{0}' to find Outlook JournalItems in dafault FolderJournal.", filter);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        public Outlook.ContactItem GetContactItem(Contact contact)
        {
            // A null id is rejected before any COM call. An id that does not split into exactly
            // two parts, for example because of an extra '+', returns null instead of throwing.
            if (contact.SyncIdentifier == null)
            {
                throw new ArgumentException("The contact has no Outlook EntryId.", "contact");
            }
            //Determines if contactItem with given EntryId/StoreId exists and return it
            string[] identifiers = contact.SyncIdentifier.Split(new char[] { '+' });
            if (identifiers.Length == 2)
            {
                string entryId = identifiers[1];
                string storeId = identifiers[0];
                // Example: a SyncIdentifier of "S+E" splits into { "S", "E" }, so the store id is
                // the first part and the entry id the second, the reverse of the argument order
                // used by the call.
                return GetContactItem(entryId, storeId) as Outlook.ContactItem;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the ids name an existing item that is not a contact, because of the as
        /// cast; a failed lookup throws OutlookException instead.
        /// </summary>
        public Outlook.ContactItem GetContactItem(string entryId, string storeId)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                return ns.GetItemFromID(entryId, storeId) as Outlook.ContactItem;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to GetContactItem with EntryId '{0}' and StoreId '{1}'.", entryId, storeId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }
        
        /// <summary>
        /// Runs detection and caches its result in _IsOutlookAvailable; it can be called again to
        /// repeat detection, which overwrites the cached value.
        /// </summary>
        public void Initialize()
        {
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Initializing OutlookManager object...");
            }

            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Detecting if Outlook application is installed...");
            }
            // Detect may throw NotSupportedException; in that case the field keeps its previous
            // value and the remaining trace lines are skipped.
            _IsOutlookAvailable = Detect();
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Outlook application is installed : {0}", _IsOutlookAvailable ? "TRUE" : "FALSE");
            }
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("OutlookManager object initialized.");
            }
        }

        /// <summary>
        /// Lists every contact in the given folder as OutlookContactItem models linked to that
        /// folder; non-contact items such as distribution lists are skipped.
        /// </summary>
        public List<OutlookContactItem> LoadContacts(OutlookFolder folder)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");

                Outlook.MAPIFolder f = ns.GetFolderFromID(folder.EntryId, folder.StoreId);
                List<OutlookContactItem> contactItems = new List<OutlookContactItem>();

                foreach (object item in f.Items)
                {
                    if (item is Outlook.ContactItem)
                    {
                        // FromContactItem gets the live COM object, which is released right after
                        // this call, so the model it builds must not keep that object for later
                        // use.
                        contactItems.Add(OutlookContactItem.FromContactItem(folder, item as Outlook.ContactItem));
                    }
                    // Each enumerated item is released, contacts and skipped items alike, so large
                    // folders do not build up open COM references.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(item)) System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
                }
                return contactItems;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to LoadContacts. (FolderPath: {0}, StoreId: {1}, EntryId: {2})", folder.FullPath, folder.StoreId, folder.EntryId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Returns the namespace's top-level folders, one per open store; their subfolders are
        /// loaded separately through the overload that takes a parent folder.
        /// </summary>
        public List<OutlookFolder> LoadFolderItems()
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                
                List<OutlookFolder> folders = new List<OutlookFolder>();
                // Enumerating the COM collection yields plain objects, so each is cast with as and
                // skipped if it is not a MAPIFolder.
                foreach(var folderObject in ns.Folders)
                {
                    Outlook.MAPIFolder folderMapiFolder = folderObject as Outlook.MAPIFolder;
                    if (folderMapiFolder != null)
                    {
                        folders.Add(OutlookFolder.FromMapiFolder(folderMapiFolder));
                    }
                    // Every enumerated object is released after the model has been built from it.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(folderObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(folderObject);
                }
                return folders;
            }
            catch (Exception ex)
            {
                string errorMessage = "Unknown error occured while trying to load folders (Option,Settings,Contacts).";
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Returns only the direct children of the given folder, one level deep; walking the tree
        /// means calling this again for each returned folder.
        /// </summary>
        public List<OutlookFolder> LoadFolderItems(OutlookFolder parentFolder)
        {
            try
            {
                Outlook.Application o = FindApplication();
                Outlook.NameSpace ns = o.GetNamespace("MAPI");
                Outlook.MAPIFolder parentMapiFolder = ns.GetFolderFromID(parentFolder.EntryId, parentFolder.StoreId);

                List<OutlookFolder> folders = new List<OutlookFolder>();
                foreach (object folderObject in parentMapiFolder.Folders)
                {
                    Outlook.MAPIFolder folderMapiFolder = folderObject as Outlook.MAPIFolder;
                    if (folderMapiFolder != null)
                    {
                        folders.Add(OutlookFolder.FromMapiFolder(folderMapiFolder));
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(folderObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(folderObject);
                }
                return folders;
            }
            catch (Exception ex)
            {
                string errorMessage = "Unknown error occured while trying to load folders (Option,Settings,Contacts).";
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Opens the contact's Outlook window and reports success as a bool instead of throwing. A
        /// lookup failure, or an id that does not name a contact (null result, so Display throws),
        /// is logged and returns false.
        /// </summary>
        public bool OpenContact(OutlookContactItem contact)
        {
            try
            {
                Outlook.ContactItem contactItem = GetContactItem(contact.EntryId, contact.StoreId);
                contactItem.Display(false);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex, "Unknown error occured while trying to open Outlook ContactItem.");
                return false;
            }
        }

        /// <summary>
        /// Same as OpenContact but resolves the Outlook item from a database contact's
        /// SyncIdentifier. A missing id (ArgumentException) or a malformed one (null result) is
        /// logged and ends as false.
        /// </summary>
        public bool OpenContactItem(Contact contact)
        {
            try
            {
                Outlook.ContactItem contactItem = GetContactItem(contact);
                contactItem.Display(false);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.LogException(ex, "Unknown error occured while trying to open Outlook ContactItem.");
                return false;
            }
        }

        /// <summary>
        /// Copies the current Outlook values of the contact back into the model, overwriting its
        /// local values; Outlook is only read, so no Save is needed.
        /// </summary>
        public void RefreshContact(OutlookContactItem contactItem)
        {
            try
            {
                Outlook.ContactItem olContact = GetContactItem(contactItem.EntryId, contactItem.StoreId);
                contactItem.FileAs = olContact.FileAs;
                contactItem.FirstName = olContact.FirstName;
                contactItem.LastName = olContact.LastName;
                contactItem.CompanyName = olContact.CompanyName;
                contactItem.BusinessAddressStreet = olContact.BusinessAddressStreet;
                contactItem.HomeAddressStreet = olContact.HomeAddressStreet;
                contactItem.BusinessAddressPostalCode = olContact.BusinessAddressPostalCode;
                contactItem.HomeAddressPostalCode = olContact.HomeAddressPostalCode;
                contactItem.BusinessAddressCity = olContact.BusinessAddressCity;
                contactItem.HomeAddressCity = olContact.HomeAddressCity;
                contactItem.CategoriesString = olContact.Categories;
                contactItem.AssistantTelephoneNumber = olContact.AssistantTelephoneNumber;
                contactItem.Business2TelephoneNumber = olContact.Business2TelephoneNumber;
                contactItem.BusinessFaxNumber = olContact.BusinessFaxNumber;
                contactItem.BusinessTelephoneNumber = olContact.BusinessTelephoneNumber;
                contactItem.CallbackTelephoneNumber = olContact.CallbackTelephoneNumber;
                contactItem.CarTelephoneNumber = olContact.CarTelephoneNumber;
                contactItem.CompanyMainTelephoneNumber = olContact.CompanyMainTelephoneNumber;
                contactItem.Home2TelephoneNumber = olContact.Home2TelephoneNumber;
                contactItem.HomeFaxNumber = olContact.HomeFaxNumber;
                contactItem.HomeTelephoneNumber = olContact.HomeTelephoneNumber;
                contactItem.ISDNNumber = olContact.ISDNNumber;
                contactItem.MobileTelephoneNumber = olContact.MobileTelephoneNumber;
                contactItem.OtherFaxNumber = olContact.OtherFaxNumber;
                contactItem.OtherTelephoneNumber = olContact.OtherTelephoneNumber;
                contactItem.PagerNumber = olContact.PagerNumber;
                contactItem.PrimaryTelephoneNumber = olContact.PrimaryTelephoneNumber;
                contactItem.RadioTelephoneNumber = olContact.RadioTelephoneNumber;
                contactItem.TelexNumber = olContact.TelexNumber;
                contactItem.TTYTDDTelephoneNumber = olContact.TTYTDDTelephoneNumber;
                contactItem.Email1Address = olContact.Email1Address;
                contactItem.Email2Address = olContact.Email2Address;
                contactItem.Email3Address = olContact.Email3Address;
                contactItem.OutlooCompatibleBirthday = olContact.Birthday;

                //Release COM object
                if (System.Runtime.InteropServices.Marshal.IsComObject(olContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(olContact);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to add a new Outlook ContactItem. (FolderPath: {0}, StoreId: {1})", contactItem.Folder.EntryId, contactItem.Folder.StoreId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Writes the model's values onto the existing Outlook contact and saves it; this includes
        /// FileAs, so the model's FileAs replaces the value Outlook had generated.
        /// </summary>
        public void UpdateContact(OutlookContactItem contactItem)
        {
            try
            {
                Outlook.ContactItem olContact = GetContactItem(contactItem.EntryId, contactItem.StoreId);
                olContact.FileAs = contactItem.FileAs;
                olContact.Title = contactItem.Title;
                olContact.FirstName = contactItem.FirstName;
                olContact.LastName = contactItem.LastName;
                olContact.CompanyName = contactItem.CompanyName;
                olContact.BusinessAddressStreet = contactItem.BusinessAddressStreet;
                olContact.HomeAddressStreet = contactItem.HomeAddressStreet;
                olContact.BusinessAddressPostalCode = contactItem.BusinessAddressPostalCode;
                olContact.HomeAddressPostalCode = contactItem.HomeAddressPostalCode;
                olContact.BusinessAddressCity = contactItem.BusinessAddressCity;
                olContact.HomeAddressCity = contactItem.HomeAddressCity;
                olContact.Categories = contactItem.CategoriesString;
                olContact.AssistantTelephoneNumber = contactItem.AssistantTelephoneNumber;
                olContact.Business2TelephoneNumber = contactItem.Business2TelephoneNumber;
                olContact.BusinessFaxNumber = contactItem.BusinessFaxNumber;
                olContact.BusinessTelephoneNumber = contactItem.BusinessTelephoneNumber;
                olContact.CallbackTelephoneNumber = contactItem.CallbackTelephoneNumber;
                olContact.CarTelephoneNumber = contactItem.CarTelephoneNumber;
                olContact.CompanyMainTelephoneNumber = contactItem.CompanyMainTelephoneNumber;
                olContact.Home2TelephoneNumber = contactItem.Home2TelephoneNumber;
                olContact.HomeFaxNumber = contactItem.HomeFaxNumber;
                olContact.HomeTelephoneNumber = contactItem.HomeTelephoneNumber;
                olContact.ISDNNumber = contactItem.ISDNNumber;
                olContact.MobileTelephoneNumber = contactItem.MobileTelephoneNumber;
                olContact.OtherFaxNumber = contactItem.OtherFaxNumber;
                olContact.OtherTelephoneNumber = contactItem.OtherTelephoneNumber;
                olContact.PagerNumber = contactItem.PagerNumber;
                olContact.PrimaryTelephoneNumber = contactItem.PrimaryTelephoneNumber;
                olContact.RadioTelephoneNumber = contactItem.RadioTelephoneNumber;
                olContact.TelexNumber = contactItem.TelexNumber;
                olContact.TTYTDDTelephoneNumber = contactItem.TTYTDDTelephoneNumber;
                olContact.Email1Address = contactItem.Email1Address;
                olContact.Email2Address = contactItem.Email2Address;
                olContact.Email3Address = contactItem.Email3Address;
                olContact.Birthday = contactItem.OutlooCompatibleBirthday;
                // Saving before the release keeps the changes; releasing first would discard the
                // unsaved edits along with the reference.
                olContact.Save();

                //Release COM object
                if (System.Runtime.InteropServices.Marshal.IsComObject(olContact)) System.Runtime.InteropServices.Marshal.ReleaseComObject(olContact);
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("An error occured while trying to add a new Outlook ContactItem. (FolderPath: {0}, StoreId: {1})", contactItem.Folder.EntryId, contactItem.Folder.StoreId);
                ExceptionHelper.LogException(ex, errorMessage);
                throw new OutlookException(errorMessage, ex);
            }
        }
        #endregion

        /// <summary>
        /// Chooses how availability is decided from the OutlookSettings configuration: the two
        /// forced settings return at once without touching the registry, and Automatic defers to
        /// the registry check.
        /// </summary>
        private bool Detect()
        {
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Detecting if Outlook application is installed...");
            }
            ConfigurationManager configManager = ConfigurationManager.GetInstance();
            Configuration.OutlookSettings configSettings = configManager.GetSetting<Configuration.OutlookSettings>();
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace("Current Outlook detection setting = {0}", configSettings.OutlookDetectionType);
            }
            switch (configSettings.OutlookDetectionType)
            {
                case zalnomex.CallIt.Configuration.OutlookDetectionType.Automatic:
                    return DetectAutomatically();
                case zalnomex.CallIt.Configuration.OutlookDetectionType.ForceAvailable:
                    return true;
                case zalnomex.CallIt.Configuration.OutlookDetectionType.ForceUnavailable:
                    return false;
                default:
                    // An unhandled setting value throws here; Initialize does not catch it.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Decides availability from the registry in two steps: it first finds the CLSID registered
        /// for the Outlook ProgID, then checks that this CLSID has a LocalServer32 key. The class
        /// is only treated as usable when both steps succeed. Any exception, for example a denied
        /// registry read, is logged and treated as unavailable.
        /// </summary>
        private bool DetectAutomatically()
        {
            try
            {
                string keyClassFound1 = @"HKEY_CLASSES_ROOT\Outlook.Application\CLSID";
                string keyClassFound2 = @"HKEY_CLASSES_ROOT\Outlook.Application.14\CLSID";
                if (Logger.IsTraceEnabled)
                {
                    Logger.Trace("Getting default registry value in {0}", keyClassFound1);
                }
                // Registry.GetValue with an empty value name reads the key's default value and
                // returns null when the key is missing, so a missing key and an empty value are
                // handled alike.
                string clsIdFound = Microsoft.Win32.Registry.GetValue(keyClassFound1, "", null) as string;
                if (string.IsNullOrEmpty(clsIdFound))
                {
                    if (Logger.IsWarnEnabled)
                    {
                        Logger.Warn("Registry value empty in {0}", keyClassFound1);
                    }
                    if (Logger.IsTraceEnabled)
                    {
                        Logger.Trace("Getting default registry value in {0}", keyClassFound2);
                    }
                    // The versioned ProgID key is only consulted when the first key gave no CLSID;
                    // if neither gives one, detection ends with false.
                    clsIdFound = Microsoft.Win32.Registry.GetValue(keyClassFound2, "", null) as string;
                    if (string.IsNullOrEmpty(clsIdFound))
                    {
                        if (Logger.IsWarnEnabled)
                        {
                            Logger.Warn("Registry value empty in {0}", keyClassFound2);
                        }
                        return false;
                    }
                    if (Logger.IsTraceEnabled)
                    {
                        Logger.Trace("Registry value in {0} is '{1}'", keyClassFound2, clsIdFound);
                    }
                }
                else
                {
                    if(Logger.IsTraceEnabled)
                    {
                        Logger.Trace("Registry value in {0} is '{1}'", keyClassFound1, clsIdFound);
                    }
                }
                if(Logger.IsTraceEnabled)
                { 
                    Logger.Trace("Checking registry keys to determine if Outlook is accessible for '{0}'...", clsIdFound);
                }
                // Example: if the CLSID read was "{X}", this reads the default value of
                // HKEY_CLASSES_ROOT\CLSID\{X}\LocalServer32. A missing key, or a key without a
                // default value, yields null and so false.
                bool isAccessible = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\CLSID\" + clsIdFound + @"\LocalServer32", "", null) != null;
                if (isAccessible)
                {
                    if (Logger.IsTraceEnabled)
                    {
                        Logger.Trace(@"Application is accessible. ({0})", clsIdFound);
                    }
                }
                else
                {
                    if (Logger.IsWarnEnabled)
                    {
                        Logger.Warn(@"Application is NOT accessible. ({0})", clsIdFound);
                    }
                }
                return isAccessible;
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error("Unexception exception while trying DetectClass...");
                    Logger.Error(ex.Message);
                }
                return false;
            }
        }

        #region
        /// <summary>
        /// Creates, saves and returns a journal entry for one phone call between two numbers,
        /// linked to the Outlook contacts behind those numbers where they can be found. Start falls
        /// back to the current time, and End stays unset when no end time is given.
        /// OutlookException from CreateJournalItem or GetContactItem is not caught here and reaches
        /// the caller.
        /// </summary>
        public Outlook.JournalItem CreatePhoneCallJournalItem(string fromNumber, string toNumber, zalnomex.CallIt.Frontend.Modules.CallType callType, DateTime? startDateTime = null, DateTime? endDateTime = null)
        {
            // Both numbers are resolved through ContactManager to find their contacts for linking;
            // GetJournalItemSubject below repeats these lookups for itself.
            PhoneNumber fromNumberDB = ContactManager.Current.FindPhoneNumber(fromNumber);
            PhoneNumber toNumberDB = ContactManager.Current.FindPhoneNumber(toNumber);

            Outlook.JournalItem phoneCallJournalItem = CreateJournalItem();
            // Sets the journal entry type to the plain text "Phone call".
            phoneCallJournalItem.Type = "Phone call";
            if (startDateTime != null)
            {
                phoneCallJournalItem.Start = startDateTime.Value;    
            }
            else
            {
                phoneCallJournalItem.Start = DateTime.Now;
            }
            if (endDateTime != null)
            {
                phoneCallJournalItem.End = endDateTime.Value;
            }

            // A number gets a link only when it was found, has a contact, that contact has a
            // SyncIdentifier, and the identifier resolves to an Outlook contact; a failure at any
            // step quietly skips that link.
            if (phoneCallJournalItem.Links != null)
            {
                if (fromNumberDB != null)
                {
                    if (fromNumberDB.Contact?.SyncIdentifier != null)
                    {
                        Outlook.ContactItem olFromContact = GetContactItem(fromNumberDB.Contact);
                        if (olFromContact != null)
                        {
                            // The returned Link is not used; adding it to Links is what attaches
                            // the contact to the entry.
                            Outlook.Link tmp = phoneCallJournalItem.Links.Add(olFromContact);
                        }
                    }
                }
                if (toNumberDB != null)
                {
                    if (toNumberDB.Contact?.SyncIdentifier != null)
                    {
                        Outlook.ContactItem olToContact = GetContactItem(toNumberDB.Contact);
                        if (olToContact != null)
                        {
                            Outlook.Link tmp2 = phoneCallJournalItem.Links.Add(olToContact);
                        }
                    }
                }
            }

            // The subject is set last, after the links, and the entry is saved once with all
            // values.
            phoneCallJournalItem.Subject = GetJournalItemSubject(fromNumber, toNumber, callType);
            phoneCallJournalItem.Save();
            return phoneCallJournalItem;
        }

        /// <summary>
        /// Generates a default text for a journal item subject
        /// </summary>
        public string GetJournalItemSubject(string fromNumber, string toNumber, zalnomex.CallIt.Frontend.Modules.CallType callType)
        {
            // Picks the subject template for the call type and fills in the two numbers: each
            // %from% is replaced with the dialable form of the found from number, and each %to%
            // with that of the to number. Example: a template "Call from %from% to %to%" with
            // dialable forms "111" and "222" gives "Call from 111 to 222".
            zalnomex.CallIt.Configuration.OutlookJournalSettings journalSettings = zalnomex.CallIt.Configuration.ConfigurationManager.GetInstance().GetSetting<Configuration.OutlookJournalSettings>();
            PhoneNumber fromNumberDB = ContactManager.Current.FindPhoneNumber(fromNumber);
            PhoneNumber toNumberDB = ContactManager.Current.FindPhoneNumber(toNumber);
            string journalItemSubject = "";
            switch (callType)
            {
                case zalnomex.CallIt.Frontend.Modules.CallType.Incomming:
                    // A null template counts as empty, so the result is an empty subject instead
                    // of an exception from Replace.
                    journalItemSubject = journalSettings.IncommingCallTemplate ?? "";
                    journalItemSubject = journalItemSubject.Replace(@"%from%", fromNumberDB.GetDialableNumber());
                    journalItemSubject = journalItemSubject.Replace(@"%to%", toNumberDB.GetDialableNumber());
                    break;
                case zalnomex.CallIt.Frontend.Modules.CallType.Outgoing:
                    journalItemSubject = journalSettings.OutgoingCallTemplate ?? "";
                    journalItemSubject = journalItemSubject.Replace(@"%from%", fromNumberDB.GetDialableNumber());
                    journalItemSubject = journalItemSubject.Replace(@"%to%", toNumberDB.GetDialableNumber());
                    break;
                case zalnomex.CallIt.Frontend.Modules.CallType.Missed:
                    journalItemSubject = journalSettings.MissedCallTemplate ?? "";
                    journalItemSubject = journalItemSubject.Replace(@"%from%", fromNumberDB.GetDialableNumber());
                    journalItemSubject = journalItemSubject.Replace(@"%to%", toNumberDB.GetDialableNumber());
                    break;
                default:
                    // Call types other than the three handled ones are rejected rather than given
                    // an empty subject.
                    throw new NotSupportedException("Unknown zalnomex.CallIt.Frontend.Modules.CallType");
            }
            return journalItemSubject;
        }
        #endregion
    }
}
