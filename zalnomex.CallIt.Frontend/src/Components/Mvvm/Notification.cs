/*
 * Lets a view element react to keyed notifications from its view model. Each element holds a
 * collection of NotificationBinding objects, set in markup as an attached property or added in
 * code through Bind. Setting the collection hooks the element's DataContextChanged. Whenever the
 * DataContext is a ViewModelBase, every binding subscribes to its ViewNotified event. On a
 * DataContext change, the old view model's subscriptions are dropped before the new one's are
 * made.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class Notification : DependencyObject
    {
        public static readonly DependencyProperty BindingsProperty =
            DependencyProperty.RegisterAttached("Bindings", typeof (NotificationBindings), typeof (Notification),
                new PropertyMetadata(OnNotificationBindingsPropertyChanged));

        private static void OnNotificationBindingsPropertyChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs args)
        {
            var element = o as FrameworkElement;

            if (element == null) return;

            // Removing before adding keeps one handler per element, because the property can be
            // set more than once.
            element.DataContextChanged -= ElementOnDataContextChanged;
            element.DataContextChanged += ElementOnDataContextChanged;
            UpdateBindings(element);
        }

        private static void UpdateBindings(FrameworkElement d)
        {
            var viewModel = d.DataContext as ViewModelBase;

            if (viewModel == null) return;

            var bindings = GetBindings(d);

            if (bindings == null) return;

            foreach (var binding in bindings)
            {
                binding.Subscribe(viewModel);
            }
        }

        private static void ElementOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var element = sender as FrameworkElement;

            if (element == null) return;

            // The view model that was replaced stops notifying this element's bindings.
            var oldViewModel = args.OldValue as ViewModelBase;
            if (oldViewModel != null)
                foreach (var binding in GetBindings(element)) binding.Unsubscribe(oldViewModel);

            UpdateBindings(element);
        }

        public static NotificationBindings GetBindings(FrameworkElement element)
        {
            var bindings = element.GetValue(BindingsProperty) as NotificationBindings;

            // On first read a new empty collection is stored; that SetValue runs the change
            // callback, which hooks DataContextChanged for the element.
            if (bindings == null)
            {
                bindings = new NotificationBindings();
                SetBindings(element, bindings);
            }

            return bindings;
        }

        /// <summary>
        /// Code form of a binding: the handler gets the DataContext view model's NotifyView(key).
        /// </summary>
        public static void Bind(FrameworkElement element, string key, EventHandler<ViewNotificationEventArgs> handler)
        {
            var binding = new NotificationBinding { Key = key };
            binding.Notified += handler;
            GetBindings(element).Add(binding);

            // Subscribes at once when a view model is already present; later DataContext changes
            // are handled by the hook made when the collection was first stored.
            var viewModel = element.DataContext as ViewModelBase;
            if (viewModel != null) binding.Subscribe(viewModel);
        }

        public static void SetBindings(FrameworkElement element, NotificationBindings value)
        {
            element.SetValue(BindingsProperty, value);
        }
    }

    public class NotificationBindings : Collection<NotificationBinding>
    {
    }
}
