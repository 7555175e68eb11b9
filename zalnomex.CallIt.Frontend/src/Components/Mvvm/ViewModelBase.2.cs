using System;
using System.ComponentModel;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// A base view model that provides notification, disposal and execution state reporting.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region Public Events

        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        protected ViewModelBase()
        {
        }

        #region Public Events

        /// <summary>
        /// Occurs when the view is notified.
        /// </summary>
        public event EventHandler<ViewNotificationEventArgs> ViewNotified;

        /// <summary>
        /// Occurs when the view model has been initialized.
        /// </summary>
        public event EventHandler Initialized;

        #endregion

        #region Public Properties

        #region IsInitialized

        /// <summary>
        /// Gets a value indicating whether the view model has been initialized.
        /// </summary>
        public bool IsInitialized { get; private set; }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the view model is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the initialazation process of the view model.
        /// </summary>
        public virtual void Initialize()
        {
            // Overrides should call this base so that IsInitialized is set and Initialized is
            // raised. Nothing stops a second call from raising the event again.
            this.IsInitialized = true;
            this.OnInitialized();
        }

        #region OnInitialized

        /// <summary>
        /// Is called when the view model is initialized.
        /// </summary>
        protected void OnInitialized()
        {
            // Set here as well so subclasses that call OnInitialized directly, without Initialize,
            // still report as initialized.
            this.IsInitialized = true;

            // Copying the delegate first means a handler removed on another thread cannot leave a
            // null between the check and the call.
            EventHandler initialized = this.Initialized;
            if (initialized != null)
            {
                initialized(this, EventArgs.Empty);
            }
        }

        #endregion

        #region NotifyView

        /// <summary>
        /// Notifies the view.
        /// </summary>
        /// <param name="key">The key.</param>
        protected void NotifyView(string key)
        {
            // A notification sent without a parameter carries a null Parameter.
            this.NotifyView(key, null);
        }
        #endregion

        #region NotifyView

        /// <summary>
        /// Notifies the view.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="parameter">The parameter.</param>
        protected void NotifyView(string key, object parameter)
        {
            EventHandler<ViewNotificationEventArgs> viewNotified = this.ViewNotified;
            if (viewNotified != null)
            {
                // Subscribers run synchronously on the calling thread. A NotificationBinding then
                // filters them by key.
                viewNotified(this, new ViewNotificationEventArgs(key, parameter));
            }
        }

        #endregion

        #region OnPropertyChanged

        /// <summary>
        /// Invokes property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                // ValidationViewModelBase overrides this to revalidate after every change.
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates new activity
        /// </summary>
        /// <param name="message">Message to show for activity</param>
        protected Activity CreateActivity(string message)
        {
            // Uses the runtime type name, so a derived view model's activity carries the derived
            // class name.
            return Activity.Create(this.GetType().Name)
                           .WithMessage(message);
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Holds no resources here, so overrides need not call base.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion
    }
}
