using System.Windows;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// MessageBox.Show in the product's own message window (which shows no image).
    /// </summary>
    public static class ZalnomexMessageBox
    {
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageWindow.ShowWindow(message, caption, button).Result;
        }
    }
}
