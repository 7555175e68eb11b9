using System;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Bietet Erweiterungsmethoden für Enumerationen.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Prüft, ob das angegebene Flag gesetzt ist.
        /// </summary>
        /// <param name="value">Die aktuelle Enumeration.</param>
        /// <param name="flag">Das zu überprüfende Flag.</param>
        /// <returns>true, wenn das angegebene Flag gesetzt ist, andernfalls false.</returns>
        public static Boolean HasFlag(this Enum value, Enum flag)
        {
            // Only the exact same enum type is accepted; a flag from another enum with equal bits
            // is rejected.
            if (value.GetType() != flag.GetType())
            {
                throw new ArgumentException("The type of the flag does not match the type of the called value object.");
            }

            // Both values are widened to ulong so enums of every underlying type are compared the
            // same way.
            ulong num1 = Convert.ToUInt64(value);
            ulong num2 = Convert.ToUInt64(flag);

            // True only if every bit of flag is set: value 0101 with flag 0100 gives true, with
            // flag 0110 false. A zero flag always gives true.
            return (num1 & num2) == num2;
        }

        /// <summary>
        /// Setzt das angegebene Enum-Flag.
        /// </summary>
        /// <param name="value">Die aktuelle Enumeration.</param>
        /// <param name="flag">Das zu setzende Flag.</param>
        /// <returns>Die neue Enumeration mit dem gesetzten Flag.</returns>
        public static Enum SetFlag(this Enum value, Enum flag)
        {
            if (value.GetType() != flag.GetType())
            {
                throw new ArgumentException("The type of the flag does not match the type of the called value object.");
            }

            // This calls the framework's own Enum.HasFlag, because instance methods take
            // precedence over this extension. Both test whether all bits of flag are set.
            if (value.HasFlag(flag))
            {
                return value;
            }

            ulong num1 = Convert.ToUInt64(value);
            ulong num2 = Convert.ToUInt64(flag);

            // The result is rebuilt as the caller's enum type, for example 0001 | 0100 = 0101.
            return (Enum)Enum.ToObject(value.GetType(), num1 | num2);
        }

        /// <summary>
        /// Hebt das gesetzte Enum-Flag auf.
        /// </summary>
        /// <param name="value">Die aktuelle Enumeration.</param>
        /// <param name="flag">Das zu entfernende Flag.</param>
        /// <returns>Die neue Enumeration ohne das gesetzten Flag.</returns>
        public static Enum UnsetFlag(this Enum value, Enum flag)
        {
            if (value.GetType() != flag.GetType())
            {
                throw new ArgumentException("The type of the flag does not match the type of the called value object.");
            }

            // XOR only clears bits because this guard ensures every flag bit is already set.
            // Without it, missing bits would be switched on instead.
            if (!value.HasFlag(flag))
            {
                return value;
            }

            ulong num1 = Convert.ToUInt64(value);
            ulong num2 = Convert.ToUInt64(flag);

            return (Enum)Enum.ToObject(value.GetType(), num1 ^ num2);
        }
    }
}
