/*
 * Holds a title plus completion and error flags and tells bound listeners when any of them
 * changes. Each property setter compares the new value with the stored one. Only when they differ
 * does it store the value and call OnPropertyChanged with the property's name, which invokes the
 * handlers kept in _PropertyChanged. Subscribing and unsubscribing go through a compare-and-swap
 * loop on that same field, so handler lists can change from several threads without a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class DiagnosticsItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; it is null while nobody is subscribed, which
        /// OnPropertyChanged checks before invoking.
        /// </summary>
        private PropertyChangedEventHandler _PropertyChanged;

        private bool _HasCompleted = false;
        private bool _HasError = false;
		private string _Title = string.Empty;

        public DiagnosticsItem()
        {

        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Builds a combined list from the current value and swaps it in only if the field
            // still holds that value. If another thread changed it meanwhile, CompareExchange
            // returns the newer list and the loop retries on it.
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
            // Mirrors the add loop; removing a handler that was never added leaves the list as it
            // was.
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

        public string Title
        {
            get { return this._Title; }
            set
            {
                if (this._Title != value)
                {
                    this._Title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }
        public bool HasCompleted
        {
            get { return this._HasCompleted; }
            set
            {
                if (this._HasCompleted != value)
                {
                    this._HasCompleted = value;
                    this.OnPropertyChanged("HasCompleted");
                }
            }
        }
        public bool HasError
        {
            get { return this._HasError; }
            set
            {
                if (this._HasError != value)
                {
                    this._HasError = value;
                    this.OnPropertyChanged("HasError");
                }
            }
        }

        #endregion //Public Properties
    }
}
