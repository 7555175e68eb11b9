using System;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Provides data for the view notification event.
    /// </summary>
    public class ViewNotificationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes the view notification event argument.
        /// </summary>
        /// <param name="key">The notification key.</param>
        /// <param name="parameter">The notification parameter.</param>
        public ViewNotificationEventArgs(string key, object parameter)
        {
            // Key decides which NotificationBinding receives the event. Parameter may be null, as
            // NotifyView(string) sends it.
            this.Key = key;
            this.Parameter = parameter;
        }

        #endregion

        #region Public Properties

        #region Key

        /// <summary>
        /// Gets the notification key.
        /// </summary>
        public string Key
        {
            // Private setters keep the arguments read-only once raised, so every handler sees the
            // same values.
            get;
            private set;
        }

        #endregion

        #region Parameter

        /// <summary>
        /// Gets the notification parameter.
        /// </summary>
        public object Parameter
        {
            get;
            private set;
        }

        #endregion

        #endregion
    }
}
