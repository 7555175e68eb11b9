/*
 * Wraps Outlook through COM interop: a lazily created shared instance decides once whether Outlook
 * may be used, and its methods read, create, update, delete and display contacts, mails and
 * journal items. Availability comes from the OutlookSettings detection type, which either forces
 * the answer or probes the registry and asks OutlookHelper whether the version found there is
 * usable. Every method that talks to Outlook creates an Application object from a fixed CLSID,
 * directly or through GetContactItem or CreateJournalItem, and reaches folders and items through
 * the MAPI namespace. Most methods trace-log failures and rethrow them wrapped in
 * InvalidOperationException, while ExistsContact and the two open methods return false instead.
 * Phone-call journal items look up both numbers in the LiteDb store, link any Outlook-backed
 * contacts and build their subject from configured masks.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Shared.Database;

#endregion

using zalnomex.CallIt.Logger;

namespace zalnomex.CallIt.Frontend.Outlook
{
	/// <summary>
	/// Current runs Initialize before publishing the instance, so IsOutlookAvailable only reflects
	/// the detection result on an initialized instance; one built with new reports false until
	/// Initialize is called.
	/// </summary>
	public class OutlookManager
	{
		#region Static

		/// <summary>
		/// Turns the configured detection type into a yes/no answer. Only Auto touches the
		/// registry, so Enabled and Disabled also skip the OutlookHelper version check.
		/// </summary>
		private static bool IsAvailable()
		{
			if (Logger.IsTraceEnabled)
			{
				Logger.Trace("Detecting outlook availability ...");
			}

			// Settings are read at call time, but Initialize stores the result, so later
			// configuration changes do not alter IsOutlookAvailable on the shared instance.
			OutlookSettings outlookSettings = ConfigManager.Current.GetSetting<OutlookSettings>();

			if (Logger.IsTraceEnabled)
			{
				Logger.Trace("Outlook Detection Type {0}", outlookSettings.DetectionType);
			}

			// Auto probes the registry, while Enabled and Disabled force the result without
			// probing. Initialize does not catch the exception thrown for an unknown value, so it
			// reaches whoever reads Current.
			switch (outlookSettings.DetectionType)
			{
				case OutlookDetectionType.Auto:
					return DetectOutlook();

				case OutlookDetectionType.Enabled:
					return true;

				case OutlookDetectionType.Disabled:
					return false;

				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Reads the default value under the Office key and, if that is missing or blank, under the
		/// Outlook Versions key, then lets OutlookHelper.IsUsable judge the string. Any exception,
		/// from registry access or from IsUsable, is logged as an error and counted as unavailable,
		/// so detection itself never throws.
		/// </summary>
		private static bool DetectOutlook()
		{
			try
			{
				const string REG_OUTLOOK_MAIN_KEY = @"SOFTWARE\Microsoft\Office";
				const string REG_OUTLOOK_VERSION = @"SOFTWARE\Microsoft\Office\Outlook\Versions";

				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("Try to fetch value [{0}] from registry subkeys ...", REG_OUTLOOK_MAIN_KEY);
				}

				// The empty value name selects the key's default value; the as-cast turns a
				// missing key, a missing value or a non-string value into null, and each of these
				// leads to the fallback below.
				string iCurrentOutlookVersion = Microsoft.Win32.Registry.GetValue(REG_OUTLOOK_MAIN_KEY, "", null) as string;

				if (string.IsNullOrWhiteSpace(iCurrentOutlookVersion))
				{
					if (Logger.IsWarnEnabled)
					{
						Logger.Warn("Cannot fetch value [{0}] from registry subkeys", REG_OUTLOOK_MAIN_KEY);
					}

					if (Logger.IsTraceEnabled)
					{
						Logger.Trace("Try to fetch value [{0}] from registry subkeys ...", REG_OUTLOOK_VERSION);
					}

					// Second attempt; its result replaces the first, so later logging and the
					// usability check see whichever key produced a value.
					iCurrentOutlookVersion = Microsoft.Win32.Registry.GetValue(REG_OUTLOOK_VERSION, "", null) as string;

					if (string.IsNullOrWhiteSpace(iCurrentOutlookVersion))
					{
						if (Logger.IsWarnEnabled)
						{
							Logger.Warn("Cannot fetch value [{0}] from registry subkeys", REG_OUTLOOK_VERSION);
						}

						// Both lookups failed, so Outlook counts as absent without consulting
						// OutlookHelper.
						return false;
					}
					if (Logger.IsTraceEnabled)
					{
						Logger.Trace(@"Found value for Outlook (from registry key: [HKEY_LOCAL_MACHINE\{0}]: {1}", REG_OUTLOOK_VERSION, iCurrentOutlookVersion);
					}
				}
				else if (Logger.IsTraceEnabled)
				{
					Logger.Trace(@"Found value for Outlook (from registry key: [HKEY_LOCAL_MACHINE\{0}]: {1}", REG_OUTLOOK_MAIN_KEY, iCurrentOutlookVersion);
				}

				if (Logger.IsTraceEnabled)
				{
					Logger.Trace(@"Available outlook version: {0}", iCurrentOutlookVersion);
				}

				// The registry string is passed unchanged; the usability decision and its rules
				// belong to OutlookHelper, and this method returns its answer as is.
				bool isUsable = OutlookHelper.IsUsable(iCurrentOutlookVersion);

				if (isUsable)
				{
					if (Logger.IsTraceEnabled)
					{
						Logger.Trace("Outlook version {0} is usable", iCurrentOutlookVersion);
					}
				}
				else if (Logger.IsWarnEnabled)
				{
					Logger.Warn("Outlook version {0} is not usable", iCurrentOutlookVersion);
				}

				return isUsable;
			}
			catch (Exception ex)
			{
				if (Logger.IsErrorEnabled)
				{
					Logger.Error("Exception thrown by DetectAvaialability()");
					Logger.Error(ex.ToString());
				}

				return false;
			}
		}

		#endregion

		/// <summary>
		/// Static and shared by all instances and by the static detection code.
		/// </summary>
		private static readonly NLog.Logger Logger = LogFactory.CreateLogger(typeof(OutlookManager));

		/// <summary>
		/// Guards only the first creation of the shared instance; the interop methods take no lock.
		/// </summary>
		private static readonly object SyncRoot = new object();

		/// <summary>
		/// Volatile so that a thread seeing a non-null value in the unlocked check also sees the
		/// fully initialized instance written under the lock.
		/// </summary>
		private static volatile OutlookManager _Current;

		/// <summary>
		/// Double-checked creation: the first caller builds and initializes under the lock, and the
		/// instance is assigned only after Initialize returns. If Initialize throws, for an
		/// unsupported detection type, _Current stays null and the next access tries again.
		/// </summary>
		public static OutlookManager Current
		{
			get
			{
				if (_Current == null)
				{
					lock (SyncRoot)
					{
						if (_Current == null)
						{
							OutlookManager outlookManager = new OutlookManager();

							outlookManager.Initialize();
							_Current = outlookManager;
						}
					}
				}

				return _Current;
			}
		}

		/// <summary>
		/// Written only by Initialize; read through IsOutlookAvailable.
		/// </summary>
		private bool _OutlookAvailable;

		public bool IsOutlookAvailable
		{
			get { return _OutlookAvailable; }
		}

		/// <summary>
		/// Adds a new contact to the Outlook folder given by the item's Folder, copies the local
		/// fields onto it and saves. It then writes back the FullName that Outlook holds after
		/// saving and the new EntryID, so the caller's object can locate the Outlook item later.
		/// </summary>
		public void AddContact(OutlookContactItem contactItem)
		{
			try
			{
				// Creates an instance of the COM class with this CLSID and casts it to Outlook's
				// Application interface; the cast throws if the object does not implement it.
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				// A folder is resolved by both its entry ID and its store ID; a wrong pair throws
				// and ends up wrapped below.
				Microsoft.Office.Interop.Outlook.MAPIFolder outlookFolder = outlookNameSpace.GetFolderFromID(contactItem.Folder.EntryID, contactItem.Folder.StoreID);

				// Items.Add returns an untyped object, so it is cast to ContactItem before the
				// fields are set.
				Microsoft.Office.Interop.Outlook.ContactItem newContact = (Microsoft.Office.Interop.Outlook.ContactItem)outlookFolder.Items.Add(Microsoft.Office.Interop.Outlook.OlItemType.olContactItem);

				newContact.FirstName = contactItem.FirstName;
				newContact.MiddleName = contactItem.MiddleName;
				newContact.LastName = contactItem.LastName;

				newContact.CompanyName = contactItem.CompanyName;
				newContact.Department = contactItem.Department;
				newContact.JobTitle = contactItem.JobTitle;

				newContact.Email1Address = contactItem.Email1;
				newContact.Email2Address = contactItem.Email2;
				newContact.Email3Address = contactItem.Email3;

				newContact.FullName = contactItem.PhoneNumberName;
				newContact.HomeFaxNumber = contactItem.HomeFax;
				newContact.HomeTelephoneNumber = contactItem.HomePhone;
				newContact.Home2TelephoneNumber = contactItem.HomePhone2;
				newContact.BusinessFaxNumber = contactItem.BusinessFax;
				newContact.BusinessTelephoneNumber = contactItem.BusinessPhone;
				newContact.Business2TelephoneNumber = contactItem.BusinessPhone2;

				newContact.MobileTelephoneNumber = contactItem.MobilePhone;

				newContact.BusinessHomePage = contactItem.BusinessHomePage;
				newContact.PersonalHomePage = contactItem.PersonalHomePage;

				newContact.HomeAddressStreet = contactItem.HomeAddressStreet;
				newContact.HomeAddressCity = contactItem.HomeAddressCity;
				newContact.HomeAddressPostalCode = contactItem.HomeAddressPostalCode;
				newContact.HomeAddressCountry = contactItem.HomeAddressCountry;
				newContact.HomeAddressState = contactItem.HomeAddressState;

				newContact.BusinessAddressStreet = contactItem.BusinessAddressStreet;
				newContact.BusinessAddressCity = contactItem.BusinessAddressCity;
				newContact.BusinessAddressPostalCode = contactItem.BusinessAddressPostalCode;
				newContact.BusinessAddressCountry = contactItem.BusinessAddressCountry;
				newContact.BusinessAddressState = contactItem.BusinessAddressState;

				newContact.OtherAddressStreet = contactItem.OtherAddressStreet;
				newContact.OtherAddressCity = contactItem.OtherAddressCity;
				newContact.OtherAddressPostalCode = contactItem.OtherAddressPostalCode;
				newContact.OtherAddressCountry = contactItem.OtherAddressCountry;
				newContact.OtherAddressState = contactItem.OtherAddressState;

				// Saving comes before reading EntryID, because Outlook assigns the entry ID of a
				// new item when it is saved.
				newContact.Save();

				contactItem.PhoneNumberName = newContact.FullName;
				contactItem.EntryId = newContact.EntryID;

				// Releases the runtime callable wrapper of the new contact; the returned reference
				// count is not used.
				int result = System.Runtime.InteropServices.Marshal.ReleaseComObject(newContact);
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown creating a contact in folder {0}/{1}", contactItem.Folder.EntryID, contactItem.Folder.StoreID);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Opens an unsaved new-contact form with the business number filled in. Display(false)
		/// shows it without blocking, so the method returns at once and saving is left to the user.
		/// </summary>
		public void CreateContact(string phoneNumber)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = (Microsoft.Office.Interop.Outlook.ContactItem)outlookApplication.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olContactItem);

				outlookContactItem.BusinessTelephoneNumber = phoneNumber;
				outlookContactItem.Display(false);
			}
			catch (Exception ex)
			{
				string exceptionMessage = "Exception thrown creating a contact.";

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Returns the new contact added to the given folder without saving it; the caller sets its
		/// fields, calls Save and holds the COM reference.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.ContactItem CreateContact(string folderEntryId, string folderStoreId)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				Microsoft.Office.Interop.Outlook.MAPIFolder outlookFolder = outlookNameSpace.GetFolderFromID(folderEntryId, folderStoreId);

				return (Microsoft.Office.Interop.Outlook.ContactItem)outlookFolder.Items.Add(Microsoft.Office.Interop.Outlook.OlItemType.olContactItem);
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown creating a contact in folder {0}/{1}", folderEntryId, folderStoreId);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Returns a new, unsaved journal item. The null check throws inside the try, so that case
		/// reaches the caller as an InvalidOperationException wrapping another one with the same
		/// message.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.JournalItem CreateJournalItem()
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.JournalItem outlookJournalItem = (Microsoft.Office.Interop.Outlook.JournalItem)outlookApplication.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olJournalItem);

				if (outlookJournalItem == null)
				{
					throw new InvalidOperationException("Exception thrown by 'CreateJournalItem()'");
				}
				return outlookJournalItem;
			}
			catch (Exception ex)
			{
				string exceptionMessage = "Exception thrown by 'CreateJournalItem()'";

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Opens a non-modal draft mail with the given recipient, subject and body; the mail is not
		/// sent here.
		/// </summary>
		public void CreateMail(string to, string subject, string body)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.MailItem newMail = (Microsoft.Office.Interop.Outlook.MailItem)outlookApplication.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
				newMail.Body = body;
				newMail.To = to;
				newMail.Subject = subject;
				newMail.Display(false);
			}
			catch (Exception ex)
			{
				string exceptionMessage = "Exception thrown creating an email.";

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Resolves the Outlook item through GetContactItem and deletes it. A lookup failure
		/// arrives already wrapped and is wrapped once more; a null result, for an ID that is not a
		/// contact, fails at Delete and is wrapped as well.
		/// </summary>
		public void DeleteContact(OutlookContactItem contactItem)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = GetContactItem(contactItem.EntryId, contactItem.FolderEntryId);
				outlookContactItem.Delete();

				int result = System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookContactItem);
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown by 'DeleteContact()' deleting contact {0} in folder {1}/{2}", contactItem.EntryId, contactItem.Folder.EntryID, contactItem.Folder.StoreID);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Returns true whenever GetItemFromID does not throw. The result is not type-checked, so
		/// an item of any kind with that ID counts, and any failure, including failure to start
		/// Outlook, yields false.
		/// </summary>
		public bool ExistsContact(string entryId, string storeId)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				object outlookItem = outlookNameSpace.GetItemFromID(entryId, storeId);
				return true;
			}
			catch
			{
				//swalled exception
			}

			return false;
		}

		/// <summary>
		/// Applies filter through Items.Restrict to the default Journal folder of the current
		/// profile. OfType skips results that are not JournalItem, and ToList builds the list
		/// before returning.
		/// </summary>
		public List<Microsoft.Office.Interop.Outlook.JournalItem> FindJournalItems(string filter)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				Microsoft.Office.Interop.Outlook.MAPIFolder outlookFolder = outlookNameSpace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderJournal);

				Microsoft.Office.Interop.Outlook.Items lookupItems = outlookFolder.Items.Restrict(filter);

				return lookupItems.OfType<Microsoft.Office.Interop.Outlook.JournalItem>().ToList();
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format(@"Exception thrown by 'LoadContactItems()' with filter {0}{1}", filter, ".");

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Accepts only contacts whose UserID1 is "Outlook" and expects UserID as
		/// "storeId|entryId". For example "S|E" splits into two fields and calls
		/// GetContactItem("E", "S"). Any other field count, as with no separator or two of them,
		/// returns null; a null UserID throws from Split.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.ContactItem GetContactItem(Contact contact)
		{
			if (contact.UserID1 != "Outlook")
			{
				throw new ArgumentException("Loading external contacts not supported yet.", "contact");
			}

			string[] lFields = contact.UserID.Split('|');
			switch (lFields.Length)
			{
				case 2:
					// The store ID comes first in UserID but second in the call below, so the
					// fields are swapped when passed on.
					string lStoreID = lFields[0];
					string lEntryID = lFields[1];

					return GetContactItem(lEntryID, lStoreID);

				default:
					return null;
			}
		}

		/// <summary>
		/// Returns null rather than throwing when the ID resolves to an item that is not a contact;
		/// a failed lookup is logged and rethrown as InvalidOperationException.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.ContactItem GetContactItem(string entryId, string storeId)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				object outlookItem = outlookNameSpace.GetItemFromID(entryId, storeId);
				return outlookItem as Microsoft.Office.Interop.Outlook.ContactItem;
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown by 'GetContactItem()' loading contact with entryId {0} and storeId {1}", entryId, storeId);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Detects whether Outlook is available.
		/// </summary>
		public void Initialize()
		{
			if (Logger.IsTraceEnabled)
			{
				Logger.Trace("Initializing outlook manager ...");
			}

			if (Logger.IsTraceEnabled)
			{
				Logger.Trace("Detecting outlook availability ...");
			}

			_OutlookAvailable = IsAvailable();

			if (Logger.IsTraceEnabled)
			{
				// Fills the placeholder with "" or "un", giving "Outlook available" or "Outlook
				// unavailable".
				Logger.Trace("Outlook {0}available", _OutlookAvailable ? "" : "un");
			}

			if (Logger.IsTraceEnabled)
			{
				Logger.Trace("Initializing outlook manager ... done");
			}
		}

		/// <summary>
		/// Wraps each contact in the folder in an OutlookContactItem and skips other item kinds.
		/// Every enumerated wrapper is released right after, so OutlookContactItem can rely only on
		/// what its constructor reads; calls on a wrapper whose count has dropped to zero fail.
		/// </summary>
		public List<OutlookContactItem> LoadContacts(OutlookFolder folder)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				Microsoft.Office.Interop.Outlook.MAPIFolder outlookFolder = outlookNameSpace.GetFolderFromID(folder.EntryID, folder.StoreID);

				List<OutlookContactItem> contactItems = new List<OutlookContactItem>();
				foreach (object item in outlookFolder.Items)
				{
					if (item is Microsoft.Office.Interop.Outlook.ContactItem)
					{
						contactItems.Add(new OutlookContactItem(folder, item as Microsoft.Office.Interop.Outlook.ContactItem));
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
				}
				return contactItems;
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format(@"Exception thrown by 'LoadContactItems()' with folder {0} ({1}/{2})", folder.Name, folder.StoreID, folder.EntryID);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Lists the top-level folders of the MAPI namespace; entries that are not MAPIFolder are
		/// skipped. As in LoadContacts, each wrapper is released right after its OutlookFolder is
		/// built.
		/// </summary>
		public List<OutlookFolder> LoadFolderItems()
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				List<OutlookFolder> folders = new List<OutlookFolder>();
				foreach (object item in outlookNameSpace.Folders)
				{
					Microsoft.Office.Interop.Outlook.MAPIFolder mapiFolderItem = item as Microsoft.Office.Interop.Outlook.MAPIFolder;
					if (mapiFolderItem != null)
					{
						folders.Add(new OutlookFolder(mapiFolderItem));
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
				}
				return folders;
			}
			catch (Exception ex)
			{
				string exceptionMessage = @"Exception thrown by 'LoadFolderItems()'";

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Same as the overload above but for the direct child folders of the folder given by its
		/// entry and store IDs.
		/// </summary>
		public List<OutlookFolder> LoadFolderItems(OutlookFolder parentFolder)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.Application outlookApplication =
					(Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("0006F03A-0000-0000-C000-000000000046")));

				Microsoft.Office.Interop.Outlook.NameSpace outlookNameSpace = outlookApplication.GetNamespace("MAPI");

				Microsoft.Office.Interop.Outlook.MAPIFolder outlookFolder = outlookNameSpace.GetFolderFromID(parentFolder.EntryID, parentFolder.StoreID);

				List<OutlookFolder> folders = new List<OutlookFolder>();
				foreach (object item in outlookFolder.Folders)
				{
					Microsoft.Office.Interop.Outlook.MAPIFolder mapiFolderItem = item as Microsoft.Office.Interop.Outlook.MAPIFolder;
					if (mapiFolderItem != null)
					{
						folders.Add(new OutlookFolder(mapiFolderItem));
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
				}
				return folders;
			}
			catch (Exception ex)
			{
				string exceptionMessage = @"Exception thrown by 'LoadFolderItems()'";

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Shows the contact modally: Display(true) blocks until the form is closed. Any failure,
		/// including a null item, is logged and turns into false.
		/// </summary>
		public bool OpenContact(OutlookContactItem contact)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = GetContactItem(contact.EntryId, contact.FolderEntryId);

				outlookContactItem.Display(true);
				return true;
			}
			catch (Exception ex)
			{
				Logger.TraceException(ex, "Exception thrown by 'OpenContact()'");
			}

			return false;
		}

		/// <summary>
		/// Shows the contact without blocking. A non-Outlook contact throws ArgumentException, and
		/// a malformed UserID gives a null item that fails at Display; both are caught, logged and
		/// return false.
		/// </summary>
		public bool OpenContactItem(Contact contact)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = GetContactItem(contact);

				outlookContactItem.Display(false);
				return true;
			}
			catch (Exception ex)
			{
				Logger.TraceException(ex, "Exception thrown by 'OpenContact()'");
			}

			return false;
		}

		/// <summary>
		/// Copies the current Outlook values over the local fields, with FullName going into
		/// PhoneNumberName. Nothing is saved to Outlook; only the fetched item's wrapper is
		/// released.
		/// </summary>
		public void RefreshContact(OutlookContactItem contactItem)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = GetContactItem(contactItem.EntryId, contactItem.FolderEntryId);

				contactItem.PhoneNumberName = outlookContactItem.FullName;

				contactItem.FirstName = outlookContactItem.FirstName;
				contactItem.MiddleName = outlookContactItem.MiddleName;
				contactItem.LastName = outlookContactItem.LastName;

				contactItem.CompanyName = outlookContactItem.CompanyName;
				contactItem.Department = outlookContactItem.Department;
				contactItem.JobTitle = outlookContactItem.JobTitle;

				contactItem.Email1 = outlookContactItem.Email1Address;
				contactItem.Email2 = outlookContactItem.Email2Address;
				contactItem.Email3 = outlookContactItem.Email3Address;

				contactItem.HomePhone = outlookContactItem.HomeTelephoneNumber;
				contactItem.HomePhone2 = outlookContactItem.Home2TelephoneNumber;
				contactItem.BusinessFax = outlookContactItem.BusinessFaxNumber;
				contactItem.BusinessPhone = outlookContactItem.BusinessTelephoneNumber;
				contactItem.BusinessPhone2 = outlookContactItem.Business2TelephoneNumber;

				contactItem.HomeFax = outlookContactItem.HomeFaxNumber;
				contactItem.MobilePhone = outlookContactItem.MobileTelephoneNumber;

				contactItem.BusinessHomePage = outlookContactItem.BusinessHomePage;
				contactItem.PersonalHomePage = outlookContactItem.PersonalHomePage;

				contactItem.HomeAddressStreet = outlookContactItem.HomeAddressStreet;
				contactItem.HomeAddressCity = outlookContactItem.HomeAddressCity;
				contactItem.HomeAddressPostalCode = outlookContactItem.HomeAddressPostalCode;
				contactItem.HomeAddressCountry = outlookContactItem.HomeAddressCountry;
				contactItem.HomeAddressState = outlookContactItem.HomeAddressState;

				contactItem.BusinessAddressStreet = outlookContactItem.BusinessAddressStreet;
				contactItem.BusinessAddressCity = outlookContactItem.BusinessAddressCity;
				contactItem.BusinessAddressPostalCode = outlookContactItem.BusinessAddressPostalCode;
				contactItem.BusinessAddressCountry = outlookContactItem.BusinessAddressCountry;
				contactItem.BusinessAddressState = outlookContactItem.BusinessAddressState;

				contactItem.OtherAddressStreet = outlookContactItem.OtherAddressStreet;
				contactItem.OtherAddressCity = outlookContactItem.OtherAddressCity;
				contactItem.OtherAddressPostalCode = outlookContactItem.OtherAddressPostalCode;
				contactItem.OtherAddressCountry = outlookContactItem.OtherAddressCountry;
				contactItem.OtherAddressState = outlookContactItem.OtherAddressState;

				int result = System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookContactItem);
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown creating a contact in folder {0}/{1}", contactItem.Folder.EntryID, contactItem.Folder.StoreID);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Pushes the local values, Title included, onto the existing Outlook contact and saves it.
		/// If the lookup returns null, the first assignment throws and the failure is wrapped
		/// below.
		/// </summary>
		public void UpdateContact(OutlookContactItem contactItem)
		{
			try
			{
				Microsoft.Office.Interop.Outlook.ContactItem outlookContactItem = GetContactItem(contactItem.EntryId, contactItem.FolderEntryId);

				outlookContactItem.Title = contactItem.Title;

				outlookContactItem.FirstName = contactItem.FirstName;
				outlookContactItem.MiddleName = contactItem.MiddleName;
				outlookContactItem.LastName = contactItem.LastName;

				outlookContactItem.CompanyName = contactItem.CompanyName;
				outlookContactItem.Department = contactItem.Department;
				outlookContactItem.JobTitle = contactItem.JobTitle;

				outlookContactItem.Email1Address = contactItem.Email1;
				outlookContactItem.Email2Address = contactItem.Email2;
				outlookContactItem.Email3Address = contactItem.Email3;

				outlookContactItem.FullName = contactItem.PhoneNumberName;
				outlookContactItem.HomeFaxNumber = contactItem.HomeFax;
				outlookContactItem.HomeTelephoneNumber = contactItem.HomePhone;
				outlookContactItem.Home2TelephoneNumber = contactItem.HomePhone2;
				outlookContactItem.BusinessFaxNumber = contactItem.BusinessFax;
				outlookContactItem.BusinessTelephoneNumber = contactItem.BusinessPhone;
				outlookContactItem.Business2TelephoneNumber = contactItem.BusinessPhone2;

				outlookContactItem.MobileTelephoneNumber = contactItem.MobilePhone;

				outlookContactItem.BusinessHomePage = contactItem.BusinessHomePage;
				outlookContactItem.PersonalHomePage = contactItem.PersonalHomePage;

				outlookContactItem.HomeAddressStreet = contactItem.HomeAddressStreet;
				outlookContactItem.HomeAddressCity = contactItem.HomeAddressCity;
				outlookContactItem.HomeAddressPostalCode = contactItem.HomeAddressPostalCode;
				outlookContactItem.HomeAddressCountry = contactItem.HomeAddressCountry;
				outlookContactItem.HomeAddressState = contactItem.HomeAddressState;

				outlookContactItem.BusinessAddressStreet = contactItem.BusinessAddressStreet;
				outlookContactItem.BusinessAddressCity = contactItem.BusinessAddressCity;
				outlookContactItem.BusinessAddressPostalCode = contactItem.BusinessAddressPostalCode;
				outlookContactItem.BusinessAddressCountry = contactItem.BusinessAddressCountry;
				outlookContactItem.BusinessAddressState = contactItem.BusinessAddressState;

				outlookContactItem.OtherAddressStreet = contactItem.OtherAddressStreet;
				outlookContactItem.OtherAddressCity = contactItem.OtherAddressCity;
				outlookContactItem.OtherAddressPostalCode = contactItem.OtherAddressPostalCode;
				outlookContactItem.OtherAddressCountry = contactItem.OtherAddressCountry;
				outlookContactItem.OtherAddressState = contactItem.OtherAddressState;

				outlookContactItem.Save();

				int result = System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookContactItem);
			}
			catch (Exception ex)
			{
				string exceptionMessage = string.Format("Exception thrown creating a contact in folder {0}/{1}", contactItem.Folder.EntryID, contactItem.Folder.StoreID);

				Logger.TraceException(ex, exceptionMessage);
				throw new InvalidOperationException(exceptionMessage, ex);
			}
		}

		/// <summary>
		/// Builds and saves a journal entry for a call: Start defaults to now when not given, End
		/// is set only when given, and Outlook-backed contacts of either number are linked.
		/// Exceptions from the lookups or from CreateJournalItem are not caught here, so the caller
		/// gets them and no item is saved.
		/// </summary>
		public Microsoft.Office.Interop.Outlook.JournalItem CreatePhoneCallJournalItem(string fromNumber, string toNumber, CallType callType, DateTime? startDateTime = null, DateTime? endDateTime = null)
		{
			PhoneNumber fromPhoneNumber = LiteDbManager.GetCurrent().FindNumberByNumber(fromNumber);
			PhoneNumber toPhoneNumber = LiteDbManager.GetCurrent().FindNumberByNumber(toNumber);

			Microsoft.Office.Interop.Outlook.JournalItem outlookJournal = CreateJournalItem();
			outlookJournal.Subject = "Telefonat";

			if (startDateTime.HasValue)
			{
				outlookJournal.Start = startDateTime.Value;
			}
			else
			{
				outlookJournal.Start = DateTime.Now;
			}

			if (endDateTime.HasValue)
			{
				outlookJournal.End = endDateTime.Value;
			}

			// Links is only touched when present; without it the item is saved with no contact
			// links.
			if (outlookJournal.Links != null)
			{
				if (fromPhoneNumber.HasContact)
				{
					if (fromPhoneNumber.Contact.UserID1 == "Outlook")
					{
						// Null means the contact's UserID did not have exactly two fields, so no
						// link is added for this side.
						Microsoft.Office.Interop.Outlook.ContactItem fromOutlookContactItem = GetContactItem(fromPhoneNumber.Contact);
						if (fromOutlookContactItem != null)
						{
							_ = outlookJournal.Links.Add(fromOutlookContactItem);
						}
					}
				}
				if (toPhoneNumber.HasContact)
				{
					if (toPhoneNumber.Contact.UserID1 == "Outlook")
					{
						Microsoft.Office.Interop.Outlook.ContactItem toOutlookContactItem = GetContactItem(toPhoneNumber.Contact);
						if (toOutlookContactItem != null)
						{
							_ = outlookJournal.Links.Add(toOutlookContactItem);
						}
					}
				}
			}

			// GetJournalItemSubject looks up both numbers again and builds the subject from the
			// mask for this call type.
			outlookJournal.Subject = GetJournalItemSubject(fromNumber, toNumber, callType);

			// The saved item is returned still attached to Outlook; releasing it is up to the
			// caller.
			outlookJournal.Save();

			return outlookJournal;
		}

		/// <summary>
		/// Picks the configured mask for the call type (a null mask gives an empty subject) and
		/// replaces the {{caller}} and {{destination}} placeholders. For example, an incoming call
		/// from "123" with mask "{{caller}} / {{destination}}" yields the from number's ToString()
		/// text, then " / 123".
		/// </summary>
		public string GetJournalItemSubject(string fromNumber, string toNumber, CallType callType)
		{
			OutlookJournalSettings outlookJournalSettings = ConfigManager.Current.GetSetting<OutlookJournalSettings>();

			PhoneNumber fromPhoneNumber = LiteDbManager.GetCurrent().FindNumberByNumber(fromNumber);
			PhoneNumber toPhoneNumber = LiteDbManager.GetCurrent().FindNumberByNumber(toNumber);

			string journalSubject;
			switch (callType)
			{
				case CallType.Incomming:
					// Incoming: both placeholders are filled from the from number, {{caller}} with
					// its ToString() text and {{destination}} with its raw Number.
					journalSubject = outlookJournalSettings.IncommingCallMask ?? "";
					journalSubject = journalSubject.Replace("{{caller}}", fromPhoneNumber.ToString());
					journalSubject = journalSubject.Replace("{{destination}}", fromPhoneNumber.Number);
					break;

				case CallType.Outgoing:
					journalSubject = outlookJournalSettings.OutgoingCallMask ?? "";
					// Outgoing: {{caller}} uses the to number's ToString() text, while
					// {{destination}} uses the from number's raw Number.
					journalSubject = journalSubject.Replace("{{caller}}", toPhoneNumber.ToString());
					journalSubject = journalSubject.Replace("{{destination}}", fromPhoneNumber.Number);
					break;

				case CallType.Missed:
					journalSubject = outlookJournalSettings.MissedCallMask ?? "";
					// Missed: filled the same way as the incoming case.
					journalSubject = journalSubject.Replace("{{caller}}", fromPhoneNumber.ToString());
					journalSubject = journalSubject.Replace("{{destination}}", fromPhoneNumber.Number);
					break;

				default:
					// Any other call type throws, so CreatePhoneCallJournalItem saves nothing for
					// it.
					throw new NotSupportedException(@"CallTyp ist nocht nicht implementiert.");
			}
			return journalSubject;
		}
	}
}
