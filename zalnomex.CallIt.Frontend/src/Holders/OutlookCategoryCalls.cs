// The obfuscator's method-call proxies that OutlookFolderCategoryItem calls; each does what its call site needs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using OutlookContact = zalnomex.CallIt.Frontend.Outlook.OutlookContactItem;
using OutlookFolder = zalnomex.CallIt.Frontend.Outlook.OutlookFolder;

namespace Holders
{
    internal static class Holder131
    {
        public static OutlookTransferContext Invoke() { return OutlookTransferContext.Current; }
    }

    internal static class InstanceHolder0885
    {
        public static bool Invoke(string text) { return string.IsNullOrEmpty(text); }
    }

    internal static class SelfHolder062
    {
        public static void Invoke(TransferItem item, string title) { item.Title = title; }
    }

    internal static class Slot015
    {
        public static void Call(LocString text, string key) { text.Key = key; }
    }

    internal static class SlotHolder096
    {
        public static void Call(LocString text, string value) { text.DefaultText = value; }
    }

    internal static class SingletonHolder1322
    {
        public static void Call(LocString text, string value) { text.Text = value; }
    }

    internal static class InstanceHolder0573
    {
        public static string Invoke(LocString text) { return text.ToString(); }
    }

    internal static class SingletonHolder0954
    {
        public static void Call(OutlookTransferContext context, EventHandler handler) { context.ContactsChanged += handler; }
    }

    internal static class StaticHolder0732
    {
        public static void Call(OutlookTransferContext context, EventHandler handler) { context.ContactsChanged -= handler; }
    }

    internal static class InstanceHolder112
    {
        public static void Call(OutlookTransferContext context, EventHandler handler) { context.ContactCategoryChanged += handler; }
    }

    internal static class InstanceHolder0475
    {
        public static void Call(OutlookTransferContext context, EventHandler handler) { context.ContactCategoryChanged -= handler; }
    }

    internal static class DefaultItemTypeHolder
    {
        public static Microsoft.Office.Interop.Outlook.OlItemType Call(OutlookFolder folder) { return folder.DefaultItemType; }
    }

    internal static class SlotHolder107
    {
        public static TransferableCollection Invoke() { return new TransferableCollection(); }
    }

    internal static class InstanceHolder0984
    {
        public static IEnumerable<OutlookContact> Call(OutlookTransferContext context, OutlookFolder folder, string category) { return context.GetContacts(folder, category); }
    }

    internal static class InstanceHolder0125
    {
        public static IEnumerator<OutlookContact> Call(IEnumerable<OutlookContact> contacts) { return contacts.GetEnumerator(); }
    }

    internal static class Holder0564
    {
        public static bool Call(IEnumerator<OutlookContact> enumerator) { return enumerator.MoveNext(); }
    }

    internal static class Holder137
    {
        public static OutlookContact Call(IEnumerator<OutlookContact> enumerator) { return enumerator.Current; }
    }

    internal static class SingletonHolder047
    {
        public static TransferableContact Invoke(OutlookContact contact) { return TransferTools.CreateTransferableContact(contact); }
    }

    internal static class InstanceHolder038
    {
        public static void Call(TransferableCollection collection, ITransferable transferable) { collection.Add(transferable); }
    }

    internal static class InstanceHolder0644
    {
        public static void Call(TransferableCollection collection, Action<ITransferable> action) { collection.ForEach(action); }
    }

    internal static class SingletonHolder103
    {
        public static ITransferable Call(TransferItem item) { return item.Transferable; }
    }

    internal static class ChildrenHolder
    {
        public static ObservableCollection<TransferItem> Invoke(TransferItem item) { return item.Children; }
    }

    internal static class SingletonHolder1174
    {
        public static bool Call(ObservableCollection<TransferItem> children, TransferItem item) { return children.Contains(item); }
    }

    internal static class InstanceHolder1306
    {
        public static void Call(ObservableCollection<TransferItem> children, TransferItem item) { children.Add(item); }
    }

    internal static class ChildRemover
    {
        public static void Call(ObservableCollection<TransferItem> children, TransferItem item) { children.Remove(item); }
    }

    /// <summary>Stands for the base call TransferItem.Dispose(), which does nothing (a call to item.Dispose() here would call the override again).</summary>
    internal static class SlotHolder026
    {
        public static void Invoke(TransferItem item) { }
    }

    internal static class StaticHolder1222
    {
        public static void Call(OutlookTransferContext context, TransferablePhoneBookEntry entry, OutlookFolder folder, string category) { context.AddContactFromTransferablePhoneBookEntry(entry, folder, category); }
    }

    internal static class SelfInstanceHolder62
    {
        public static void Call(OutlookTransferContext context, TransferableContact contact, OutlookFolder folder, string category) { context.AddContactFromTransferableContact(contact, folder, category); }
    }

    internal static class SelfHolder1082
    {
        public static bool Invoke(TransferItem item) { return item.AreChildrenLoaded; }
    }

    internal static class InstanceHolder0148
    {
        public static string Invoke(TransferItem item) { return item.FilterText; }
    }

    internal static class InstanceHolder0184
    {
        public static string Call(TransferItem item) { return item.Title; }
    }

    internal static class SingletonHolder1453
    {
        public static bool Invoke(string text, string part) { return text.ContainsNullAware(part); }
    }

    internal static class InstanceHolder1257
    {
        public static OutlookContact Call(OutlookContactItem item) { return item.Contact; }
    }

    internal static class Holder0352
    {
        public static string Call(OutlookContact contact) { return contact.FileAs; }
    }

    internal static class SharedHelper12
    {
        public static string Call(OutlookContact contact) { return contact.CompanyName; }
    }

    internal static class Holder0373
    {
        public static string Call(OutlookContact contact) { return contact.Email1Address; }
    }

    internal static class ContactItemFactory
    {
        public static OutlookContactItem Invoke(OutlookContact contact) { return new OutlookContactItem(contact); }
    }

    internal static class InstanceHolder0022
    {
        public static ItemState Call(OutlookContact contact) { return contact.ItemState; }
    }

    internal static class InstanceHolder0985
    {
        public static List<OutlookContact>.Enumerator Call(List<OutlookContact> list) { return list.GetEnumerator(); }
    }

    internal static class InstanceHolder1092
    {
        public static bool Invoke(ref List<OutlookContact>.Enumerator enumerator) { return enumerator.MoveNext(); }
    }

    internal static class InstanceHolder0282
    {
        public static OutlookContact Invoke(ref List<OutlookContact>.Enumerator enumerator) { return enumerator.Current; }
    }

    internal static class SingletonHolder1362
    {
        public static bool Call(List<OutlookContact> list, OutlookContact contact) { return list.Contains(contact); }
    }

    internal static class Holder066
    {
        public static List<OutlookContactItem>.Enumerator Call(List<OutlookContactItem> list) { return list.GetEnumerator(); }
    }

    internal static class InstanceHolder0567
    {
        public static bool Invoke(ref List<OutlookContactItem>.Enumerator enumerator) { return enumerator.MoveNext(); }
    }

    internal static class SingletonHolder098
    {
        public static OutlookContactItem Invoke(ref List<OutlookContactItem>.Enumerator enumerator) { return enumerator.Current; }
    }
}
