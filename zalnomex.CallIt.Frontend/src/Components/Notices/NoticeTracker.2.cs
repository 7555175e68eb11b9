using System;
using System.Threading;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticeTracker
    {
        private static volatile NoticeTracker _Current;
        private static readonly object _CurrentLock = new object();

        private EventHandler<NoticeEventArgs> _NoticeAdded;

        public static NoticeTracker Current
        {
            get
            {
                if (_Current == null)
                {
                    lock (_CurrentLock)
                    {
                        if (_Current == null)
                        {
                            _Current = new NoticeTracker();
                        }
                    }
                }

                return _Current;
            }
        }

        public event EventHandler<NoticeEventArgs> NoticeAdded
        {
            add
            {
                EventHandler<NoticeEventArgs> comparand;
                EventHandler<NoticeEventArgs> noticeAdded = _NoticeAdded;
                do
                {
                    comparand = noticeAdded;
                    EventHandler<NoticeEventArgs> value2 = (EventHandler<NoticeEventArgs>)Delegate.Combine(comparand, value);
                    noticeAdded = Interlocked.CompareExchange(ref _NoticeAdded, value2, comparand);
                }
                while (noticeAdded != comparand);
            }
            remove
            {
                EventHandler<NoticeEventArgs> comparand;
                EventHandler<NoticeEventArgs> noticeAdded = _NoticeAdded;
                do
                {
                    comparand = noticeAdded;
                    EventHandler<NoticeEventArgs> value2 = (EventHandler<NoticeEventArgs>)Delegate.Remove(comparand, value);
                    noticeAdded = Interlocked.CompareExchange(ref _NoticeAdded, value2, comparand);
                }
                while (noticeAdded != comparand);
            }
        }

        public void AddNotice(Notice notice)
        {
            EventHandler<NoticeEventArgs> noticeAdded = _NoticeAdded;
            if (noticeAdded != null)
            {
                Dispatcher dispatcher = System.Windows.Application.Current != null ? System.Windows.Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
                dispatcher.Invoke(new Action(() => noticeAdded(this, new NoticeEventArgs(notice))), DispatcherPriority.Send);
            }
        }
    }

    public class NoticeEventArgs : System.EventArgs
    {
        private Notice _Notice;

        public NoticeEventArgs(Notice notice)
        {
            Notice = notice;
        }

        public Notice Notice
        {
            get { return _Notice; }
            private set { _Notice = value; }
        }
    }
}
