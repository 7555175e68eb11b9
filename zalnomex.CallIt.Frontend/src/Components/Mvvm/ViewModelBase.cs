/*
 * Base for view models. It raises PropertyChanged by name or by lambda, sends keyed messages to
 * the view through ViewNotified, and raises Initialized from Initialize. It also marshals work to
 * the creating thread's dispatcher and starts and finishes an Activity named after the concrete
 * class. Initialize and Dispose only update flags and raise events; derived classes override them
 * to add work.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using zalnomex.CallIt.Shared.Activities;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private bool _isEnabled;
        private Activity _activity;

        protected ViewModelBase()
        {
            // Captured from the constructing thread, so construct the view model on the UI thread
            // for ExecuteOnDispatcher to target it.
            Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>The dispatcher of the thread that created the view model.</summary>
        public System.Windows.Threading.Dispatcher Dispatcher { get; private set; }

        protected void ExecuteOnDispatcher(Action action)
        {
            // Runs inline on the dispatcher's own thread; from any other thread, Invoke blocks the
            // caller until the action has run.
            if (Dispatcher.CheckAccess()) action();
            else Dispatcher.Invoke(action);
        }

        public bool IsInitialized { get; private set; }

        public bool IsDisposed { get; private set; }

        public static bool IsInDesignModeStatic
        {
            // Queried on a new DependencyObject, so no element instance is needed.
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        public event EventHandler<ViewNotificationEventArgs> ViewNotified;
        public event EventHandler Initialized;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        public virtual void Initialize()
        {
            IsEnabled = true;
            OnInitialized();
        }

        protected void OnInitialized()
        {
            IsInitialized = true;

            var handler = Initialized;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void NotifyView(string key)
        {
            NotifyView(key, null);
        }

        /// <summary>
        /// Each subscribed NotificationBinding compares key with its own Key; parameter travels
        /// unchanged in the event args.
        /// </summary>
        protected void NotifyView(string key, object parameter)
        {
            var handler = ViewNotified;
            if (handler != null)
            {
                handler(this, new ViewNotificationEventArgs(key, parameter));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a member access such as () => Name; any other expression
            // makes the cast throw.
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected Activity StartActivity(string message)
        {
            // Only the last started activity is kept, so FinishActivity finishes that one.
            return _activity = ActivityManager.StartActivity(GetType().Name, message);
        }

        protected void FinishActivity()
        {
            ActivityManager.FinishActivity(_activity);
        }

        protected Activity CreateActivity(string message)
        {
            return new Activity(GetType().Name, message);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        #endregion
    }
}
