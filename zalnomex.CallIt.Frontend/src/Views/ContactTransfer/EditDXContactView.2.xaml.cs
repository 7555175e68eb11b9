/*
 * Code-behind for a dialog that edits a DX vCard contact, either a new blank one or one passed in,
 * and exposes it through Contact. The view subscribes to the contact's PropertyChanged so that
 * each edit re-checks validity and enables or disables Save. It unsubscribes when the window
 * closes. Save or Enter sets DialogResult to true, and Cancel or Escape sets it to false. A key
 * filter keeps number text boxes to digits and editing keys.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
    public partial class EditDXContactView
    {
        private readonly zalnomex.CallIt.Device.DX.VCards.VCard _contact;

        public EditDXContactView()
        {
            InitializeComponent();
            _contact = new zalnomex.CallIt.Device.DX.VCards.VCard();
            _contact.PropertyChanged += ContactOnPropertyChanged;
        }

        public EditDXContactView(zalnomex.CallIt.Device.DX.VCards.VCard contact)
        {
            InitializeComponent();
            _contact = contact;
            _contact.PropertyChanged += ContactOnPropertyChanged;
        }

        public zalnomex.CallIt.Device.DX.VCards.VCard Contact
        {
            get
            {
                return _contact;
            }
        }

        /// <summary>
        /// A contact needs a first or last name, plus at least one of organization, home phone or
        /// mobile phone. For example, last name "Smith" with only a mobile number is valid. An
        /// organization with phone numbers but no name is invalid.
        /// </summary>
        private bool AreValuesValid()
        {
            if (!string.IsNullOrEmpty(_contact.FirstName) || !string.IsNullOrEmpty(_contact.LastName))
            {
                if (string.IsNullOrEmpty(_contact.OrganizationName))
                {
                    if (string.IsNullOrEmpty(_contact.PhoneHome))
                    {
                        return !string.IsNullOrEmpty(_contact.PhoneMobile);
                    }
                }
                return true;
            }
            return false;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ContactOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateSaveButtonState();
        }

        private void NumberTextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Allowed keys are top-row and numpad digits, Left, Right, Home, End, Backspace,
            // Space, Delete and Insert. Any key also passes while the modifiers are exactly
            // Control, so Ctrl+Shift combinations are still blocked. Every other key is marked
            // handled and dropped.
            if (e.Key < Key.D0 || e.Key > Key.D9)
            {
                if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                {
                    if (e.Key != Key.Left)
                    {
                        if (e.Key != Key.Right)
                        {
                            if (e.Key != Key.Home)
                            {
                                if (e.Key != Key.End)
                                {
                                    if (e.Key != Key.Back)
                                    {
                                        if (e.Key != Key.Space)
                                        {
                                            if (e.Key != Key.Delete)
                                            {
                                                if (e.Key != Key.Insert)
                                                {
                                                    if (Keyboard.Modifiers != ModifierKeys.Control)
                                                    {
                                                        e.Handled = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The contact becomes the binding source only once the window has loaded.
            DataContext = _contact;
            // Sets the first Save state, since no property change has fired yet.
            UpdateSaveButtonState();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // Return saves only when the values are valid, the same check that enables Save.
            // Escape cancels, and all other keys pass through untouched.
            if (key != Key.Return)
            {
                if (key != Key.Escape)
                {
                    return;
                }
            }
            else
            {
                // Return is consumed even when the values are invalid, so it goes no further.
                e.Handled = true;
                if (AreValuesValid())
                {
                    SaveAndClose();
                }
                return;
            }
            e.Handled = true;
            DialogResult = false;
        }

        private void SaveAndClose()
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it.
            DialogResult = true;
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            SaveAndClose();
        }

        private void UpdateSaveButtonState()
        {
            SaveButton.IsEnabled = AreValuesValid();
        }

        private void EditDXContactView_OnClosed(object sender, System.EventArgs e)
        {
            // Detaches the handler so the contact, which the caller may keep, no longer references
            // this closed view.
            _contact.PropertyChanged -= ContactOnPropertyChanged;
        }
    }
}
