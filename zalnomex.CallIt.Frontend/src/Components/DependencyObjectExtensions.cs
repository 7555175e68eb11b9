/*
 * Registers a string attached property called "Name" and exposes the static Get/Set pair WPF
 * expects, so any DependencyObject, including one declared in XAML, can carry the value.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components
{
    public static class DependencyObjectExtensions
    {
        public static DependencyProperty NameProperty = DependencyProperty.RegisterAttached("Name", typeof(string), typeof(DependencyObjectExtensions));

        public static string GetName(DependencyObject element)
        {
            return (string)element.GetValue(NameProperty);
        }

        public static void SetName(DependencyObject element, string value)
        {
            element.SetValue(NameProperty, value);
        }
    }
}
