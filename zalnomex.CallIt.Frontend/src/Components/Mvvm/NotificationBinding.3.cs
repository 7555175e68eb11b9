/*
 * Attaches a collection of NotificationBinding objects to a FrameworkElement and connects each of
 * them to the element's DataContext when that DataContext is a ViewModelBase. Setting Bindings
 * hooks DataContextChanged and registers the bindings at once. On each DataContext change, the
 * bindings first get AttachPropertyChanged with the old view model and then AttachViewNotified
 * with the new one. Items added to the collection after it is stored are registered only on the
 * next DataContext or Bindings change.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    /// <summary>
    /// Gives the attached property a concrete, non-generic collection type.
    /// </summary>
    public class NotificationBindings : Collection<NotificationBinding>
    {
        public NotificationBindings()
        { }
    }

    public class Notification : DependencyObject
    {
        public static readonly DependencyProperty BindingsProperty =
            DependencyProperty.RegisterAttached("Bindings",
                                                typeof(NotificationBindings),
                                                typeof(Notification),
                                                new PropertyMetadata(OnNotificationBindingsPropertyChanged));

        /// <summary>
        /// This runs on every change of Bindings, and keeps a single DataContextChanged
        /// handler on the element.
        /// </summary>
        static void OnNotificationBindingsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var element = o as FrameworkElement;
            if (element == null)
                return;

            element.DataContextChanged -= new DependencyPropertyChangedEventHandler(ElementOnDataContextChanged);
            element.DataContextChanged += new DependencyPropertyChangedEventHandler(ElementOnDataContextChanged);
            RegisterBindings(element);
        }

        static void RegisterBindings(FrameworkElement element)
        {
            // A null DataContext, or one that is not a ViewModelBase, registers nothing.
            var viewModel = element.DataContext as ViewModelBase;
            if (viewModel == null)
                return;

            var bindings = GetBindings(element);
            if (bindings == null)
                return;

            foreach (var binding in bindings)
            {
                binding.AttachViewNotified(viewModel);
            }
        }

        static void ElementOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            // The view model that was replaced stops notifying the bindings (AttachPropertyChanged
            // removes the handler).
            var oldViewModel = args.OldValue as ViewModelBase;
            // GetBindings never returns null here, because it creates and stores an empty
            // collection when needed.
            if (oldViewModel != null)
                foreach (var binding in GetBindings(element))
                    binding.AttachPropertyChanged(oldViewModel);

            RegisterBindings(element);
        }

        public static NotificationBindings GetBindings(FrameworkElement element)
        {
            var bindings = element.GetValue(BindingsProperty) as NotificationBindings;
            if (bindings == null)
            {
                bindings = new NotificationBindings();
                // Storing the new collection raises OnNotificationBindingsPropertyChanged, which
                // hooks DataContextChanged and runs RegisterBindings over the still-empty
                // collection.
                element.SetValue(BindingsProperty, bindings);
            }
            return bindings;
        }

        public static void SetBindings(FrameworkElement element, NotificationBindings value)
        {
            // After null is stored, the next GetBindings call creates a new empty collection.
            element.SetValue(BindingsProperty, value);
        }

}
}
