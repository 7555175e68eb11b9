/*
 * Keeps a bound phone number string (Number) and the visible search text of an auto-complete box
 * in step, resolving entries against the database's phone numbers. Typing flows through
 * OnSearchTextChanged into UpdateProperty, which sets Number to a matching record's dialable form
 * or to the raw text. Outside changes to Number flow through OnNumberPropertyChanged into
 * UpdateText, which rewrites the text. Two flags stop each direction from echoing back into the
 * other, and a template clear button is shown only while text exists.
 */
namespace zalnomex.CallIt.Frontend.Components
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	using Telerik.Windows.Controls;

	using Telerik.Windows.Data;

	using zalnomex.CallIt.Module.Customerinformation;
	using zalnomex.CallIt.Shared.Database;

	/// <summary>
	/// Implements a text box to enter a phone number.
	/// Note that this class extends AutoCompleteBox to provide lookup for existing numbers of this type.
	/// </summary>
	public class PhoneNumberTextBox : ZalnomexAutoCompleteBox
	{
		/// <summary>
		/// Binds two-way by default and updates the source on every change rather than on focus
		/// loss.
		/// </summary>
		public static DependencyProperty NumberProperty =
			DependencyProperty.Register(
				"Number",
				typeof(string),
				typeof(PhoneNumberTextBox),
				new FrameworkPropertyMetadata(null, OnNumberPropertyChanged)
				{
					BindsTwoWayByDefault = true,
					DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				});

		private ZalnomexButton _clearButton;

		/// <summary>
		/// Set while UpdateProperty writes Number, so the resulting change callback skips
		/// UpdateText and leaves the typed text alone.
		/// </summary>
		private bool _textSelectionInProgress;

		/// <summary>
		/// Set while UpdateText writes SearchText, so OnSearchTextChanged only refreshes the clear
		/// button and does not push the text back into Number.
		/// </summary>
		private bool _automaticTextSelectionInProgress;

		public string Number
		{
			get
			{
				return (string)GetValue(NumberProperty);
			}

			set
			{
				SetValue(NumberProperty, value);
			}
		}

		public PhoneNumberTextBox()
		{
			DefaultStyleKey = typeof(PhoneNumberTextBox);

			ItemsSource = new List<PhoneNumber>();

			FilteringBehavior = new PhoneNumberTextBoxFilteringBehaviour();

			SelectionChanged += OnSelectionChanged;

			SearchTextChanged += OnSearchTextChanged;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_clearButton = GetTemplateChild("ClearButton") as ZalnomexButton;
			
			if (_clearButton != null)
				_clearButton.Click += ClearButtonOnClick;

			UpdateContent();
		}

		private void ClearButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			SearchText = string.Empty;

			IsDropDownOpen = false;
		}

		private void OnNumberPropertyChanged()
		{
			if (_textSelectionInProgress)
				return;

			UpdateText();
		}

		private void OnSearchTextChanged(object sender, EventArgs eventArgs)
		{
			UpdateContent();

			if (_automaticTextSelectionInProgress)
				return;

			_textSelectionInProgress = true;

			UpdateProperty();

			_textSelectionInProgress = false;
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			// Only a single added item with nothing removed is taken as a pick from the drop-down;
			// a replaced selection is ignored.
			if (selectionChangedEventArgs.AddedItems.Count != 1)
				return;

			if (selectionChangedEventArgs.RemovedItems.Count != 0)
				return;

			var phoneNumber = selectionChangedEventArgs.AddedItems[0] as PhoneNumber;

			if (phoneNumber == null)
				return;

			Number = phoneNumber.DialableNumber;
		}

		private void UpdateProperty()
		{
			if (string.IsNullOrEmpty(SearchText))
			{
				Number = string.Empty;

				return;
			}

			// Matches the displayed number exactly; typed "555" with no such record leaves Number
			// as "555".
			var phoneNumber = DatabaseService.PhoneNumbers.ToList()
				.FirstOrDefault(d => d.Number == SearchText);

			if (phoneNumber != null)
			{
				Number = phoneNumber.DialableNumber;
			}
			else
			{
				Number = SearchText;
			}
		}

		private void UpdateText()
		{
			_automaticTextSelectionInProgress = true;

			if (string.IsNullOrEmpty(Number))
			{
				SearchText = string.Empty;
			}
			else
			{
				var searchText = PhoneNumberFormatter.Current.Normalize(Number);

				if (!string.IsNullOrEmpty(searchText))
				{
					// A record is found by its stored number or by its normalized form, and the
					// text then shows that record's display number.
					var phoneNumber = DatabaseService.PhoneNumbers.ToList()
						.FirstOrDefault(d => d.Number == Number || d.NormalizedNumber == searchText);

					if (phoneNumber != null)
					{
						Number = phoneNumber.DialableNumber;

						SearchText = phoneNumber.Number;
					}
					else
					{
						SearchText = Number;
					}
				}
				else
				{
					SearchText = Number;
				}
			}

			_automaticTextSelectionInProgress = false;
		}

		private void UpdateContent()
		{
			if (DesignerProperties.GetIsInDesignMode(this))
				return;

			// Calls made before the template is applied find no button and return; OnApplyTemplate
			// calls again afterwards.
			if (_clearButton == null)
				return;

			var isFilterEmpty = string.IsNullOrEmpty(SearchText);
			
			if (isFilterEmpty)
			{
				_clearButton.Visibility = Visibility.Collapsed;
			}
			else
			{
				_clearButton.Visibility = Visibility.Visible;
			}
		}

		private static void OnNumberPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var phoneNumberTextBox = dependencyObject as PhoneNumberTextBox;

			if (phoneNumberTextBox == null)
				return;

			phoneNumberTextBox.OnNumberPropertyChanged();
		}
	}
}
