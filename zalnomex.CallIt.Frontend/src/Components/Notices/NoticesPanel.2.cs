using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticesPanel : Control
    {
        public static DependencyProperty NoticesScopeProperty = DependencyProperty.Register("NoticesScope",
                                                                                             typeof(string),
                                                                                             typeof(NoticesPanel), new PropertyMetadata(null));

        private readonly ObservableCollection<Notice> _Notices;

        private Panel _PART_NoticePanel;

        public NoticesPanel()
        {
            DefaultStyleKey = typeof(NoticesPanel);
            _Notices = new ObservableCollection<Notice>();
            _Notices.CollectionChanged += NoticesOnCollectionChanged;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public ObservableCollection<Notice> Notices
        {
            get { return _Notices; }
        }

        public string NoticesScope
        {
            get { return (string)GetValue(NoticesScopeProperty); }
            set { SetValue(NoticesScopeProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _PART_NoticePanel = GetTemplateChild("_PART_NoticePanel") as Panel;
        }

        private void NoticeItemOnClosed(object sender, System.EventArgs eventArgs)
        {
            NoticePanelItem item = sender as NoticePanelItem;
            if (item != null)
            {
                _Notices.Remove(item.Notice);
                item.Notice.Remove();
            }
        }

        private void NoticeTrackerOnNoticeAdded(object sender, NoticeEventArgs noticeEventArgs)
        {
            _Notices.Add(noticeEventArgs.Notice);
        }

        private void NoticesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                Notice notice = e.NewItems.OfType<Notice>().FirstOrDefault();
                if (notice != null)
                {
                    var item = new NoticePanelItem { Notice = notice };
                    item.Closed += NoticeItemOnClosed;
                    _PART_NoticePanel.Children.Add(item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                Notice notice = e.OldItems.OfType<Notice>().FirstOrDefault();
                if (notice != null)
                {
                    NoticePanelItem item = _PART_NoticePanel.Children.OfType<NoticePanelItem>().FirstOrDefault(d => d.Notice == notice);
                    if (item != null)
                    {
                        item.Closed -= NoticeItemOnClosed;
                        _PART_NoticePanel.Children.Remove(item);
                    }
                }
            }
        }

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
