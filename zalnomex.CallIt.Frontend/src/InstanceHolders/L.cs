namespace InstanceHolders
{
    internal static class L
    {
        internal static string Carrier
        {
            get { return null; }
        }
    }
}
