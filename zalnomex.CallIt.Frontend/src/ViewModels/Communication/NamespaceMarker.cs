// A namespace the modules import while using none of its types: one internal marker so that it exists.

namespace zalnomex.CallIt.Frontend.ViewModels.Communication
{
    internal static class NamespaceMarker
    {
    }
}
