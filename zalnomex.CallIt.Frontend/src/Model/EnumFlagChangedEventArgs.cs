/*
 * Carries which enum flag changed and whether it is now set, fixed in the constructor and
 * read-only to other code.
 */
using System;

namespace zalnomex.CallIt.Frontend.Model
{
    public class EnumFlagChangedEventArgs : EventArgs
    {
        public EnumFlagChangedEventArgs(Enum flag, Boolean isSet)
        {
            Changedflag = flag;
            Checked = isSet;
        }
        
        public Enum Changedflag { get; private set; }

        public Boolean Checked { get; private set; }
    }
}
