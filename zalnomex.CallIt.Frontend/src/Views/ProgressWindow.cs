using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views
{
    /// <summary>
    /// Small window with a running progress bar and the text of what is being waited for.
    /// </summary>
    public class ProgressWindow : Window
    {
        private readonly TextBlock activityTextBlock = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };

        public ProgressWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(activityTextBlock);
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 280, Height = 16 });
            Content = panel;
        }

        public string Activity
        {
            get { return activityTextBlock.Text; }
            set { activityTextBlock.Text = value; }
        }
    }
}
