/*
 * Posts or sends actions through a dispatcher synchronization context, so code on other threads
 * can run work on one dispatcher thread.
 */
namespace zalnomex.CallIt.Outlook
{
	using System;
	using System.Threading;
	using System.Windows.Threading;

	public static class ThreadDispatcher
	{
		private static SynchronizationContext synchronizationContext;

		/// <summary>
		/// Must run first, on the target thread, because the parameterless context binds to that
		/// thread's current dispatcher. Until it runs, the field is null and both invoke methods
		/// fail.
		/// </summary>
		public static void Initialize()
		{
			synchronizationContext = new DispatcherSynchronizationContext();
		}

		public static void BeginInvoke(Action action)
		{
			synchronizationContext.Post(
				state =>
				{
					action();
				}, 
				null);
		}

        public static void Invoke(Action action)
        {
            // Blocks the caller until the action finishes, while BeginInvoke returns at once.
            synchronizationContext.Send(
                state =>
                {
                    action();
                },
                null);
        }
    }
}
