namespace InstanceHolders
{
    internal enum LicenseType
    {
        None,
        Trial,
        Standard,
        Professional,
    }
}
