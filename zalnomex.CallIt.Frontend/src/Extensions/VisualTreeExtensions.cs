using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class VisualTreeExtensions
    {
        public static ItemsControl FindParentItemsControl(this DependencyObject child)
        {
            var parent = VisualTreeHelper.GetParent(child) as ItemsControl;
            if (parent != null)
            {
                return parent;
            }
            parent = ItemsControl.ItemsControlFromItemContainer(child);
            if (parent != null)
            {
                return parent;
            }
            return child.FindParent<ItemsControl>();
        }

        public static T FindParent<T>(this DependencyObject source) where T : DependencyObject
        {
            if (source == null)
            {
                return null;
            }
            var parentObject = (VisualTreeHelper.GetParent(source));
            return parentObject is T ? (T) parentObject : parentObject.FindParent<T>();
        }

        public static T GetTemplateChild<T>(this Control source, string templateChildName) where T : DependencyObject
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            var childCount = VisualTreeHelper.GetChildrenCount(source);

            if (childCount == 0)
            {
                return null;
            }

            var rootElement = VisualTreeHelper.GetChild(source, 0) as FrameworkElement;
            if (rootElement == null)
            {
                return null;
            }

            return rootElement.FindName(templateChildName) as T;
        }

        /// <summary>
        /// https://groups.google.com/forum/#!topic/juce/bLeDb7vJ7nE
        /// </summary>
        public static UIElement GetElementAtMousePosition()
        {
            var topWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(d => d.IsActive)
                            ?? Application.Current.MainWindow;

            var pos = Mouse.GetPosition(topWindow);

            HitTestResult hit = null;

            VisualTreeHelper.HitTest(topWindow, d =>
            {
                var element = d as UIElement;
                return element != null && element.IsVisible && element.IsHitTestVisible ? HitTestFilterBehavior.Continue : HitTestFilterBehavior.ContinueSkipChildren;
            }, d => { hit = d; return HitTestResultBehavior.Stop; }, new PointHitTestParameters(pos));

            return hit != null ? hit.VisualHit as UIElement : null;
        }
    }
}
