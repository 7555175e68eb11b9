/*
 * Root of the phonebook tree. It shows a localized "Phonebooks" label and, when loaded, yields two
 * child nodes: one for device phonebooks and one for PC phonebooks.
 */
using zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem;
using zalnomex.CallIt.Shared.Localization;
using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class PhoneBooksItem : global::zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem.TransferItem
    {
        public PhoneBooksItem()
            : base()
        {
            var msg = new LocString();
            msg.Set(LocalizationStrings.Instance.Phonebooks);
            this.ItemName = msg;
        }

        public override bool CanLoadChildren
        {
            get
            {
                return true;
            }
        }

        protected override IEnumerable<DB.TransferItem.TransferItem> LoadChildrenCore()
        {
            // A new pair of child nodes is created on each call.
            yield return new DevicePhoneBooksItem();
            yield return new PcPhoneBooksItem();
        }
    }
}
