/*
 * Defines access rights as single-bit flags that can be combined with bitwise OR and tested
 * individually.
 */
namespace InstanceHolders
{
    using System;

    /// <summary>
    /// Combinable access rights
    /// </summary>
    [Flags]
    internal enum AccessRights
    {
        None = 0,

        Read = 1,

        Write = 2,

        Execute = 4,

        Delete = 8,

        Create = 16,

        Modify = 32,

        Admin = 64,

        /// <summary>
        /// 127 is 1+2+4+8+16+32+64, so All sets every right defined above.
        /// </summary>
        All = 127
    }
}
