using System;
using System.Reflection;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Runs actions on the application's UI thread; directly when there is none or when already on it.
    /// </summary>
    public static class UiDispatcher
    {
        // Found by name so that a host without WPF (the tests under Mono) runs actions directly.
        private static readonly PropertyInfo ApplicationCurrent = Type.GetType("System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35")?.GetProperty("Current");

        private static Dispatcher ApplicationDispatcher()
        {
            var application = ApplicationCurrent == null ? null : ApplicationCurrent.GetValue(null) as DispatcherObject;
            return application != null ? application.Dispatcher : null;
        }

        public static void Invoke(Action action)
        {
            var dispatcher = ApplicationDispatcher();
            if (dispatcher == null || dispatcher.CheckAccess()) action();
            else Send(dispatcher, action);
        }

        public static void BeginInvoke(Action action)
        {
            var dispatcher = ApplicationDispatcher();
            if (dispatcher == null) action();
            else Post(dispatcher, action);
        }

        // Kept apart so that a runtime whose Dispatcher lacks these overloads never compiles them.
        private static void Send(Dispatcher dispatcher, Action action)
        {
            dispatcher.Invoke(action);
        }

        private static void Post(Dispatcher dispatcher, Action action)
        {
            dispatcher.BeginInvoke(action);
        }
    }
}
