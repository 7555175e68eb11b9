using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend
{
    public static class StaticHelper
    {
        /// <summary>
        /// Asks for a text of minLength to maxLength characters; string.Empty when cancelled.
        /// </summary>
        public static string LocStringShowInputDialog(LocString message, LocString caption, string defaultValue, int minLength, int maxLength)
        {
            var textBox = new TextBox { Text = defaultValue, MaxLength = maxLength, Margin = new Thickness(0, 5, 0, 5) };
            var okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75 };
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = message.ToString() });
            panel.Children.Add(textBox);
            panel.Children.Add(okButton);
            var window = new Window { Title = caption.ToString(), Content = panel, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow };
            okButton.Click += (s, e) => window.DialogResult = textBox.Text.Length >= minLength;
            textBox.Focus();
            return window.ShowDialog() == true ? textBox.Text : string.Empty;
        }
    }
}
