/*
 * A list of ITransferable items that is itself ITransferable, so collections can nest.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using System.Collections.Generic;

    public class TransferableCollection : List<ITransferable>, ITransferable
    {
    }
}
