/*
 * Represents one phone number of an Outlook contact as a childless transfer-tree item whose state
 * follows the contact's state. Setting Number rebuilds the header and writes the new value back to
 * the contact through OutlookContactHelper.
 */
using System.Collections.Generic;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	public class OutlookPhoneNumberItem : TransferItem
	{
		readonly OutlookContactItem _contact;
		readonly PhoneNumberType _numberType;

		string _number;

		public OutlookPhoneNumberItem (OutlookContactItem contact, PhoneNumberType numberType, string number)
		{
			_contact = contact;
			_numberType = numberType;
			_number = number;

			// Every property change on the contact is reported as an ItemState change, because
			// ItemState is read from the contact.
			_contact.PropertyChanged += (d, e) => OnPropertyChanged ("ItemState");
			Header = GetHeader ();
		}

		public override bool CanLoadChildren
		{
			get { return false; }
		}

		public OutlookContactItem Contact
		{
			get { return _contact; }
		}

		public override ItemState ItemState
		{
			get { return _contact.ItemState; }
		}

		public string Number
		{
			get { return _number; }
			set
			{
				_number = value;
				Header = GetHeader ();
				UpdateOutlookContact ();
			}
		}

		public PhoneNumberType NumberType
		{
			get { return _numberType; }
		}

		public override ITransferable Transferable
		{
			get
			{
				// A deleted contact yields no transferable; otherwise each read builds a new
				// TransferablePhoneNumber from the current number.
				return _contact.ItemState == ItemState.Deleted
				       ? null
				       : new TransferablePhoneNumber (_contact.Transferable, _numberType, _number);
			}
		}

		void UpdateOutlookContact ()
		{
			OutlookContactHelper.UpdateNumberProperty (_contact, _numberType, _number);
		}

		string GetHeader ()
		{
			return string.Concat (_numberType.ToDescription (), ": ", _number);
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore ()
		{
			// The sequence is empty, matching CanLoadChildren returning false.
			yield break;
		}
	}
}
