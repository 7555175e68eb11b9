/*
 * Shows one phone number of a contact as a leaf in the transfer tree, titled "type: number". The
 * title and ItemState notifications are refreshed whenever the contact raises PropertyChanged. Its
 * state mirrors the contact's, and it yields a transferable for every state except Added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zalnomex.CallIt.Device.DX.VCards;
using zalnomex.CallIt.Frontend.Components.Converters;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	public class DXPhoneNumberItem : TransferItem
	{
		readonly VCard _contact;
		readonly PhoneNumberType _phoneNumberType;

		public DXPhoneNumberItem(VCard contact, PhoneNumberType phoneNumberType)
		{
			_contact = contact;
			_phoneNumberType = phoneNumberType;
			// Subscribed before the first UpdateTitle so every later edit to the contact refreshes
			// the title.
			_contact.PropertyChanged += OnContactChanged;

			UpdateTitle();
		}

		public override bool CanLoadChildren => false;

		/// <summary>
		/// Read through, so a Modified or Removed contact shows that state on each of its numbers.
		/// </summary>
		public override ItemState ItemState => _contact.ItemState;

		public PhoneNumberType PhoneNumberType => _phoneNumberType;

		public VCard Contact => _contact;

		public string Number {
			get {
				// Other and Phone both read Phone. Any other defined type reads OfficeNumber,
				// and an undefined value throws.
				switch (_phoneNumberType) {
					case PhoneNumberType.Other:
					case PhoneNumberType.Phone:
						return _contact.OtherTelephoneNumber;
					case PhoneNumberType.Mobile:
						return _contact.MobileTelephoneNumber;
					default:
						if (!Enum.IsDefined(typeof(PhoneNumberType), _phoneNumberType)) {
							throw new Exception("Unknown phone number type");
						}
						return _contact.BusinessTelephoneNumber;
				}
			}
		}

		public override ITransferable Transferable {
			get {
				// Every state but Added, Removed included, builds a transferable contact carrying
				// this type and the current number.
				if (_contact.ItemState != ItemState.Added) {
					return TransferTools.CreateTransferablePhoneNumber(
						TransferTools.CreateTransferableContact(_contact), _phoneNumberType, Number);
				}
				return null;
			}
		}

		void OnContactChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateTitle();
			// ItemState has no setter here, so its change is announced by name to refresh
			// bindings.
			OnPropertyChanged("ItemState");
		}

		void UpdateTitle()
		{
			// For a Mobile entry holding "123" the title is the translated type name, a colon, a
			// space and "123".
			Title = String.Format("{0}: {1}",
				EnumTranslationConverter.Convert(_phoneNumberType), Number);
		}

		protected override IEnumerable<TransferItem> LoadChildrenCore()
		{
			// Yields nothing, matching CanLoadChildren being false.
			yield break;
		}
	}
}
