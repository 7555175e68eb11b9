/*
 * Draws a horizontal bar for a 24-hour day, with one colored, captioned Border per TimeBarItem,
 * placed and sized in proportion to its start and end times. OnItemsChanged clears and rebuilds
 * all children whenever the control loads, resizes, gets a new Items collection, or that
 * collection raises CollectionChanged. The constructor hooks the Loaded and SizeChanged events
 * before assigning Items. OnItemsPropertyChanged moves the CollectionChanged handler from the old
 * collection to the new one.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Specialized;

using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Components
{
    public class TimeBar : Canvas
    {
        public TimeBar()
        {
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
            // Assigned per instance rather than as a metadata default, so each bar owns its own
            // collection; the assignment runs OnItemsPropertyChanged, which starts change
            // tracking.
            Items = new TimeBarItemCollection();
        }

        #region Items

        public static DependencyProperty ItemsProperty = 
            DependencyProperty.Register("Items", 
                                        typeof(TimeBarItemCollection), 
                                        typeof(TimeBar), 
                                        new PropertyMetadata(OnItemsPropertyChanged));

        public TimeBarItemCollection Items
        {
            get
            {
                return (TimeBarItemCollection)this.GetValue(ItemsProperty);
            }
            set
            {
                this.SetValue(ItemsProperty, value);
            }
        }

        private static void OnItemsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            TimeBar obj = o as TimeBar;
            if (obj == null)
            {
                return;
            }
            TimeBarItemCollection old = args.OldValue as TimeBarItemCollection;
            if (old != null)
            {
                // Detaching keeps a replaced collection from still triggering redraws of this bar.
                old.CollectionChanged -= obj.OnItemsOnCollectionChanged;
            }
            TimeBarItemCollection newColl = args.NewValue as TimeBarItemCollection;
            if (newColl != null)
            {
                newColl.CollectionChanged += obj.OnItemsOnCollectionChanged;
            }
            obj.OnItemsChanged();
        }
        private void OnItemsOnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs args)
        {
            OnItemsChanged();
        }
        #endregion

        #region Events

        private void OnSizeChanged(Object sender, SizeChangedEventArgs args)
        {
            OnItemsChanged();
        }
        /// <summary>
        /// Before loading, ActualWidth and ActualHeight are 0, so any borders drawn earlier have
        /// zero size; this pass redraws them at the real size.
        /// </summary>
        private void OnLoaded(Object sender, RoutedEventArgs args)
        {
            OnItemsChanged();
        }

        #endregion

        private void OnItemsChanged()
        {
            if (Items == null)
            {
                return;
            }

            // Children are rebuilt from scratch, so the bar holds only borders made from the
            // current Items.
            Children.Clear();

            foreach (TimeBarItem item in Items)
            {
                Double left = CalculateLeft(item.StartTime);
                Double right = CalculateLeft(item.EndTime);

                Border border = new Border();
                border.Padding = new Thickness(0);
                border.Background = new SolidColorBrush(item.Color);
                border.Height = ActualHeight;
                border.Width = right - left;

                TextBlock block = new TextBlock();
                // The caption's color is black or white, depending on how light the item color is,
                // so it stays readable on the fill.
                block.Foreground = new SolidColorBrush(item.Color.ToContrastTextColor());
                block.Text = item.Caption;
                block.TextTrimming = TextTrimming.CharacterEllipsis;
                block.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                border.Child = block;

                SetLeft(border, left);

                Int32 index = Children.Add(border);
            }
        }

        /// <summary>
        /// Converts a time of day to an x offset as width divided by ticks per day, times the
        /// time's ticks; on a 480-pixel bar, 6:00 gives 120 and 18:00 gives 360, so that item is
        /// 240 wide.
        /// </summary>
        private Double CalculateLeft(TimeSpan time)
        {
            return (ActualWidth / TimeSpan.FromDays(1).Ticks) * time.Ticks;
        }
    }
}
