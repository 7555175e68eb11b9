/*
 * Pairs a name with a numeric order value and notifies listeners when either changes. Setters
 * store the value and call OnPropertyChanged only when the new value differs. The handlers live in
 * _PropertyChanged, which add and remove update with a compare-and-swap retry loop instead of a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class PhoneNumbersItem : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _PropertyChanged;

        private double _Order = 0.0;
		private string _Name = string.Empty;

        public PhoneNumbersItem()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines the handler into a snapshot of the list and retries whenever
            // CompareExchange reports that another thread replaced the field first.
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
            // Removes from a snapshot with the same retry; an unknown handler leaves the list
            // unchanged.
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
            if (this._PropertyChanged != null)
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Public Properties

        public string Name
        {
            get { return this._Name; }
            set
            {
                if (this._Name != value)
                {
                    this._Name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        public double Order
        {
            get { return this._Order; }
            // NaN never equals itself, so assigning double.NaN passes the inequality test every
            // time and raises Order again even when the value already was NaN. 0.0 and -0.0
            // compare equal, so switching between them stores and raises nothing.
            set
            {
                if (this._Order != value)
                {
                    this._Order = value;
                    this.OnPropertyChanged("Order");
                }
            }
        }

        #endregion //Public Properties
    }
}
