/*
 * Maps a TabItem to FirstItem, LastItem or Middle by its index in the parent TabControl's Items,
 * so styles can treat edge tabs differently; converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace zalnomex.CallIt.Frontend.Components.Converters
{
    public class TabItemPositionConverter : IValueConverter
    {
        public TabItemPositionConverter()
        {

        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Anything that is not a TabItem, or a tab whose parent is not a TabControl, falls
            // back to Middle.
            TabItem item = value as TabItem;
            if (item == null)
            {
                return TabItemPosition.Middle;
            }
            TabControl control = item.Parent as TabControl;
            if (control == null)
            {
                return TabItemPosition.Middle;
            }

            int index = control.Items.IndexOf(item);

            // Index 0 is tested first, so a control with a single tab reports FirstItem rather
            // than LastItem; with four tabs, index 3 gives LastItem and 1 or 2 give Middle.
            if (index == 0)
            {
                return TabItemPosition.FirstItem;
            }
            else if (index == control.Items.Count - 1)
            {
                return TabItemPosition.LastItem;
            }
            else
            {
                return TabItemPosition.Middle;
            }
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
