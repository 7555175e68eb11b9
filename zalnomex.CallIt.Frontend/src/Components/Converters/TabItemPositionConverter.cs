/*
 * Maps a TabItem to its place among its TabControl's items, so templates can style first, middle
 * and last tabs differently.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Converters;

public class TabItemPositionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        TabItem? tabItem = value as TabItem;
        if (tabItem == null)
        {
            // Anything that is not a TabItem, or a tab whose parent is not a TabControl, counts as
            // the only item.
            return TabItemPosition.OnlyItem;
        }

        TabControl? tabControl = tabItem.Parent as TabControl;
        if (tabControl == null)
        {
            return TabItemPosition.OnlyItem;
        }

        int index = tabControl.Items.IndexOf(tabItem);

        // This check comes before the last-index check, so a single tab reports First. With three
        // tabs, indices 0, 1 and 2 give First, Middle and Last.
        if (index == 0)
        {
            return TabItemPosition.First;
        }

        if (index == tabControl.Items.Count - 1)
        {
            return TabItemPosition.Last;
        }

        return TabItemPosition.Middle;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
