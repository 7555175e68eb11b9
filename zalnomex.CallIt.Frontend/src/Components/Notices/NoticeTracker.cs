using System;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticeTracker
    {
        #region Singleton Pattern

        private static volatile NoticeTracker current;
        private static object syncRoot = new Object();

        /// <summary>
        /// Gets the current <see cref="NoticeTracker"/>.
        /// </summary>
        /// <value>The current.</value>
        public static NoticeTracker Current
        {
            get
            {
                if (current == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so racing callers create only one instance.
                        if (current == null)
                        {
                            current = new NoticeTracker();
                        }
                    }
                }

                return current;
            }
        }

        #endregion Singleton Pattern

        #region Events and delegates

        /// <summary>
        /// Occurs when a new notice is posted.
        /// </summary>
        public event EventHandler<NoticeEventArgs> NoticeAdded;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="NoticeTracker"/> class.
        /// </summary>
        public NoticeTracker()
        {
        }

        /// <summary>
        /// Posts a new notice to the subscribers.
        /// </summary>
        /// <param name="notice">The notification.</param>
        public void AddNotice(Notice notice)
        {
            // Snapshot the handlers so a handler removed after the null check cannot break the
            // call, and only subscribers present at posting time receive this notice.
            EventHandler<NoticeEventArgs> localNoticeAdded = this.NoticeAdded;
            if (localNoticeAdded != null)
            {
                // Returns at once; handlers run later on the UI thread at idle priority, after
                // pending input and rendering work.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        localNoticeAdded(this, new NoticeEventArgs(notice));
                    }), DispatcherPriority.ApplicationIdle);
            }
        }
    }
}
