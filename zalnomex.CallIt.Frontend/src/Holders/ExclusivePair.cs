/*
 * Holds two FlagValue objects in a fixed order that never changes after construction. The
 * constructor checks both before storing them, so every instance has First false and Second true.
 */
using System;

namespace Holders
{
    internal sealed class ExclusivePair
    {
        private readonly FlagValue first;

        private readonly FlagValue second;

        internal ExclusivePair(FlagValue first, FlagValue second)
        {
            // If either argument is null, reading Flag throws NullReferenceException rather than
            // ArgumentException.
            if (first.Flag)
            {
                throw new ArgumentException(ResourceStrings.GetString(152431), ResourceStrings.GetString(152474));
            }

            if (!second.Flag)
            {
                throw new ArgumentException(ResourceStrings.GetString(152505), ResourceStrings.GetString(152550));
            }

            this.first = first;
            this.second = second;
        }

        internal FlagValue First
        {
            get { return first; }
        }

        internal FlagValue Second
        {
            get { return second; }
        }
    }
}
