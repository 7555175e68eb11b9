using System;

namespace zalnomex.CallIt.Frontend.Components.Localization
{
    /// <summary>
    /// Text of an enum value from the string table (key "EnumType_Value"), else the value's name.
    /// </summary>
    public static class EnumLocalizer
    {
        public static string GetEnumLocalization(Enum value)
        {
            return Shared.Localization.Localization.Lookup(value.GetType().Name + "_" + value) ?? value.ToString();
        }
    }
}
