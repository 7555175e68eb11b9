[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CallIt.Tests")]

namespace InstanceHolders
{
    internal enum LicenseType
    {
        None,
        Professional,
    }
}
