using System;
using System.Windows;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	/// <summary>
	/// Interaction logic for DebugView.xaml
	/// </summary>
	public partial class DebugView : Window
	{
		private readonly DispatcherTimer _timer;

		public DebugView()
		{
			InitializeComponent();

			_timer = new DispatcherTimer();
            // The timer is started in the Loaded handler, not here. Since the first tick comes one
            // interval after start, the text stays empty until then.
            _timer.Interval = TimeSpan.FromMilliseconds(1000.00);
			_timer.Tick += TimerOnTick;
			Unloaded += (s, a) => _timer.Stop();
		}

		/// <summary>
		/// DispatcherTimer raises Tick on the UI thread, so the text block can be set directly.
		/// </summary>
		void TimerOnTick(object sender, EventArgs args)
		{
			timeTextBlock.Text = "Memory: " + (GC.GetTotalMemory(false) / 1048576.00) + " MB";
		}

		private void GcButton_OnClick(object sender, RoutedEventArgs e)
		{
			GC.Collect();
            GC.WaitForPendingFinalizers();
		}

		private void DebugView_OnLoaded(object sender, RoutedEventArgs e)
		{
			_timer.Start();
		}
	}
}
