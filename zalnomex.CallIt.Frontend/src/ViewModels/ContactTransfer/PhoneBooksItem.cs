/*
 * Defines a transfer tree node with a title localized for German, English and Polish, which always
 * reports that it has children and lazily yields a PC phone-book node, then a device phone-book
 * node.
 */
using System.Collections.Generic;
using System.Text;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer {
	public class PhoneBooksItem : TransferItem {
		public PhoneBooksItem() {
			LocString title = new LocString();
			title.SetLocalization(LangCode.De, "Telefonbücher");
			title.SetLocalization(LangCode.En, "Phone books");
			title.SetLocalization(LangCode.Pl, "Phone books");
			this.Title = title.ToString();
		}
		public override bool CanLoadChildren {
			get { return true; }
		}

		/// <summary>
		/// Each enumeration of this iterator creates fresh child instances, so enumerating it twice
		/// gives different objects in the same order.
		/// </summary>
		protected override IEnumerable<TransferItem> LoadChildrenCore() {
			yield return new PcPhoneBooksItem();
			yield return new DevicePhoneBooksItem();
		}
	}
}
