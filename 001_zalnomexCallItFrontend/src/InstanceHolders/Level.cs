[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CallIt.Tests")]

namespace InstanceHolders
{
    internal enum Level
    {
        Level0,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
    }
}
