/*
 * Debug panel that refreshes a memory readout once a second and has a button that forces garbage
 * collection. The DispatcherTimer starts on Loaded and stops on Unloaded, so it ticks only while
 * the view is shown. It runs on the UI thread, so memoryText can be set directly.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaktionslogik für DebugView.xaml
    /// </summary>
    public partial class DebugView
    {
        #region Fields (1) 

        private readonly DispatcherTimer timer;

        #endregion Fields 

        #region Constructors (1) 

     
        public DebugView()
        {
            this.InitializeComponent();

            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += this.TimerOnTick;
            this.Unloaded += (s, a) => this.timer.Stop();
        }

        #endregion Constructors 

        #region EventHandlers (3) 

        private void TimerOnTick(object sender, EventArgs args)
        {
            // GetTotalMemory(false) reads the value without forcing a collection first, so the
            // figure can include garbage until the button is pressed.
            this.memoryText.Text = "Used memory: " + (GC.GetTotalMemory(false) / 1024.0) + " MB";
        }

        private void GcButton_OnClick(object sender, RoutedEventArgs e)
        {
            GC.Collect();
            // Waiting for finalizers lets memory freed by finalizers show up in the next tick.
            GC.WaitForPendingFinalizers();
        }

        private void DebugView_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.timer.Start();
        }

        #endregion EventHandlers 
    }
}
