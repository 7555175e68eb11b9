// Names under which the start-up registers shared services.
namespace zalnomex.CallIt.Shared
{
    public static class GlobalConstants
    {
        public const string Language = "Language";
    }
}
