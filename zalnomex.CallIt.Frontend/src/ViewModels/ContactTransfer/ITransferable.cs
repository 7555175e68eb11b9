namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    /// <summary>
    /// Something that can be moved between the transfer sources (a contact, a number, a phone book entry, a group of them).
    /// </summary>
    public interface ITransferable
    {
    }
}
