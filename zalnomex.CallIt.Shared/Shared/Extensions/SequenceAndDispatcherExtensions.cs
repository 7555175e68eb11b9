// Small helpers of the shared library: list from a sequence, run on a dispatcher's thread.
namespace zalnomex.CallIt.Shared.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Threading;

    public static class SequenceExtensions
    {
        public static List<T> CreateList<T>(this IEnumerable<T> items)
        {
            return new List<T>(items);
        }
    }

    public static class DispatcherExtensions
    {
        /// <summary>Runs the action on the dispatcher's thread, at once when already there.</summary>
        public static void Do(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
