/*
 * WPF user control whose constructor only builds the content declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Media
{
    /// <summary>
    /// Interaktionslogik für Icons.xaml
    /// </summary>
    public partial class Icons : UserControl
    {
        public Icons()
        {
            // Without this call, none of the markup's elements would exist on the control.
            InitializeComponent();
        }
    }
}
