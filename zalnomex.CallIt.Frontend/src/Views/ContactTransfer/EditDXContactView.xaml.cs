/*
 * Edits a VCard in a modal WPF dialog, binding it as the DataContext and reporting the outcome
 * through DialogResult: true on save, false on cancel or Escape. The save button and the Enter key
 * use the same validity check, which runs again on every property change of the contact until the
 * window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Device.DX.VCards;

namespace zalnomex.CallIt.Frontend.Views.ContactTransfer;

/// <summary>
///   Interaction logic for EditDXContactView.xaml
/// </summary>
public partial class EditDXContactView : Window
{
    #region Fields

    /// <summary>
    /// The contact being edited, handed back through Contact.
    /// </summary>
    private readonly VCard _contact;

    #endregion

    #region Constructor

    public EditDXContactView()
    {
        InitializeComponent();
        _contact = new VCard();
        _contact.PropertyChanged += new PropertyChangedEventHandler( ContactOnPropertyChanged );
    }

    public EditDXContactView( VCard contact )
    {
        InitializeComponent();
        _contact = contact;
        _contact.PropertyChanged += new PropertyChangedEventHandler( ContactOnPropertyChanged );
    }

    #endregion

    #region Methods

    private bool IsValid()
    {
        // Needs a number and at least one name: a LastName of "Doe" with an empty FirstName and
        // Number "123" passes, but a whitespace-only Number fails.
        return ( !String.IsNullOrWhiteSpace( _contact.FirstName ) ||
                 !String.IsNullOrWhiteSpace( _contact.LastName ) ) &&
               !String.IsNullOrWhiteSpace( _contact.Number );
    }
    #endregion

    #region Events

    public VCard Contact => _contact;

    private void CancelButton_OnClick( object sender, RoutedEventArgs e )
    {
        DialogResult = false;
    }

    private void ContactOnPropertyChanged( object sender, PropertyChangedEventArgs propertyChangedEventArgs )
    {
        UpdateSaveButton();
    }

    private void NumberTextBox_OnPreviewKeyDown( object sender, KeyEventArgs e )
    {
        // Lets through digit keys from the main row and the keypad, plus Back, Delete, Left and
        // Right; every other key is swallowed before the text box sees it.
        if ( (Key.D0 > e.Key || Key.D9 < e.Key) && (Key.NumPad0 > e.Key || Key.NumPad9 < e.Key) && Key.Back != e.Key && Key.Delete != e.Key && Key.Left != e.Key && Key.Right != e.Key )
        {
            e.Handled = true;
        }
    }

    private void OnLoaded( object sender, RoutedEventArgs e )
    {
        DataContext = _contact;
        // Sets the initial button state, since no property change has fired yet.
        UpdateSaveButton();
    }

    private void OnPreviewKeyDown( object sender, KeyEventArgs e )
    {
        switch ( e.Key )
        {
            case Key.Escape:
            {
                e.Handled = true;
                DialogResult = false;
                break;
            }
            case Key.Enter:
            {
                e.Handled = true;
                // Enter is swallowed even when the form is invalid, so the dialog stays open.
                if ( IsValid() )
                {
                    Save();
                }
                break;
            }
        }
    }

    private void Save()
    {
        DialogResult = true;
    }

    private void SaveButton_OnClick( object sender, RoutedEventArgs e )
    {
        Save();
    }

    private void UpdateSaveButton()
    {
        saveButton.IsEnabled = IsValid();
    }

    private void EditDXContactView_OnClosed( object sender, EventArgs e )
    {
        // Detaches so a contact passed in from outside no longer triggers updates on the closed
        // window.
        _contact.PropertyChanged -= new PropertyChangedEventHandler( ContactOnPropertyChanged );
    }

    #endregion
}
