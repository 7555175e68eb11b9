/*
 * Carries a notification's key, which NotificationBinding matches, and an optional parameter that
 * is null when NotifyView is called with the key alone.
 */
using System;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class ViewNotificationEventArgs : EventArgs
    {
        public ViewNotificationEventArgs(string key, object parameter)
        {
            Key = key;
            Parameter = parameter;
        }

        public string Key { get; private set; }
        public object Parameter { get; private set; }
    }
}
