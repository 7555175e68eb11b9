// Namespaces the client imports while using none of their types yet: each holds one internal marker so that it exists.

namespace zalnomex.CallIt.Shared.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.DialingRules
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.DialingRules.Filter
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.DialingRules.Conditions
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Transfer
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Tapi
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Strings
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.SerialDevices
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Properties
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Profiles
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Layout
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Layout.Interfaces
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Contacts
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Cache
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Backend
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Action
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Shared.Phones.Ozeki
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Resources
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Utilities.Conversions
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.DataAccess.Repositories
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Backend.Misc
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.Backend.CommandInterpreter
{
    internal static class NamespaceMarker
    {
    }
}

namespace zalnomex.CallIt.ActionExecution
{
    internal static class NamespaceMarker
    {
    }
}
