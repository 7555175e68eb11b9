/*
 * Carries one Notice to NoticeAdded handlers; NoticeTracker builds one per dispatched raise.
 */
using System;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class NoticeEventArgs : EventArgs
    {
        private Notice notice;

        public NoticeEventArgs(Notice notice)
        {
            this.Notice = notice;
        }

        /// <summary>
        /// The private setter means handlers can read the notice but cannot replace it.
        /// </summary>
        public Notice Notice { get { return notice; } private set { this.notice = value; } }

    }
}
