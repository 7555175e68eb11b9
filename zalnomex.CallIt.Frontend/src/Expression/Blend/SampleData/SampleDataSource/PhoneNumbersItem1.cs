/*
 * Holds a first and last name and notifies listeners when either changes. Each setter updates its
 * field and calls OnPropertyChanged only when the value differs, and OnPropertyChanged passes the
 * property name to the handlers in _PropertyChanged. Handlers are attached and detached through
 * compare-and-swap loops on that field.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class PhoneNumbersItem1 : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _PropertyChanged;

        private string _Lastname = string.Empty;
        private string _Firstname = string.Empty;

        public PhoneNumbersItem1()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Retries the combine whenever CompareExchange shows another thread swapped in a
            // different list between the read and the write.
            add
            {
                PropertyChangedEventHandler eventHandler = this._PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = eventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, value2, comparand);
                }
                while (eventHandler != comparand);
            }
            // Same retry loop with Delegate.Remove; a handler that was never attached leaves the
            // list unchanged.
            remove
            {
                PropertyChangedEventHandler eventHandler = this._PropertyChanged;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = eventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, value2, comparand);
                }
                while (eventHandler != comparand);
            }
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the field once into a local means the null check and the call see the same
            // list, even if another thread unsubscribes the last handler in between.
            PropertyChangedEventHandler eventHandler = this._PropertyChanged;
            if ((eventHandler != null))
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Public Properties

        public string Lastname
        {
            get { return this._Lastname; }
            // String inequality compares content, so re-assigning equal text raises nothing;
            // assigning null over the empty default stores null and raises once.
            set
            {
                if ((this._Lastname != value))
                {
                    this._Lastname = value;
                    this.OnPropertyChanged("Lastname");
                }
            }
        }
        public string Firstname
        {
            get { return this._Firstname; }
            set
            {
                if ((this._Firstname != value))
                {
                    this._Firstname = value;
                    this.OnPropertyChanged("Firstname");
                }
            }
        }

        #endregion //Public Properties
    }
}
