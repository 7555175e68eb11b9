/*
 * One phone number with its type and a reference back to the contact it belongs to.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using zalnomex.CallIt.Shared.Database;

    public class TransferablePhoneNumber : ITransferable
    {
        public TransferablePhoneNumber(TransferableContact contact, PhoneNumberType numberType, string phoneNumber)
        {
            // Only assigns the contact; this number is not added to the contact's PhoneNumbers
            // list here.
            this.Contact = contact;
            this.NumberType = numberType;
            this.PhoneNumber = phoneNumber;
        }

        public TransferableContact Contact { get; set; }

        public PhoneNumberType NumberType { get; set; }

        public string PhoneNumber { get; set; }
    }
}
