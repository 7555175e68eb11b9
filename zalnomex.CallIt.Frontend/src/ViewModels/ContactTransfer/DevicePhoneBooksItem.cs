/*
 * Builds the device branch of the contact transfer tree. The root node always reports that it has
 * children. When asked for them, it yields a single placeholder node if no device connection type
 * is configured. Otherwise it yields one phone book node per phone book that the default caller
 * returns. The placeholder node never has children of its own.
 */
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer {
	public class DevicePhoneBooksItem : TransferItem {
		public DevicePhoneBooksItem() {
			var locString = new LocString();
			locString.German = "Device Phone Books";
			locString.English = "Device Phone Books";
			locString.DefaultText = "Description_DevicePhoneBooks";
			Title = locString;
		}

		public override bool CanLoadChildren {
			get { return true; }
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore() {
            // With no connection configured the device is never queried, and the list holds
            // exactly one NoPhoneBooksFoundItem.
            if (zalnomex.CallIt.Configuration.Configuration.DeviceConnectionType == zalnomex.CallIt.Configuration.DeviceConnectionType.None)
            {
                var result = new List<TransferItem>();
            	result.Add(new NoPhoneBooksFoundItem());	
                return result;
            }

		    // A connected device that reports zero phone books gives an empty sequence, not the
		    // placeholder. Select is deferred, so each DevicePhoneBookItem is created only while
		    // the result is enumerated.
		    var phoneBookList = Caller.DefaultReadOnly.GetPhoneBooks();
            return phoneBookList.Select(CreateDevicePhoneBookItem).Cast<TransferItem>();
		}

        private static DevicePhoneBookItem CreateDevicePhoneBookItem(DeviceInfo phoneBook) {
            return new DevicePhoneBookItem(phoneBook);
        }
	}

	/// <summary>The one child shown under the device phone books when no device is connected.</summary>
	public class NoPhoneBooksFoundItem : TransferItem {
		public NoPhoneBooksFoundItem() {
			Title = new LocString("NoPhoneBooksFound") { DefaultText = "No phone books found" };
		}

		public override bool CanLoadChildren {
			get { return false; }
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore() {
			yield break;
		}
	}
}
