/*
 * Holds the speed-dial phone numbers for the main view and turns a picked number into a call
 * notification to the view. Initialize reads every SpeedCallPhoneNumber from the database in
 * ascending Order and adds them to the bound collection. PhoneNumberEventArgs is an event payload
 * carrying one PhoneNumber.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class SpeedCallViewModel : ViewModelBase
    {
        /// <summary>
        /// Created up front and filled in place by Initialize, so bindings keep the same collection
        /// instance.
        /// </summary>
        private ObservableCollection<SpeedCallPhoneNumber> phoneNumbers = new ObservableCollection<SpeedCallPhoneNumber>();

        public SpeedCallViewModel()
        {

        }

        public ObservableCollection<SpeedCallPhoneNumber> PhoneNumbers
        {
            get { return phoneNumbers; }
            set
            {
                if (value != phoneNumbers)
                {
                    phoneNumbers = value;  
                    OnPropertyChanged("PhoneNumbers");
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            using (var dataService = DataService.Create())
            {
                // ToList runs the query before the using block disposes the data service. The rows
                // are added in ascending Order, for example 1, 2, 5.
                PhoneNumbers.AddRange(dataService.CreateQuery<SpeedCallPhoneNumber>().OrderBy(n => n.Order).ToList(),true);
            }
        }

        public void StartCall(SpeedCallPhoneNumber phoneNumber)
        {          
            // Picking a number is reported to the view as a "Call" notification that carries the
            // number; the view starts the call.
            NotifyView("Call", phoneNumber.Number);
        }

    }

    /// <summary>
    /// Event arguments carrying a PhoneNumber; the property can still be set after construction.
    /// </summary>
    public class PhoneNumberEventArgs : EventArgs
    {
        public PhoneNumberEventArgs(PhoneNumber number)
        {
            Number = number;
        }
        public PhoneNumber Number { get; set; }
    }
}
