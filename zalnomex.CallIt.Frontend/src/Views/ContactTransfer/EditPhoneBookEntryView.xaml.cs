/*
 * A dialog for editing a phone book entry's name and number. Saving writes both fields back into
 * the passed-in entry and closes with true, but only when neither field is blank. Cancel or Escape
 * closes with false. Return runs the same save as the button, and the number box filters
 * keystrokes.
 */
using System.Windows;
using System.Windows.Input;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
  public partial class EditPhoneBookEntryView
  {
    private readonly PhoneBookEntry _entry;

    public EditPhoneBookEntryView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Chains to the parameterless constructor so the text boxes exist before they are filled.
    /// </summary>
    public EditPhoneBookEntryView(PhoneBookEntry entry) : this()
    {
      _entry = entry;
      NameTextBox.Text = entry.Name;
      PhoneNumberTextBox.Text = entry.Number;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void SaveButton_OnClick(object sender, RoutedEventArgs e)
    {
      Save();
    }

    private void Save()
    {
      // Blank or whitespace input leaves the dialog open and the entry unchanged.
      if(string.IsNullOrWhiteSpace(NameTextBox.Text) || string.IsNullOrWhiteSpace(PhoneNumberTextBox.Text))
      {
        return;
      }
      _entry.Name = NameTextBox.Text;
      _entry.Number = PhoneNumberTextBox.Text;
      DialogResult = true;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      NameTextBox.Focus();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      switch(e.Key)
      {
        case Key.Return:
          // Marking the key handled keeps it from reaching the focused text box.
          e.Handled = true;
          Save();
          break;
        case Key.Escape:
          e.Handled = true;
          DialogResult = false;
          break;
      }
    }

    private void NumberTextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if(e.Key >= Key.D0 && e.Key <= Key.D9 ||
         e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
         e.Key == Key.Left ||
         e.Key == Key.Right ||
         e.Key == Key.Home ||
         e.Key == Key.End ||
         e.Key == Key.Back ||
         e.Key == Key.Space ||
         e.Key == Key.Delete ||
         e.Key == Key.Insert ||
         Keyboard.Modifiers == ModifierKeys.Control)
      {
        return;
      }
      // Other keys are swallowed, for example letters. When only Control is held, every key
      // passes, which allows shortcuts such as paste.
      e.Handled = true;
    }
  }
}
