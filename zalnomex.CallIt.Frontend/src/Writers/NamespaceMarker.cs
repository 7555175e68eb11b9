// The writers namespace that ApplicationManager imports while using none of its types: one internal marker so that it exists.

namespace zalnomex.CallIt.Frontend.Writers
{
    internal static class NamespaceMarker
    {
    }
}
