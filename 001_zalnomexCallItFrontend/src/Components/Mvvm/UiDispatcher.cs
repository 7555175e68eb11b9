using System;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Runs actions on the application's UI thread; directly when there is none or when already on it.
    /// </summary>
    public static class UiDispatcher
    {
        public static void Invoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess()) action();
            else dispatcher.Invoke(action);
        }

        public static void BeginInvoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null) action();
            else dispatcher.BeginInvoke(action);
        }
    }
}
