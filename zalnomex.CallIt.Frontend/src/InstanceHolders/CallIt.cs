/*
 * Defines the handler signature for change events, with missing-XML-documentation warnings
 * suppressed.
 */
#pragma warning disable 1591

namespace InstanceHolders
{
    #line hidden

    internal delegate void ChangedHandler(object sender, ChangeEventArgs e);
}
