/*
 * Shows a splash window on its own STA thread with a separate dispatcher and closes it through
 * that dispatcher. ShowSplashScreen blocks until the window has been shown. CloseSplashScreen
 * hands the close to the splash thread and then shuts that dispatcher down. The static instance is
 * shared between both calls.
 */
using System.Threading;
using System.Windows;

namespace zalnomex.CallIt.Frontend.Views
{
    public partial class SplashScreenWindow : Window
    {
        private static SplashScreenWindow instance;
        public SplashScreenWindow()
        {
            InitializeComponent();
        }

        public static void ShowSplashScreen()
        {
            var waitForWindowLoaded = new ManualResetEvent(false);
            var thread1 = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext());
                SplashScreenWindow.instance = new SplashScreenWindow();
                instance.Show();
                // Signals only after Show, so ShowSplashScreen returns with the window already
                // visible.
                waitForWindowLoaded.Set();

                // Runs this thread's message loop until BeginInvokeShutdown stops it.
                System.Windows.Threading.Dispatcher.Run();
            });
            // WPF windows require an STA thread.
            thread1.SetApartmentState(ApartmentState.STA);
            // As a background thread, it does not keep the process alive.
            thread1.IsBackground = true;
            thread1.Name = "SplashScreenWindow";
            thread1.Start();
            waitForWindowLoaded.WaitOne();
        }

        public static void CloseSplashScreen()
        {
            if (instance == null)
                return;

            instance.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                // Checked again on the splash thread, because an earlier queued close may already
                // have cleared it.
                if (instance == null)
                    return;
                instance.Close();
                instance.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);
                instance = null;
            }));
        }
    }
}
