using System;

namespace zalnomex.CallIt.Frontend.Model
{
    /// <summary>
    /// Flag holds the single parsed member. IsSet tells whether it was switched on or off.
    /// </summary>
    public class EnumFlagChangedEventArgs : EventArgs
    {
        public EnumFlagChangedEventArgs(Enum flag, Boolean isSet)
        {
            Flag = flag;
            IsSet = isSet;
        }
        
        public Enum Flag { get; private set; }

        public Boolean IsSet { get; private set; }
    }
}
