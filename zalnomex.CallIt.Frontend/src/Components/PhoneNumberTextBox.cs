/*
 * Shows a phone number in an autocomplete text box and keeps its bindable Number property in step
 * with the visible text. Typing raises SearchTextChanged, which maps the text to a number by
 * looking up display names in the phone book. Setting Number from outside runs the
 * property-changed callback, which looks the number up and shows the matching display name
 * instead. Two flags keep each direction from triggering the other, and a template clear button is
 * visible only while there is text.
 */
using Telerik.Windows.Controls;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Phone;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components {
    public class PhoneNumberTextBox : ZalnomexAutoCompleteBox {
        public static DependencyProperty NumberProperty;
        /// <summary>
        /// Raised only inside UpdateTextFromProperty, so search text changes caused by writing Text
        /// there leave Number untouched.
        /// </summary>
        private bool _cancelFilteringBehaviour;
        /// <summary>
        /// Raised only while typed text is copied into Number, so the property callback does not
        /// rewrite the text being typed.
        /// </summary>
        private bool _ignoreNumberPropertySet;
        private ZalnomexButton _clearButton;

        public PhoneNumberTextBox() {
            DefaultStyleKey = typeof (PhoneNumberTextBox);
            ItemsSource = new List<PhoneNumber>();

            FilteringBehavior = new PhoneNumberTextBoxFilteringBehaviour();

            SelectionChanged += OnSelectionChanged;
            SearchTextChanged += OnSearchTextChanged;
        }

        static PhoneNumberTextBox() {
            // The default is null, and Number binds two-way by default, pushing every change to
            // the source immediately.
            FrameworkPropertyMetadata frameworkPropertyMetadata = new FrameworkPropertyMetadata(null, OnNumberPropertyChanged) {
                BindsTwoWayByDefault = true, 
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            NumberProperty = DependencyProperty.Register("Number", typeof (string), typeof (PhoneNumberTextBox), frameworkPropertyMetadata);
        }

        public string Number {
            get { return (string) GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // The clear button is optional in the template; when it is absent, visibility updates
            // do nothing.
            _clearButton = GetTemplateChild("PART_CLEAR_BUTTON") as ZalnomexButton;
            if (_clearButton != null) {
                _clearButton.Click += ClearButtonOnClick;
            }
            UpdateClearButtonVisibility();
        }

        private void ClearButtonOnClick(object sender, RoutedEventArgs routedEventArgs) {
            Text = string.Empty;
            // Reopens the dropdown after clearing the text.
            IsDropDownOpen = true;
        }

        private void SynchronizeTextAndProperty() {
            if (_ignoreNumberPropertySet) {
                return;
            }
            UpdateTextFromProperty();
        }

        private void OnSearchTextChanged(object sender, System.EventArgs eventArgs) {
            UpdateClearButtonVisibility();
            // Text written by UpdateTextFromProperty arrives here; it only refreshes the clear
            // button and does not feed back into Number.
            if (_cancelFilteringBehaviour) {
                return;
            }
            _ignoreNumberPropertySet = true;
            UpdatePropertyFromSearchText();
            _ignoreNumberPropertySet = false;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs) {
            // Only a fresh single selection with nothing deselected copies the entry's number; a
            // change from one selection to another is ignored here.
            if (selectionChangedEventArgs.AddedItems.Count == 1) {
                if (selectionChangedEventArgs.RemovedItems.Count == 0) {
                    PhoneNumber phoneNumber = selectionChangedEventArgs.AddedItems[0] as PhoneNumber;
                    if (phoneNumber != null) {
                        Number = phoneNumber.Number;
                    }
                }
            }
        }

        private void UpdatePropertyFromSearchText() {
            // Null or empty text sets Number to an empty string, not null.
            if (string.IsNullOrEmpty(Text)) {
                Number = string.Empty;
                return;
            }

            // If the text matches a stored display name, that entry's number is bound.
            // Otherwise the typed text itself becomes the number.
            PhoneNumber phoneNumber = DataService.CallItPhoneBook.PhoneNumbers.FirstOrDefault(d=>d.DisplayName == Text);
            if (phoneNumber != null) {
                Number = phoneNumber.Number;                
            } else {
                Number = Text;
            }
        }

        private void UpdateTextFromProperty() {
            // Stays raised while Text is written, so OnSearchTextChanged does not turn the
            // displayed name back into Number.
            _cancelFilteringBehaviour = true;
            if (string.IsNullOrEmpty(Number)) {
                Text = string.Empty;
            } else {
                PhoneNumber phoneNumber;

                // Both sides are compared in normalized form, so the same number written in
                // another format can still match a stored entry. If normalizing yields nothing,
                // the raw number is shown.
                string searchText = PhoneNumberHelper.Normalize(Number);
                if (!string.IsNullOrEmpty(searchText)) {
                    var phoneNumbers = DataService.CallItPhoneBook.PhoneNumbers;
                    // Matches either an entry whose display name equals Number or an entry whose
                    // normalized number equals the search text. The first matching entry is used.
                    phoneNumber = phoneNumbers.FirstOrDefault(d => d.DisplayName == Number || PhoneNumberHelper.Normalize(d.Number) == searchText);
                    if (phoneNumber != null) {
                        // Replaces Number with the stored spelling. If that differs from the
                        // current value, the property callback runs this method again before the
                        // display name is set.
                        Number = phoneNumber.Number;
                        Text = phoneNumber.DisplayName;
                    } else {
                        Text = Number;
                    }
                }
                else {
                    Text = Number;
                }
            }
            _cancelFilteringBehaviour = false;
        }

        private void UpdateClearButtonVisibility() {
            // In the designer, the button keeps the visibility set by its template.
            if (DesignerProperties.GetIsInDesignMode(this)) {
                return;
            }

            if (_clearButton == null) {
                return;
            }

            bool containsData = !string.IsNullOrEmpty(Text);
            if (containsData) {
                _clearButton.Visibility = Visibility.Visible;
            } else {
                _clearButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Ignores any object that is not a PhoneNumberTextBox.
        /// </summary>
        private static void OnNumberPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            PhoneNumberTextBox phoneNumberTextBox = dependencyObject as PhoneNumberTextBox;
            if (phoneNumberTextBox == null) {
                return;
            }
            phoneNumberTextBox.SynchronizeTextAndProperty();
        }
    }
}
