using System;
using System.ComponentModel;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Model
{
    /// <summary>
    /// Simple model class that allows binding a combobox/checkboxes to an
    /// enum that can be a flag.
    /// 
    /// http://stackoverflow.com/questions/5800857/bind-combobox-to-enum-that-isnt-flags
    /// </summary>
    public class EnumBindingModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Can be null, but the indexer dereferences it, so a flag binding needs Value set first.
        /// </summary>
        private Enum _value;

        /// <summary>
        /// Gets or sets the current value. Can be null.
        /// </summary>
        public Enum Value
        {
            get { return _value; }
            set
            {
                _value = value;

                OnPropertyChanged("Value");
                // An empty property name tells WPF that every property changed, so each bound flag
                // re-reads its state.
                OnPropertyChanged(String.Empty);
            }
        }

        public Enum Get()
        {
            return Value;
        }

        public void Set(Enum value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets a boolean indicating if the specified flag is set or not.
        /// </summary>
        public Boolean this[string flag]
        {
            get
            {
                // The flag must be a member name of Value's enum type, or Enum.Parse throws.
                var enumValue = (Enum)Enum.Parse(_value.GetType(), flag);
                
                // For a member whose value is zero, HasFlag is always true.
                return _value.HasFlag(enumValue);
            }
            set
            {
                var enumValue = (Enum)Enum.Parse(_value.GetType(), flag);

                if (value)
                    _value = _value.SetFlag(enumValue);
                else
                    _value = _value.UnsetFlag(enumValue);

                OnPropertyChanged("Item[]");
                // Raised after _value is replaced, so FlagChanged handlers see the new value.
                OnFlagChanged(enumValue, value);
            }
        }


        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed between the check and the call from leaving a
            // null delegate.
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnFlagChanged(Enum flag, Boolean isSet)
        {
            var handler = FlagChanged;

            if (handler != null)
                handler(this, new EnumFlagChangedEventArgs(flag, isSet));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<EnumFlagChangedEventArgs> FlagChanged;
    }
}
