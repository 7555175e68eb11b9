// Messages by name or number from the product's string table (the name, or "M_" and the number, is the key).
namespace zalnomex.CallIt.Localization
{
    using zalnomex.CallIt.Shared.Localization;

    public static class Message
    {
        public static string GetMessage(string name)
        {
            return Shared.Localization.Localization.Lookup(name) ?? name;
        }

        public static string GetMessage(long number)
        {
            return GetMessage("M_" + number);
        }
    }
}
