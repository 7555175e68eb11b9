/*
 * Exposes three observable collections and tries, at construction, to fill this object from a XAML
 * resource at a relative path. The collections are created by field initializers, which run before
 * the constructor body, so whatever the loaded markup adds lands in these instances. The
 * properties have no setters, so loaded content cannot swap the collections out. A missing
 * resource or an exception during loading leaves the collections empty. The PropertyChanged event
 * uses the same compare-and-swap subscription loop as the item classes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class SampleDataSource : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _PropertyChanged;

        private PhoneNumbers _PhoneNumbers = new PhoneNumbers();
        private Diagnostics _Diagnostics = new Diagnostics();
        private Test _Test = new Test();

        public SampleDataSource()
        {
            // LoadComponent runs only when a resource stream is found, and the catch swallows any
            // load error so a markup problem does not escape the constructor.
            try
            {
                Uri oSampleObjectDataSource = new Uri("SampleData/CallIt/SampleDataSource.xaml", UriKind.Relative);
                if (System.Windows.Application.GetResourceStream(oSampleObjectDataSource) != null)
                    System.Windows.Application.LoadComponent(this, oSampleObjectDataSource);
            }
            catch (Exception)
            {
                //sample data not populated due to error in xaml.
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Compare-and-swap loop: retries until the combined list is written over the exact
            // value it was built from.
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

        public PhoneNumbers PhoneNumbers
        {
            get { return this._PhoneNumbers; }
        }

        public Diagnostics Diagnostics
        {
            get { return this._Diagnostics; }
        }




        public Test Test
        {
            get { return this._Test; }
        }

        #endregion //Public Properties
    }
}
