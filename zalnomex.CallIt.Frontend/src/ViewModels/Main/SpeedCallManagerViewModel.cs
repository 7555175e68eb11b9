/*
 * Loads the saved speed-call entries and the phone numbers a user can choose from, filters that
 * number list by search text, and writes the edited speed-call list back. Initialize must run
 * before SearchText is set, because RefreshFilter uses NumbersView and only LoadNumbers creates
 * it. Save replaces all stored speed-call rows with the current collection and then asks the view
 * to close.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;
using Telerik.Windows.Controls.Navigation;
using Telerik.Windows.Data;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class SpeedCallManagerViewModel : ViewModelBase
    {
        private readonly DataService _dataService;
        private string _searchText;
        private ObservableCollection<SpeedCallPhoneNumber> _speedCallNumbers;
        private ICollectionView _numbersView;
 
        public SpeedCallManagerViewModel()
        {
            _dataService = new DataService();
        }

        /// <summary>
        /// Sets each entry's Order to its index after any add, remove or move. For example, moving
        /// the third entry to the front gives it Order 0 and shifts the former first two to 1 and
        /// 2.
        /// </summary>
        private void OnSpeedCallNumbersCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            for(var i = 0; i < SpeedCallNumbers.Count(); i++) 
            {
                SpeedCallNumbers.ElementAt(i).Order = i;
            }
        }

        /// <summary>
        /// Empty search text lets every item pass. Items that are not PhoneNumber are hidden.
        /// Others pass when their SearchName contains the text.
        /// </summary>
        private bool NumberFilter(object numberView)
        {
            if (string.IsNullOrEmpty(SearchText)) return true;
            var numberViewModel = numberView as PhoneNumber;
            if (numberViewModel == null) return false;
            return numberViewModel.SearchName().ContainsNullAware(SearchText);
        }
    
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Skips notification and the view refresh when the text is unchanged.
                if (Equals(value, _searchText)) return;
                _searchText = value;
                OnPropertyChanged("SearchText");
                RefreshFilter();
            }
        }

        private void RefreshFilter()
        {
            // Clearing the filter for an empty search shows every item without calling
            // NumberFilter on each one. Refresh then reapplies whichever filter is set.
            if (string.IsNullOrEmpty(SearchText))
            {
                NumbersView.Filter = null;
            }
            else
            {
                NumbersView.Filter = NumberFilter;
            }
            NumbersView.Refresh();
        }
 
        public ObservableCollection<SpeedCallPhoneNumber> SpeedCallNumbers
        {
            get { return _speedCallNumbers; }
            set
            {
                if (!Equals(value, _speedCallNumbers))
                {
                    _speedCallNumbers = value;
                    OnPropertyChanged("SpeedCallNumbers");
                }
            }
        }

        public ICollectionView NumbersView
        {
            get { return _numbersView; }
            set
            {
                if (!Equals(value, _numbersView))
                {
                    _numbersView = value;
                    OnPropertyChanged("NumbersView");
                }
            }
        }

        public override void Initialize()
        {
            LoadNumbers();
        }

        private void LoadNumbers()
        {
            // Sorting by stored Order means the collection starts in saved order.
            var speedCallNumbers = _dataService.CreateQuery<SpeedCallPhoneNumber>().OrderBy(s => s.Order).ToList().Select(d => d);
            var phoneNumbers = _dataService.CreateQuery<PhoneNumber>().Include("Contact");
            // With contacts disabled, only numbers whose contact is manually entered are offered.
            // Numbers with no contact are dropped as well.
            if (!ConfigurationManager.Current.GetSetting<ContactsSettings>().Enabled)
                phoneNumbers = phoneNumbers.Where(i => i.Contact != null && i.Contact.Source == ContactSource.Manual);
            var list = phoneNumbers.ToList();
            var numbersView = list.OrderBy(p => p.SearchName());
            NumbersView = new PagedCollectionView(numbersView);
            SpeedCallNumbers = new ObservableCollection<SpeedCallPhoneNumber>(speedCallNumbers);
            // Only this collection is subscribed, so a collection assigned later through the
            // setter gets no renumbering.
            SpeedCallNumbers.CollectionChanged += OnSpeedCallNumbersCollectionChanged;
        }

        public void Close()
        {
            NotifyView("closeview");
        }
   
        public void Save()
        {
            // Every stored row is deleted and the current entries are re-added, all committed by
            // one SaveChanges call. Removed entries therefore vanish from storage.
            foreach (var dbSpeedCallPhoneNumber in _dataService.CreateQuery<SpeedCallPhoneNumber>().ToList())
            {
                _dataService.DeleteEntity(dbSpeedCallPhoneNumber);
            }           
            foreach (var speedCallPhoneNumber in SpeedCallNumbers)
            {
                _dataService.AddEntity(speedCallPhoneNumber);
            }
            _dataService.SaveChanges();
            Close();
        }
    }
}
