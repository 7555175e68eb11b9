/*
 * Works on enum values through their numeric form: builds a type-qualified key string and tests,
 * sets or clears flag bits, throwing ArgumentException when the flag belongs to another enum type.
 */
using System;
using zalnomex.CallIt.Configuration.Localization;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class EnumExtensions
    {
        #region Instance methods

        /// <summary>
        /// Joins the type name and the member name, so a hypothetical Color.Red yields "ColorRed".
        /// </summary>
        public static string AsEnumKey(this Enum value)
        {
            return value.GetType().Name + value;
        }

        public static bool HasFlag(this Enum value, Enum flag)
        {
            if (value.GetType() != flag.GetType())
                throw new ArgumentException(Luc.PassedValueTypeDidnTMatchTheEnumType);

            // Widening both to ulong lets one bitwise test serve every underlying type; a flag of
            // 0 always reports true.
            ulong valueUlong = Convert.ToUInt64(value);
            ulong flagUlong = Convert.ToUInt64(flag);

            return (valueUlong & flagUlong) == flagUlong;
        }

        public static Enum SetFlag(this Enum value, Enum flag)
        {
            if (value.GetType() != flag.GetType())
                throw new ArgumentException(Luc.PassedValueTypeDidnTMatchTheEnumType);

            if (value.HasFlag(flag))
                return value;

            ulong valueUlong = Convert.ToUInt64(value);
            ulong flagUlong = Convert.ToUInt64(flag);

            return (Enum)Enum.Parse(value.GetType(), (valueUlong | flagUlong).ToString());
        }

        public static Enum UnsetFlag(this Enum value, Enum flag)
        {
            if (value.GetType() != flag.GetType())
                throw new ArgumentException(Luc.PassedValueTypeDidnTMatchTheEnumType);

            if (!value.HasFlag(flag))
                return value;

            ulong valueUlong = Convert.ToUInt64(value);
            ulong flagUlong = Convert.ToUInt64(flag);

            // XOR clears the flag bits only because the check above guarantees they are all set,
            // e.g. 0b0111 ^ 0b0011 gives 0b0100; Parse accepts numeric combinations with no named
            // member.
            return (Enum)Enum.Parse(value.GetType(), (valueUlong ^ flagUlong).ToString());
        }

        #endregion
    }
}
