using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Converters;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// Some VisualTree helpers that are very useful.
    /// </summary>
    public static class VisualTreeExtensions
    {

        /// <summary>
        /// For a given source, this method searches the logical and visual tree for the
        /// Parent ItemsControl.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public static System.Windows.Controls.ItemsControl FindParentItemsControl(this DependencyObject child)
        {
            var itemsControl = VisualTreeHelper.GetParent(child) as System.Windows.Controls.ItemsControl;
            if (itemsControl != null)
                return itemsControl;

            itemsControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(child);
            if (itemsControl != null)
                return itemsControl;

            return child.FindParent<ItemsControl>();
        }


        /// <summary>
        /// For a given source, this method searches the visual and logical tree for the Parent
        /// of the given generic type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T FindParent<T>(this DependencyObject source) where T : DependencyObject
        {
            if (source == null)
                return null;

            var parent = VisualTreeHelper.GetParent(source);
            if (parent is T)
                return (T)parent;

            return FindParent<T>(parent);
        }


        /// <summary>
        /// Helper for GetTemplateChild.  Requires a non-null string (method only does something
        /// when there is a name), and won't attempt to get the template child if the control is null.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="templateChildName"></param>
        /// <returns></returns>
        public static T GetTemplateChild<T>(this Control source, string templateChildName) where T : DependencyObject
        {
            if (source == null)
                throw new System.ArgumentNullException("source", "Cannot pass in a null value as the source.");

            var childCount = VisualTreeHelper.GetChildrenCount(source);
            if (childCount == 0)
                return null;

            var templatedParent = VisualTreeHelper.GetChild(source, 0) as FrameworkElement;
            if (templatedParent == null)
                return null;

            return templatedParent.FindName(templateChildName) as T;
        }


        /// <summary>
        /// Returns the deepest UIElement at the mouse's position, bypassing any elements which are disabled or hidden.
        /// </summary>
        /// <returns></returns>
        public static System.Windows.UIElement GetElementAtMousePosition()
        {
            var firstWindow = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(d => d.IsActive) ?? System.Windows.Application.Current.MainWindow;

            Window window = firstWindow;
            var point = Mouse.GetPosition(window);
            System.Windows.Media.HitTestResult result = null;
            
            VisualTreeHelper.HitTest(window, 
                                    d =>
                                        {
                                            var element = d as System.Windows.UIElement;

                                            return element != null && (!element.IsVisible || !element.IsEnabled) ? System.Windows.Media.HitTestFilterBehavior.ContinueSkipSelfAndChildren : System.Windows.Media.HitTestFilterBehavior.Continue;
                                        },
                                    hitResult =>
                                        {
                                            result = hitResult;
                                            return System.Windows.Media.HitTestResultBehavior.Stop;
                                        },
                                    new System.Windows.Media.PointHitTestParameters(point));

            return result != null ? result.VisualHit as UIElement : null;
        }
    }
}
