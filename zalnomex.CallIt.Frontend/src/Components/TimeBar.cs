/*
 * Draws one day as a horizontal timeline on a Canvas, turning each TimeBarItem into a coloured
 * Border with its caption, placed and sized in proportion to its start and end times. The Items
 * property's change callback moves the CollectionChanged subscription from the old collection to
 * the new one. Every collection change, resize and Loaded event then triggers a full redraw that
 * clears and rebuilds all children.
 */
using zalnomex.CallIt.Frontend.Extensions;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components;

public class TimeBar : Canvas
{
    public static DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(TimeBarItemCollection), typeof(TimeBar), new PropertyMetadata(OnItemsPropertyChanged));

    public TimeBar()
    {
        Loaded += OnLoaded;
        SizeChanged += OnSizeChanged;

        // This assignment runs OnItemsPropertyChanged, so the default collection is subscribed
        // before any item is added to it.
        Items = new TimeBarItemCollection();
    }

    public TimeBarItemCollection? Items
    {
        get
        {
            return (TimeBarItemCollection?)GetValue(ItemsProperty);
        }

        set
        {
            SetValue(ItemsProperty, value);
        }
    }

    private static void OnItemsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
    {
        TimeBar? timeBar = o as TimeBar;

        if (timeBar == null)
        {
            return;
        }

        TimeBarItemCollection? oldValue = args.OldValue as TimeBarItemCollection;
        if (oldValue != null)
        {
            // Unhooking the replaced collection stops its later changes from redrawing this bar.
            oldValue.CollectionChanged -= timeBar.OnItemsOnCollectionChanged;
        }

        TimeBarItemCollection? newValue = args.NewValue as TimeBarItemCollection;
        if (newValue != null)
        {
            newValue.CollectionChanged += timeBar.OnItemsOnCollectionChanged;
        }

        timeBar.Render();
    }

    private void OnItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
    {
        Render();
    }

    private void OnSizeChanged(object? sender, SizeChangedEventArgs args)
    {
        Render();
    }

    private void OnLoaded(object? sender, RoutedEventArgs args)
    {
        Render();
    }

    private void Render()
    {
        if (Items == null)
        {
            return;
        }

        // Each render rebuilds from scratch, and no Border is reused between renders.
        Children.Clear();
        foreach (TimeBarItem item in Items)
        {
            double start = GetXByTimeSpan(item.StartTime);
            double end = GetXByTimeSpan(item.EndTime);

            Border border = new Border();
            border.Padding = new Thickness(5.0);
            border.Background = new SolidColorBrush(item.Color);
            // Height and width come from the current actual size, which is why SizeChanged must
            // trigger a redraw.
            border.Height = ActualHeight;
            border.Width = end - start;

            TextBlock timeBarName = new TextBlock();
            timeBarName.Foreground = new SolidColorBrush(item.Color
                                                              .ToContrastTextColor());
            timeBarName.Text = item.Caption;
            timeBarName.TextTrimming = TextTrimming.WordEllipsis;
            timeBarName.HorizontalAlignment = HorizontalAlignment.Stretch;
            border.Child = timeBarName;
            SetLeft(border, start);
            Children.Add(border);
        }
    }

    private double GetXByTimeSpan(TimeSpan time)
    {
        double pixel = ActualWidth;
        TimeSpan day = TimeSpan.FromDays(1d);

        // This is pixels per second over a 86,400-second day. For example, a width of 864 gives
        // 0.01, so 12:00 (43,200 s) maps to x = 432.
        double bla = pixel / day.TotalSeconds;

        return time.TotalSeconds * bla;
    }
}
