using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticesPanel : Control
    {
        public static DependencyProperty NoticesScopeProperty = DependencyProperty.Register("NoticesScope", typeof(string), typeof(NoticesPanel), new PropertyMetadata(null));

        /// <summary>
        /// The visual children follow this collection: items are created and removed only in its
        /// change handler.
        /// </summary>
        private readonly ObservableCollection<Notice> _notices;
        private Panel _panel;

        public NoticesPanel()
        {
            DefaultStyleKey = typeof(NoticesPanel);

            _notices = new ObservableCollection<Notice>();
            _notices.CollectionChanged += NoticesOnCollectionChanged;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public ObservableCollection<Notice> Notices
        {
            get
            {
                return _notices;
            }
        }

        public string NoticesScope
        {
            get
            {
                return (string)GetValue(NoticesScopeProperty);
            }
            set
            {
                SetValue(NoticesScopeProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _panel = GetTemplateChild("panel") as Panel;
        }

        /// <summary>
        /// Removing the notice first takes the item out of the panel and detaches this handler.
        /// Only then is the notice told it closed.
        /// </summary>
        private void NoticeItemOnClosed(object sender, EventArgs eventArgs)
        {
            var noticePanelItem = sender as NoticePanelItem;
            if (noticePanelItem != null)
            {
                _notices.Remove(noticePanelItem.Notice);
                noticePanelItem.Notice.OnClosed();
            }
        }

        private void NoticeTrackerOnNoticeAdded(object sender, NoticeEventArgs noticeEventArgs)
        {
            _notices.Add(noticeEventArgs.Notice);
        }

        private void NoticesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first new item is used, which matches the single item that Add raises.
                // Reset, Replace and Move are ignored.
                var notice = e.NewItems.OfType<Notice>().FirstOrDefault();
                if (notice != null)
                {
                    var item = new NoticePanelItem {Notice = notice};
                    item.Closed += NoticeItemOnClosed;
                    _panel.Children.Add(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var notice = e.OldItems.OfType<Notice>().FirstOrDefault();
                if (notice != null)
                {
                    // Items are matched to the removed notice by reference.
                    var panelItem = _panel.Children.OfType<NoticePanelItem>().FirstOrDefault(d => d.Notice == notice);
                    if (panelItem != null)
                    {
                        panelItem.Closed -= NoticeItemOnClosed;
                        _panel.Children.Remove(panelItem);
                    }
                }
            }
        }

        /// <summary>
        /// The tracker subscription lasts only while the panel is loaded, so notices added while it
        /// is unloaded are never received.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            NoticeTracker.Current.NoticeAdded += NoticeTrackerOnNoticeAdded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            NoticeTracker.Current.NoticeAdded -= NoticeTrackerOnNoticeAdded;
        }
    }
}
