using System;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class Notice
    {
        public Notice()
        {
            // AllowUserClose starts from the app setting; a caller can still change it after
            // construction.
            AllowUserClose = Properties.Settings.Default.UI_AllowNoticeUserClose;
        }

        public object Content { get; set; }

        public string Scope { get; set; }

        public string Title { get; set; }

        public bool AllowUserClose { get; set; }

        public event EventHandler Closed;
        public void OnClosed()
        {
            var handler = Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler CloseRequested;
        /// <summary>
        /// Close only raises CloseRequested; nothing closes unless a listener, such as a panel
        /// item, handles it.
        /// </summary>
        public void Close()
        {
            var handler = CloseRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
