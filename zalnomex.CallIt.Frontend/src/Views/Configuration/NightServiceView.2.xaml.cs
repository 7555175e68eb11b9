/*
 * Code-behind for the night-service configuration view, which shows the configured active time on
 * two interval bars. ResetIntervalUis reads the model's night-service configuration and rebuilds
 * startTimeBar from the daily start and end times, and endTimeBar from the weekend flag.
 * ModelOnPropertyChanged queues that rebuild on the dispatcher. The checkbox handler shows a
 * localized message box and switches IsEnabled back off when the configuration is already enabled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.ComponentControls;
using zalnomex.CallIt.Frontend.Messages;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Localization;
using Brush = System.Windows.Media.Brush;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace zalnomex.CallIt.Frontend.Views.Configuration {

    public partial class NightServiceView : UserControl {
        public NightServiceView() {
            InitializeComponent();
        }

        public NightServiceViewModel Model { get; set; }

        /// <summary>
        /// Runs on the checkbox's Checked event and does nothing when there is no configuration or
        /// it is not enabled. Otherwise the message box blocks until it is dismissed, and only then
        /// is IsEnabled set to false.
        /// </summary>
        private void IsEnabledCheckBox_OnChecked(object sender, RoutedEventArgs e) {
            if (Model.GetNightServiceConfiguration() != null && Model.GetNightServiceConfiguration().IsEnabled) {
                LocString title = new LocString();
                title.en = "Don't do that";
                title.de = "Mach das mal lieber nicht";
                title.nl = "Don't do that";
                string titleText = title.ToLocalized();

                LocString message = new LocString();
                message.en = "Hooray! One less hazzle for your users!.";
                message.de = "Hurra! Ein Problem weniger für die Benutzer!";
                message.nl = "Hooray! One less hazzle for your users!.";
                string messageText = message.ToLocalized();

                MessageBoxResult messageBoxResult = MessageBox.Show(messageText, titleText, MessageBoxButton.OK, MessageBoxImage.Hand);

                Model.GetNightServiceConfiguration().IsEnabled = false;
            }
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args) {
            // BeginInvoke queues the rebuild on the UI thread and returns without waiting, so a
            // change raised off that thread can still update the bars.
            Dispatcher.BeginInvoke(new Action(() => {
                ResetIntervalUis();
            }));
        }

        private void ResetIntervalUis() {
            // Both bars are cleared before the null check, so a missing configuration leaves them
            // empty instead of showing stale intervals.
            startTimeBar.IntervalDates.Clear();
            endTimeBar.IntervalDates.Clear();
            NightServiceConfiguration nightServiceConfiguration = Model.GetNightServiceConfiguration();
            if (nightServiceConfiguration == null) {
                return;
            }
            TimeSpan intervalDayStart = new TimeSpan(nightServiceConfiguration.ActiveTimeStartHour, nightServiceConfiguration.ActiveTimeStartMinute, 0);
            TimeSpan intervalDayEnd = new TimeSpan(nightServiceConfiguration.ActiveTimeEndHour, nightServiceConfiguration.ActiveTimeEndMinute, 0);
            // A start later than the end wraps past midnight and is split in two. For example,
            // 22:00 to 06:00 becomes 22:00–23:59:59 plus 00:00–06:00. Equal start and end times
            // give a single zero-length interval.
            if (intervalDayStart > intervalDayEnd) {
                startTimeBar.IntervalDates.Add(new IntervalDate(intervalDayStart, new TimeSpan(23, 59, 59), IntervalDayType.Normal, String.Empty));
                startTimeBar.IntervalDates.Add(new IntervalDate(new TimeSpan(0, 0, 0), intervalDayEnd, IntervalDayType.Normal, String.Empty));
            } else {
                startTimeBar.IntervalDates.Add(new IntervalDate(intervalDayStart, intervalDayEnd, IntervalDayType.Normal, String.Empty));
            }

            if (nightServiceConfiguration.IsActiveOnWeekends) {
                // When the weekend flag is set, the bar covers the whole day from 00:00 to
                // 23:59:59.
                endTimeBar.IntervalDates.Add(new IntervalDate(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), IntervalDayType.Normal, String.Empty));
            } else {
                // Assigns a new collection holding a copy of the start bar's intervals instead of
                // adding to the cleared one, so later changes to startTimeBar do not show here.
                endTimeBar.IntervalDates = new ObservableCollection<IntervalDate>(startTimeBar.IntervalDates);
            }
        }
    }

}
