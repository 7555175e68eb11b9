/*
 * Declares an empty WPF control with only a parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components {
    public class RunningIcon : Control
    {
        public RunningIcon()
        {
        }
    }
}
