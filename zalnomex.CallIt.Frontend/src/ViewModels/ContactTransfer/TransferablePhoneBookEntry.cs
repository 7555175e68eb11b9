/*
 * Minimal name and phone number pair that is ITransferable.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class TransferablePhoneBookEntry : ITransferable
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
    }
}
