using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using zalnomex.CallIt.Shared.Activities;

namespace zalnomex.CallIt.Frontend.Components.Activities
{
    /// <summary>
    /// Shows its content and, after DisplayDelay, the descriptions of the running activities as a tool tip.
    /// </summary>
    public class ActivitiesPanel : ContentControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        public ActivitiesPanel()
        {
            _timer.Tick += (s, e) => { _timer.Stop(); ShowActivities(); };
            Activity.ActivitiesChanged += (s, e) => Dispatcher.BeginInvoke(new Action(OnActivitiesChanged));
        }

        public TimeSpan DisplayDelay { get; set; }

        private void OnActivitiesChanged()
        {
            _timer.Stop();
            _timer.Interval = DisplayDelay;
            if (Activity.Activities.Any()) _timer.Start();
            else ShowActivities();
        }

        private void ShowActivities()
        {
            var running = Activity.Activities.Select(a => a.Description).ToArray();
            ToolTip = running.Length == 0 ? null : string.Join(Environment.NewLine, running);
            Cursor = running.Length == 0 ? null : System.Windows.Input.Cursors.AppStarting;
        }
    }
}
