/*
 * Forwards view model notifications whose key equals Key to Notified subscribers, raising them
 * through the dispatcher rather than inline.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Input; 

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
   public  class NotificationBinding
    {
        #region Public Events

        public event EventHandler<ViewNotificationEventArgs> Notified;

        #endregion

        #region Public Properties

        public string Key { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Every notification the view model sends then reaches OnViewNotified and is filtered by
        /// Key.
        /// </summary>
        internal void AttachViewNotified(ViewModelBase viewModel)
        {
            viewModel.ViewNotified += this.OnViewNotified;
        }

        internal void AttachPropertyChanged(ViewModelBase viewModel)
        {
            // Removes the handler that AttachViewNotified added, so the view model no longer
            // reaches this binding.
            viewModel.ViewNotified -= this.OnViewNotified;
        }

        #endregion

        #region Private Methods

        private void OnViewNotified(object sender, ViewNotificationEventArgs e)
        {
            // Ordinal, case-sensitive comparison; a null Key matches only a null notification key.
            if (e.Key == this.Key)
            {
                this.Process(e);
            }
        }

        private void Process(ViewNotificationEventArgs args)
        {
            // The copied delegate keeps the null check and the later call on the same handler
            // list.
            EventHandler<ViewNotificationEventArgs> notified = this.Notified;
            if (notified != null)
            {
                // Queued asynchronously on the dispatcher of the thread raising the notification.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        notified(this, args);
                    }));
            }
        }

        #endregion
    }
}
