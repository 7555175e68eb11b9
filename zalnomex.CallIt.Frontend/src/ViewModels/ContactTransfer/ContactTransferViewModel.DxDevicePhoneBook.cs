/*
 * Shows a device phonebook kept in ContactStorages.Plugin as a node of the contact transfer tree,
 * whose children are DXContactItem wrappers around the stored VCard objects. Items dropped on it
 * go through AddChild, which dispatches on the kind of transferable. Whole contacts are matched to
 * existing children by exact first and last name, while single numbers and phonebook entries are
 * matched to stored cards by their normalized number. Edits, deletions and merges never remove a
 * card; they set its ItemState, and the title counts the Added, Modified and Removed cards. A flag
 * set in the constructor and cleared in Dispose decides whether DevicesChanged refreshes the
 * children and whether the title shows those counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using zalnomex.CallIt.Device.DX;
using zalnomex.CallIt.Device.DX.VCards;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class DXDevicePhoneBookItem : TransferItem, ISupportWeakDevicesEvents
    {
        public DXDevicePhoneBookItem()
        {
            // Both handlers stay attached until Dispose detaches them, so an instance that is
            // never disposed keeps receiving DeviceManager events.
            DeviceManager.Current.LanguageChanged += DeviceManager_LanguageChanged;
            DeviceManager.Current.DevicesChanged += DeviceManager_DevicesChanged;
            ((ISupportWeakDevicesEvents)this).RegisterForWeakDevicesEvents();

            // UpdateHeader runs after registration, so the first title already carries the state
            // counts; calling it before would give the plain title.
            UpdateHeader();
        }

        /// <summary>
        /// Backs the explicit ISupportWeakDevicesEvents members. While it is false,
        /// DeviceManager_DevicesChanged does nothing and UpdateHeader shows the plain title instead
        /// of the counts.
        /// </summary>
        private bool isRegisteredForWeakDevicesEvents;
        bool ISupportWeakDevicesEvents.IsRegisteredForWeakDevicesEvents { get { return isRegisteredForWeakDevicesEvents; } }
        void ISupportWeakDevicesEvents.RegisterForWeakDevicesEvents() { isRegisteredForWeakDevicesEvents = true; }
        void ISupportWeakDevicesEvents.UnregisterForWeakDevicesEvents() { isRegisteredForWeakDevicesEvents = false; }

        public override bool CanFilterChildren { get { return true; } }
        public override bool CanLoadChildren { get { return true; } }
        public override string ChildrenTypeName
        {
            get 
            {
                // The label uses the DX-specific key and falls back to the generic file key as its
                // default text; ItemTypeName below follows the same pattern.
                return new LocString
                {
                    Key = "transfer-contact-type-dx-file_multiple",
                    DefaultText = "transfer-contact-type-file_multiple",
                }.ToString();
            }
        }
        public override string ItemTypeName
        {
            get
            {
                return new LocString
                {
                    Key = "transfer-contact-type-dx-file",
                    DefaultText = "transfer-contact-type-file",
                }.ToString();
            }
        }

        public override ITransferable Transferable
        {
            get
            {
                // Builds a new collection on every read, so each caller gets a fresh snapshot of
                // the storage.
                var retVal = new TransferableCollection();

                var vcards = ContactStorages.Plugin.GetContacts();
                // Cards marked Removed are left out, so a soft-deleted contact is not carried into
                // another target. LoadChildrenCore, by contrast, lists them.
                foreach (VCard vcard in vcards.Where(d => d.State != ItemState.Removed))
                    retVal.Add(TransferTools.CreateTransferableContact(vcard));

                return retVal;
            }
        }

        public override void AddChild(TransferItem child)
        {
            // The child's whole transferable is written into the storage; the child item itself is
            // never added to Children here.
            var transferable = child.Transferable;
            AddToDevice(transferable);
        }
        public override bool CanAddChild(TransferItem child)
        {
            // Refuses items that are already children and accepts only the four transferable kinds
            // that AddToDevice knows how to store.
            return (!Children.Contains(child) && CanAcceptTransferable(child.Transferable));
        }
        public override bool CanCreateChild()
        {
            return true;
        }
        public override bool CanDeleteChild(TransferItem child)
        {
            // Only a DXContactItem that belongs to this node and is not yet Removed can be
            // deleted; CanEditChild applies the same test.
            return (Children.Contains(child) && child is DXContactItem && (child as DXContactItem).Contact.State != ItemState.Removed);
        }
        public override bool CanEditChild(TransferItem child)
        {
            return (Children.Contains(child) && child is DXContactItem && (child as DXContactItem).Contact.State != ItemState.Removed);
        }
        public override void CreateChild()
        {
            var view = new EditDXContactView();
            var result = view.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true stores the new card; a
            // cancelled or closed dialog adds nothing.
            if (result != null && result.Value)
            {
                ContactStorages.Plugin.AddContact(view.Contact);
            }
        }
        public override void DeleteChild(TransferItem child)
        {
            // A delete only marks the card Removed. It stays in storage and in Children, and the
            // Removed count in the title goes up by one once the header is updated.
            if (child is DXContactItem)
            {
                (child as DXContactItem).Contact.State = ItemState.Removed;
            }
        }
        /// <summary>
        /// Clearing the flag first stops any later DevicesChanged call from refreshing, and then
        /// both handlers are detached.
        /// </summary>
        public override void Dispose()
        {
            ((ISupportWeakDevicesEvents)this).UnregisterForWeakDevicesEvents();
            DeviceManager.Current.LanguageChanged -= DeviceManager_LanguageChanged;
            DeviceManager.Current.DevicesChanged -= DeviceManager_DevicesChanged;
        }
        public override void EditChild(TransferItem child)
        {
            if (child is DXContactItem)
            {
                var item = child as DXContactItem;
                var view = new EditDXContactView(item.Contact);
                var result = view.ShowDialog();
                if (result != null && result.Value)
                {
                    // A card created in this session keeps the Added state, so the Added and
                    // Modified counts do not both include it.
                    if (item.Contact.State != ItemState.Added) item.Contact.State = ItemState.Modified;
                }
            }
        }

        /// <summary>
        /// Collections recurse into their members, so nested collections are flattened down to
        /// contacts, numbers and entries. A null transferable or an unknown kind is ignored
        /// silently.
        /// </summary>
        private void AddToDevice(ITransferable t)
        {
            if (t == null)
                return;

            if (t is TransferableCollection)
                (t as TransferableCollection).ForEach((d) => AddToDevice(d));

            if (t is TransferableContact)
                AddToDevice(t as TransferableContact);
            if (t is TransferablePhoneNumber)
                AddToDevice(t as TransferablePhoneNumber);
            if (t is TransferablePhoneBookEntry)
                AddToDevice(t as TransferablePhoneBookEntry);
        }
        /// <summary>
        /// A phonebook entry has a single name, which is split into first and last name. Its type
        /// is always Home, so its number goes into the MobileTelephoneNumber slot.
        /// </summary>
        private void AddToDevice(TransferablePhoneBookEntry t)
        {
            AddToDevice(
                TransferTools.GetFirstname(t.Name),
                TransferTools.GetLastname(t.Name),
                t.PhoneNumber,
                PhoneNumberType.Home
                );
        }
        /// <summary>
        /// The number carries the names of the contact it belongs to, so a matched card is renamed
        /// to that contact.
        /// </summary>
        private void AddToDevice(TransferablePhoneNumber t)
        {
            AddToDevice(
                t.Contact.FirstName,
                t.Contact.LastName,
                t.PhoneNumber,
                t.NumberType
                );
        }
        private void AddToDevice(TransferableContact t)
        {
            // Names are compared exactly, and only items already in Children are searched, not the
            // storage itself. Company name and e-mail are not part of the match.
            var item = Children
                .OfType<DXContactItem>()
                .FirstOrDefault(d => d.Contact.FirstName == t.FirstName && d.Contact.LastName == t.LastName);
            if (item != null)
            {
                // Several types share one slot, so a later number overwrites an earlier one. For
                // example, Home "A" then Mobile "B" leaves MobileTelephoneNumber = "B". A type outside the
                // listed cases throws after earlier numbers are already written, leaving the card
                // partly updated and not marked Changed.
                foreach (var number in t.PhoneNumbers)
                {
                    // Each number is cut to its first 32 characters before it is normalized, so
                    // the card stores the same form that the number lookup in the four-argument
                    // overload compares against.
                    var phoneNumber = PhoneNumberHelper.Normalize(Microsoft.VisualBasic.Strings.Left(number.PhoneNumber, 32));
                    switch (number.NumberType)
                    {
                        case PhoneNumberType.Home:
                        case PhoneNumberType.Home2:
                        case PhoneNumberType.Mobile:
                            item.Contact.MobileTelephoneNumber = phoneNumber;
                            break;
                        case PhoneNumberType.Business:
                        case PhoneNumberType.Business2:
                        case PhoneNumberType.Fax:
                        case PhoneNumberType.PrivateFax:
                        case PhoneNumberType.Personal:
                        case PhoneNumberType.Company:
                        case PhoneNumberType.Main:
                        case PhoneNumberType.Assistant:
                        case PhoneNumberType.Other:
                        case PhoneNumberType.Unknown:
                            item.Contact.BusinessTelephoneNumber = phoneNumber;
                            break;
                        case PhoneNumberType.Pager:
                            item.Contact.OtherTelephoneNumber = phoneNumber;
                            break;
                        default:
                            throw new NotSupportedException("Der Telefontype wird nicht unterstützt.");
                    }
                }
                // Company and e-mail replace the stored values even when the incoming ones are
                // empty.
                item.Contact.Organization = t.CompanyName;
                item.Contact.Email = t.Email;
                if (item.Contact.State != ItemState.Added) item.Contact.State = ItemState.Modified;
                return;
            }

            // No match by name means a new card. Numbers are still written one after another, so
            // the rule that a later number overwrites an earlier one in the same slot applies here
            // too.
            var vcard = new VCard();
            vcard.FirstName = t.FirstName;
            vcard.LastName = t.LastName;
            vcard.Organization = t.CompanyName;
            vcard.Email = t.Email;

            // These numbers get the same 32-character cut and formatting as single numbers and
            // phonebook entries, so a number dropped later finds this card.
            foreach (var number in t.PhoneNumbers)
            {
                var phoneNumber = PhoneNumberHelper.Normalize(Microsoft.VisualBasic.Strings.Left(number.PhoneNumber, 32));
                switch (number.NumberType)
                {
                    case PhoneNumberType.Home:
                    case PhoneNumberType.Home2:
                    case PhoneNumberType.Mobile:
                        vcard.MobileTelephoneNumber = phoneNumber;
                        break;
                    case PhoneNumberType.Business:
                    case PhoneNumberType.Business2:
                    case PhoneNumberType.Fax:
                    case PhoneNumberType.PrivateFax:
                    case PhoneNumberType.Personal:
                    case PhoneNumberType.Company:
                    case PhoneNumberType.Main:
                    case PhoneNumberType.Assistant:
                    case PhoneNumberType.Other:
                    case PhoneNumberType.Unknown:
                        vcard.BusinessTelephoneNumber = phoneNumber;
                        break;
                    case PhoneNumberType.Pager:
                        vcard.OtherTelephoneNumber = phoneNumber;
                        break;
                    default:
                        throw new NotSupportedException("Der Telefontype wird nicht unterstützt.");
                }
            }

            // The new card is added to storage directly; its state is left to AddContact.
            ContactStorages.Plugin.AddContact(vcard);
        }
        private void AddToDevice(string name, string lastName, string number, PhoneNumberType type)
        {
            // Example: two drops of the same number with different raw lengths still meet, because
            // both sides are cut to 32 characters and normalized before they are compared.
            number = PhoneNumberHelper.Normalize(Microsoft.VisualBasic.Strings.Left(number, 32));

            // The first non-removed card that holds the number in any of its three slots wins,
            // whatever the slot type. For example, if "0123" sits in BusinessTelephoneNumber and
            // arrives as Mobile, the card is renamed and MobileTelephoneNumber also becomes
            // "0123", while the business slot keeps its value.
            var vcard = ContactStorages.Plugin.GetContacts().FirstOrDefault(d =>
                d.State != ItemState.Removed &&
                (d.MobileTelephoneNumber == number || d.BusinessTelephoneNumber == number || d.OtherTelephoneNumber == number));
            if (vcard == null)
            {
                vcard = new VCard();
                vcard.FirstName = name;
                vcard.LastName = lastName;

                // This slot mapping is the same one used for whole contacts: home and mobile types
                // go to mobile, pager goes to other, and every remaining listed type goes to
                // business.
                switch (type)
                {
                    case PhoneNumberType.Home:
                    case PhoneNumberType.Home2:
                    case PhoneNumberType.Mobile:
                        vcard.MobileTelephoneNumber = number;
                        break;
                    case PhoneNumberType.Business:
                    case PhoneNumberType.Business2:
                    case PhoneNumberType.Fax:
                    case PhoneNumberType.PrivateFax:
                    case PhoneNumberType.Personal:
                    case PhoneNumberType.Company:
                    case PhoneNumberType.Main:
                    case PhoneNumberType.Assistant:
                    case PhoneNumberType.Other:
                    case PhoneNumberType.Unknown:
                        vcard.BusinessTelephoneNumber = number;
                        break;
                    case PhoneNumberType.Pager:
                        vcard.OtherTelephoneNumber = number;
                        break;
                    default:
                        throw new NotSupportedException("Der Telefontype wird nicht unterstützt.");
                }
                ContactStorages.Plugin.AddContact(vcard);
            }
            else
            {
                // On a match the incoming names overwrite the card's names, even when they came
                // from splitting a phonebook entry's single name.
                vcard.FirstName = name;
                vcard.LastName = lastName;

                switch (type)
                {
                    case PhoneNumberType.Home:
                    case PhoneNumberType.Home2:
                    case PhoneNumberType.Mobile:
                        vcard.MobileTelephoneNumber = number;
                        break;
                    case PhoneNumberType.Business:
                    case PhoneNumberType.Business2:
                    case PhoneNumberType.Fax:
                    case PhoneNumberType.PrivateFax:
                    case PhoneNumberType.Personal:
                    case PhoneNumberType.Company:
                    case PhoneNumberType.Main:
                    case PhoneNumberType.Assistant:
                    case PhoneNumberType.Other:
                    case PhoneNumberType.Unknown:
                        vcard.BusinessTelephoneNumber = number;
                        break;
                    case PhoneNumberType.Pager:
                        vcard.OtherTelephoneNumber = number;
                        break;
                    default:
                        throw new NotSupportedException("Der Telefontype wird nicht unterstützt.");
                }
                // A card added in this session stays Added; any other existing card becomes
                // Modified, which also applies to one that was Unchanged.
                if (vcard.State != ItemState.Added) vcard.State = ItemState.Modified;
            }
        }
        private bool CanAcceptTransferable(ITransferable t)
        {
            if (t == null)
                return false;

            // This list has to match the kinds handled in AddToDevice(ITransferable). A kind
            // accepted here but not handled there would be accepted by CanAddChild and then
            // silently dropped.
            return t is TransferableCollection || 
                t is TransferableContact || 
                t is TransferablePhoneNumber || 
                t is TransferablePhoneBookEntry;
        }

        #region Events
        private void DeviceManager_DevicesChanged(object sender, EventArgs e)
        {
            // Returns early once Dispose has cleared the flag, so a disposed item does not touch
            // its children.
            if (!(this as ISupportWeakDevicesEvents).IsRegisteredForWeakDevicesEvents)
                return;

            UpdateHeader();
            RefreshChildren();
        }
        private void DeviceManager_LanguageChanged(object sender, EventArgs e)
        {
            // Runs even when not registered, and then only reapplies the plain localized title.
            UpdateHeader();
        }
        #endregion

        private void RefreshChildren()
        {
            // All changes to Children are made inside UiDispatcher.Invoke. The reconcile keeps
            // existing wrapper items and only adds or removes them, rather than rebuilding the
            // list.
            UiDispatcher.Invoke(() =>
            {
                var vcards = ContactStorages.Plugin.GetContacts().ToList();
                foreach (var d in vcards)
                {
                    // Cards are matched to wrappers with == on the VCard, so each stored card gets
                    // at most one DXContactItem.
                    if (!Children.OfType<DXContactItem>().Any(cci => cci.Contact == d))
                    {
                        Children.Add(new DXContactItem(d));
                    }
                }
                // Iterates over a copy because removing from Children while enumerating it
                // directly would break the loop.
                foreach (var i in Children.OfType<DXContactItem>().ToList())
                {
                    if (!vcards.Any(v => v == i.Contact))
                    {
                        Children.Remove(i);
                    }
                }
            });
        }
        private void UpdateHeader()
        {
            if ((this as ISupportWeakDevicesEvents).IsRegisteredForWeakDevicesEvents)
            {
                // The storage is read once into a list, so all three counts come from the same
                // snapshot.
                var allContacts = ContactStorages.Plugin.GetContacts().ToList();
                #region Header
                // The four arguments fill the default text as in string.Format. For example, with
                // 2 Added, 1 Modified and 0 Removed cards, the parenthesized part reads "(2 / 1 /
                // 0)"; Unchanged cards are not counted.
                Title = new LocString
                {
                    Key = "transfer-contact-type-dx-file",
                    DefaultText = "{0} ({1} / {2} / {3})",
                }.Format(new object[]
                {
                    "transfer-contact-type-persistant",
                    allContacts.Count(d => d.State == ItemState.Added),
                    allContacts.Count(d => d.State == ItemState.Modified),
                    allContacts.Count(d => d.State == ItemState.Removed),
                });
                #endregion
            }
            else
            {
                Title = new LocString
                {
                    Key = "transfer-contact-type-persistant",
                    DefaultText = "transfer-contact-type-persistant",
                }.ToString();
            }
        }
        protected override bool FilterChild(TransferItem item)
        {
            // An empty or null filter shows every child, including items that are not
            // DXContactItem.
            if (string.IsNullOrEmpty(FilterText))
                return true;

            if (item is DXContactItem)
            {
                var vc = (item as DXContactItem).Contact;
                // A contact matches when either name contains the filter text. Non-contact items
                // are hidden whenever a filter is set.
                return (vc.FirstName.ContainsNullAware(FilterText) || vc.LastName.ContainsNullAware(FilterText));
            }
            else
                return false;
        }
        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            // Unlike the Transferable property, this includes cards marked Removed, so
            // soft-deleted contacts stay visible as children.
            return ContactStorages.Plugin.GetContacts().Select(v => new DXContactItem(v)).Cast<TransferItem>();
        }
    }
}
