/*
 * Filters a view model's ViewNotified events by Key and re-raises the matching ones as Notified,
 * passing the call through UiDispatcher.Invoke.
 */
using System;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class NotificationBinding
    {
        public string Key { get; set; }
        public event EventHandler<ViewNotificationEventArgs> Notified;

        internal void Subscribe(ViewModelBase viewModel)
        {
            viewModel.ViewNotified += ViewModelOnViewNotified;
        }

        internal void Unsubscribe(ViewModelBase viewModel)
        {
            viewModel.ViewNotified -= ViewModelOnViewNotified;
        }

        private void ViewModelOnViewNotified(object sender, ViewNotificationEventArgs eventArgs)
        {
            // Exact, case-sensitive string comparison; a binding with a null Key fires only for
            // notifications whose key is also null.
            if (eventArgs.Key == Key)
            {
                OnNotified(eventArgs);
            }
        }


        private void OnNotified(ViewNotificationEventArgs eventArgs)
        {
            // The local copy avoids a null call if the last handler is removed after the check.
            var handler = Notified;
            if (handler != null)
            {
                UiDispatcher.Invoke(() => handler(this, eventArgs));
            }
        }
    }
}
