/*
 * Describes one entry with name, company, source and category text plus its own observable list of
 * PhoneNumbersItem1 entries, and notifies listeners when a text field changes. Each text setter
 * stores the value and raises PropertyChanged with its name only when the value differs from the
 * stored one. The nested list is created with the item and exposed without a setter, so changes to
 * it surface through its own CollectionChanged event rather than through this item's
 * PropertyChanged. Handler subscription uses a compare-and-swap loop on _PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class TestItem : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _PropertyChanged;

        private string _Firstname = string.Empty;
        private string _Lastname = string.Empty;
        private string _Company = string.Empty;
        private string _Source = string.Empty;
        private string _Category = string.Empty;
        /// <summary>
        /// Created with each item before the constructor runs, so PhoneNumbers returns a non-null,
        /// initially empty list on a new item.
        /// </summary>
        private PhoneNumbers1 _PhoneNumbers = new PhoneNumbers1();

        public TestItem()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines into a snapshot and retries while CompareExchange reports that another
            // thread replaced the field first.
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
            // Same retry with Delegate.Remove; detaching an unknown handler changes nothing.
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
            // Copying the field to a local lets the null check and the invocation see one list
            // even if the last handler is removed concurrently.
            PropertyChangedEventHandler eventHandler = this._PropertyChanged;
            if ((eventHandler != null))
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Public Properties

        public string Firstname
        {
            get { return this._Firstname; }
            // Comparison is by string content: setting equal text raises nothing, while null over
            // the empty default is a change and raises once.
            set
            {
                if ((this._Firstname != value))
                {
                    this._Firstname = value;
                    this.OnPropertyChanged("Firstname");
                }
            }
        }
        public string Lastname
        {
            get { return this._Lastname; }
            set
            {
                if ((this._Lastname != value))
                {
                    this._Lastname = value;
                    this.OnPropertyChanged("Lastname");
                }
            }
        }
        public string Company
        {
            get { return this._Company; }
            set
            {
                if ((this._Company != value))
                {
                    this._Company = value;
                    this.OnPropertyChanged("Company");
                }
            }
        }
        public string Source
        {
            get { return this._Source; }
            set
            {
                if ((this._Source != value))
                {
                    this._Source = value;
                    this.OnPropertyChanged("Source");
                }
            }
        }
        public string Category
        {
            get { return this._Category; }
            set
            {
                if ((this._Category != value))
                {
                    this._Category = value;
                    this.OnPropertyChanged("Category");
                }
            }
        }
        /// <summary>
        /// Read-only: callers add or remove entries in the returned list instead of replacing it.
        /// </summary>
        public PhoneNumbers1 PhoneNumbers
        {
            get { return this._PhoneNumbers; }
        }

        #endregion //Public Properties
    }
}
