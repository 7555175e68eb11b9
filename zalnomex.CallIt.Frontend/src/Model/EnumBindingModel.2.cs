/*
 * Exposes a flags enum value to data binding so that each named flag can be read or toggled as a
 * separate bool through the string indexer. Every change raises PropertyChanged for Value and for
 * "Item[]", so bindings to the whole value and to any flag refresh together. Toggling a flag also
 * raises FlagChanged.
 */
using System;
using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.Model
{
    public class EnumBindingModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until Value is set, and the indexer reads its runtime type, so reading or
        /// setting a flag before assigning Value throws.
        /// </summary>
        private Enum _value;

        public EnumBindingModel()
        {
        }

        public Enum Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("Item[]");
            }
        }

        public bool this[string flag]
        {
            get
            {
                // Enum.Parse resolves the flag name against the stored value's own enum type; a
                // name not defined in that type throws ArgumentException.
                Enum flagVal = (Enum)Enum.Parse(_value.GetType(), flag);
                return _value.HasFlag(flagVal);

            }
            set
            {
                Enum flagVal = (Enum)Enum.Parse(_value.GetType(), flag);
                if (value) _value = _value.AddFlag(flagVal);
                else _value = _value.RemoveFlag(flagVal);
                // Value and every flag binding are refreshed. FlagChanged is raised after the new
                // value is stored, and on every set, even when the flag already had that state.
                OnPropertyChanged("Value");
                OnPropertyChanged("Item[]");
                OnFlagChanged(flagVal, value);
            }
        }


        protected void OnPropertyChanged(String propertyName)
        {
            // Copying the handler to a local before the null check means a subscriber that
            // detaches between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler eh = this.PropertyChanged;

            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnFlagChanged(Enum flag, bool isSet)
        {
            var eh = this.FlagChanged;
            if (eh != null)
            {
                eh(this, new EnumFlagChangedEventArgs(flag, isSet));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<EnumFlagChangedEventArgs> FlagChanged;

    }

    public class EnumFlagChangedEventArgs : EventArgs
    {
        public EnumFlagChangedEventArgs(Enum flag, bool isSet)
        {
            this.Flag = flag;
            this.IsSet = isSet;
        }

        public Enum Flag { get; private set; }
        public bool IsSet { get; private set; }

    }
}
