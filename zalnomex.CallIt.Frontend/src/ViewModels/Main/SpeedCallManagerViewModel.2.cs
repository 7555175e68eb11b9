/*
 * Loads the stored speed-call entries in their saved order, plus a sorted list of candidate phone
 * numbers that SearchText filters through a collection view. Any change to the speed-call
 * collection renumbers each entry's Order to its position. Save replaces every stored speed-call
 * row with the in-memory list, commits, then asks to close. Initialize must run before SearchText
 * is set, because RefreshFilter uses NumbersView.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;

#endregion

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
	public class SpeedCallManagerViewModel : ViewModelBase
	{
		#region Constructor

		public SpeedCallManagerViewModel()
		{
			_dataService = new DataService();
		}

		#endregion

		readonly DataService _dataService;
		string _searchText;
		ObservableCollection<SpeedCallPhoneNumber> _speedCallNumbers;

		ICollectionView _numbersView;

		void NumbersOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// After any add, remove or move, Order is set to the list index, e.g. moving the third
			// entry to the front gives it Order 0 and shifts the former first two entries to 1 and
			// 2.
			for (int i = 0; i < _speedCallNumbers.Count; i++)
			{
				_speedCallNumbers[i].Order = i;
			}
		}

		bool FilterOutNumbers(object obj)
		{
			if (string.IsNullOrEmpty(_searchText))
			{
				return true;
			}

			var number = obj as PhoneNumber;
			if (number == null)
			{
				return true;
			}

			// Case-insensitive substring match, so "55" keeps any number containing 55; items that
			// are not PhoneNumber always pass.
			return number.NormalizedNumber.ToLower().Contains(_searchText.ToLower());
		}

		public string SearchText
		{
			get { return _searchText; }
			set
			{
				if (value != _searchText)
				{
					_searchText = value;
					OnPropertyChanged("SearchText");
					RefreshFilter();
				}
			}
		}

		void RefreshFilter()
		{
			if (string.IsNullOrEmpty(_searchText))
			{
				// An empty search removes the filter so every candidate is shown.
				NumbersView.Filter = null;
			}
			else
			{
				NumbersView.Filter = FilterOutNumbers;
			}

			NumbersView.Refresh();
		}

		public ObservableCollection<SpeedCallPhoneNumber> SpeedCallNumbers
		{
			get { return _speedCallNumbers; }
			set
			{
				if (value != _speedCallNumbers)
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
				if (value != _numbersView)
				{
					_numbersView = value;
					OnPropertyChanged("NumbersView");
				}
			}
		}

		public override void Initialize()
		{
			LoadData();
		}

		void LoadData()
		{
			var speedCallNumbers = _dataService
				.CreateQuery<SpeedCallPhoneNumber>()
				.OrderBy(s => s.Order)
				.ToList()
				.Select(d => d);

			var numbers = _dataService
				.CreateQuery<PhoneNumber>()
				.Include("Contact");

			if (!Session.Instance.GetSetting<Configuration.ContactsSettings>().IncludeContactNumbers)
			{
				// With the setting off, only numbers whose contact Source is empty or one of the
				// two listed values remain candidates.
				numbers = numbers.Where(s => s.Contact.Source == "" || s.Contact.Source == "SOURCE_2" || s.Contact.Source == "SOURCE_3");
			}

			var potentialSpeedCallNumbers = numbers.ToList()
				.OrderBy(s => s.NormalizedNumber);

			NumbersView = new ListCollectionView(potentialSpeedCallNumbers.ToList());
			SpeedCallNumbers = new ObservableCollection<SpeedCallPhoneNumber>(speedCallNumbers);
			// Subscribed after the collection is filled, so loading keeps the stored Order values.
			SpeedCallNumbers.CollectionChanged += NumbersOnCollectionChanged;
		}

		public void Close()
		{
			OnCloseRequested("Close");
		}

		public void Save()
		{
			// Every stored entry is deleted before the current list is added back.
			foreach (var s in _dataService.CreateQuery<SpeedCallPhoneNumber>().ToList())
			{
				_dataService.DeleteEntity(s);
			}

			foreach (var s in _speedCallNumbers)
			{
				_dataService.AddEntity(s);
			}

			_dataService.SaveChanges();

			OnCloseRequested();
		}
	}
}
