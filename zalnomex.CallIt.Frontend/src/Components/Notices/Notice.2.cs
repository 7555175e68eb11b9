/*
 * Holds a notice's content, scope and title, and raises two events: Close raises CloseRequested so
 * listeners can dismiss the notice, and OnClosed raises Closed to report that it has gone.
 */
using System;

namespace zalnomex.CallIt.Frontend.Components.Notices
{
    public class Notice
    {
        public Notice()
        {
            // Users may close a notice unless a caller turns this off after construction.
            AllowUserClose = true;
        }

        public object Content { get; set; }

        public string Scope { get; set; }

        public string Title { get; set; }

        public bool AllowUserClose { get; set; }

        public event EventHandler Closed;

        public void OnClosed()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            EventHandler handler = Closed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public event EventHandler CloseRequested;

        public void Close()
        {
            EventHandler handler = CloseRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
