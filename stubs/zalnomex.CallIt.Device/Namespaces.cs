// Stands in for the phone device layer and TAPI bridge: namespaces the client imports without using a type from them.
namespace zalnomex.CallIt.Tapi { internal static class NamespaceMarker { } }
namespace zalnomex.CallIt.Device.Repositories { internal static class NamespaceMarker { } }
namespace zalnomex.CallIt.Device.Events { internal static class NamespaceMarker { } }
