/*
 * Event arguments carrying the View an event refers to, fixed at construction.
 */
using System;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(View view)
        {
            View = view;
        }

        public View View { get; private set; }
    }
}
