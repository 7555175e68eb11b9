/*
 * Shows a splash window on its own background STA thread with its own dispatcher loop, so it can
 * repaint while the caller's thread is busy. ShowSplashScreen blocks until the window exists and
 * is shown; CloseSplashScreen later marshals the close onto that thread, stops its dispatcher and
 * clears the shared static instance.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Views
{
	/// <summary>
	/// Interaction logic for SplashScreenWindow.xaml
	/// </summary>
	public partial class SplashScreenWindow : Window
	{
		#region Fields..

		private static SplashScreenWindow instance;		

		#endregion


		#region Construcotr

		public SplashScreenWindow ()
		{
			InitializeComponent();
		} 

		#endregion

		public static void CloseSplashScreen ()
		{
			if (instance == null)
			{
				return;
			}

			instance.Dispatcher.BeginInvoke(
				new System.Action(
				delegate
				{
					// Rechecked on the splash thread, as another queued close may already have
					// cleared the instance.
					if (instance == null)
					{
						return;
					}

					instance.Close();
					instance.Dispatcher.InvokeShutdown();

					instance = null;
				}));
		}

		public static void ShowSplashScreen ()
		{
			ManualResetEvent createdArgs = new ManualResetEvent(false);

			var newWindowThread = new Thread(
			new ThreadStart(
				delegate
				{
					SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());

					instance = new SplashScreenWindow();

					instance.Show();

					createdArgs.Set();

					System.Windows.Threading.Dispatcher.Run();
				}));

			newWindowThread.SetApartmentState(ApartmentState.STA);
			newWindowThread.IsBackground = true;
			newWindowThread.Name = "SplashScreen thread";
			newWindowThread.Start();

			var result = createdArgs.WaitOne();
		}
	}
}
