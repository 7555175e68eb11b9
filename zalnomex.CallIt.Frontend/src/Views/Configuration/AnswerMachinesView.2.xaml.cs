/*
 * Code-behind for a WPF view that draws an answering machine's announcement schedule on three time
 * bars and shows a button to enable or disable the selected machine. When the view model reports a
 * property change, the handler switches to the UI thread and rebuilds both the time bars and the
 * toggle button from the model's SelectedAnsweringMachine. How the time bars are filled depends on
 * the machine's mode. Helper methods turn each Announcement into a color and a label. Clicking the
 * toggle button passes the selected machine back to the model so the model can flip its disabled
 * state.
 */
namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Telerik.Windows.Controls;

    using zalnomex.CallIt.Device.Configuration.AnswerMachine;
    using zalnomex.CallIt.Frontend.Components;
    using zalnomex.CallIt.Frontend.ViewModels.Configuration;
    using zalnomex.CallIt.Shared.Extensions;
    using zalnomex.CallIt.Shared.Localization;

    /// <summary>
    /// Interaktionslogik für AnswerMachinesView.xaml
    /// </summary>
    public partial class AnswerMachinesView
    {

        /// <summary>
        /// Backing store for Model. Every handler reads SelectedAnsweringMachine from it, so it
        /// must be assigned before any of them run.
        /// </summary>
        private AnswerMachinesViewModel _model;

        public AnswerMachinesView()
        {
            this.InitializeComponent();
        }


        public AnswerMachinesViewModel Model
        {
            get { return this._model; }
            // Only stores the reference; nothing here attaches ModelOnPropertyChanged to the
            // model.
            set { this._model = value; }
        }


        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Invoke runs the delegate synchronously on the thread that owns the view, because WPF
            // controls may only be changed there and the event can be raised on another thread.
            // Any property name triggers a full rebuild of the bars and the button.
            this.Dispatcher.Invoke(() =>
            {
                this.SetAnsweringMachineTimePeriods();
                this.SetAnsermachineIsDisabledButtonVisibility();
            });
        }


        #region Helper Methods

        /// <summary>
        /// Hides the toggle button when no machine is selected. Otherwise it shows the button with
        /// a caption naming the action a click would perform, which is the opposite of the current
        /// state.
        /// </summary>
        private void SetAnsermachineIsDisabledButtonVisibility()
        {
            var configuration = this._model.SelectedAnsweringMachine;

            if (configuration == null)
            {
                this.toggleButton.Visibility = Visibility.Collapsed;

                return;
            }

            this.toggleButton.Visibility = Visibility.Visible;
            
            if (configuration.IsDisabled)
            {
                // The machine is disabled, so the button offers enabling. LocString.Create
                // receives getter and setter pairs for two label entries.
                this.toggleButton.Content = LocString.Create(
                    () => Localization.Labels.Enable_Input_Device,
                    (o, v) => o.Enable_Input_Device = v,
                    () => Localization.Labels.Enabled,
                    v => Localization.Labels.Enabled = v);
            }
            else
            {
                this.toggleButton.Content = LocString.Create(
                    () => Localization.Labels.Disable_Input_Device,
                    (o, v) => o.Disable_Input_Device = v,
                    () => Localization.Labels.Disabled,
                    v => Localization.Labels.Disabled = v);
            }
        }


        /// <summary>
        /// Rebuilds the three time bars from scratch for the selected machine.
        /// </summary>
        private void SetAnsweringMachineTimePeriods()
        {
            // Clearing happens before the null check, so a missing selection leaves all three bars
            // empty instead of still showing the previous machine's ranges.
            this.timeBarOne.Ranges.Clear();
            this.timeBarTwo.Ranges.Clear();
            this.timeBarThree.Ranges.Clear();

            var configuration = this._model.SelectedAnsweringMachine;
            if (configuration == null)
            {
                return;
            }

            switch (configuration.Mode)
            {
                // Plain answering machine: each bar gets one full-day range with the not-assigned
                // color and label.
                case AnswerMachineMode.AsAnswerMachine:
                    {
                        var label = this.GetAnnouncementLable(Announcement.NonAssignedToTimeControlSetting);

                        this.timeBarOne.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                 new TimeSpan(23, 59, 59),
                                                                 AnnouncementColorCodes.C254,
                                                                 label));

                        this.timeBarTwo.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                 new TimeSpan(23, 59, 59),
                                                                 AnnouncementColorCodes.C254,
                                                                 label));

                        this.timeBarThree.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                   new TimeSpan(23, 59, 59),
                                                                   AnnouncementColorCodes.C254,
                                                                   label));
                    }
                    break;

                // Door keeper mode: all three bars show the single door-keeper announcement across
                // the whole day.
                case AnswerMachineMode.AsDoorKeeper:
                    {
                        var color = this.GetAnnouncementColor(configuration.DoorKeeperAnnouncement);
                        var label = this.GetAnnouncementLable(configuration.DoorKeeperAnnouncement);

                        this.timeBarOne.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                 new TimeSpan(23, 59, 59),
                                                                 color,
                                                                 label));

                        this.timeBarTwo.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                 new TimeSpan(23, 59, 59),
                                                                 color,
                                                                 label));

                        this.timeBarThree.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                   new TimeSpan(23, 59, 59),
                                                                   color,
                                                                   label));
                    }

                    break;

                case AnswerMachineMode.Combined:
                    {
                        // The four time control settings that make up bar one. Each entry must be
                        // non-null, because the Where below reads RealDayStart on it.
                        var settings = new List<TimeControlSetting>
                                       {
                                           this._model.SelectedAnsweringMachine.TimeControlSetting1,
                                           this._model.SelectedAnsweringMachine.TimeControlSetting2,
                                           this._model.SelectedAnsweringMachine.TimeControlSetting3,
                                           this._model.SelectedAnsweringMachine.TimeControlSetting4
                                       };

                        // Keeps only the settings flagged RealDayStart and sorts them latest start
                        // first. The loop can then walk backwards through the day, ending each
                        // range where the next later one begins.
                        var realTimeControlSettings = settings.Where(s => s.RealDayStart)
                                                              .OrderByDescending(s => s.StartTimeHour)
                                                              .ThenByDescending(s => s.StartTimeMinute)
                                                              .ToList();

                        // End of the latest range. These ranges end at minute precision
                        // (23:59:00), unlike the full-day ranges elsewhere, which end at 23:59:59.
                        var endHour = 23;
                        var endMin = 59;
                        
                        // Example: starts of 18:00 and 08:00 produce 18:00–23:59 and then
                        // 08:00–18:00, leaving endHour:endMin at 08:00 for the step below.
                        foreach (var setting in realTimeControlSettings)
                        {
                            var color = this.GetAnnouncementColor(setting.IsDoorKeeperOrNonAssignedToTimeControlSetting);
                            var label = this.GetAnnouncementLable(setting.IsDoorKeeperOrNonAssignedToTimeControlSetting);

                            this.timeBarOne.Ranges.Add(new TimeRange(
                                new TimeSpan(setting.StartTimeHour, setting.StartTimeMinute, 0),
                                new TimeSpan(endHour, endMin, 0),
                                color,
                                label));

                            endHour = setting.StartTimeHour;
                            endMin = setting.StartTimeMinute;
                        }

                        // Fills the gap from midnight to the earliest start with the announcement
                        // of the latest-starting setting, because that setting is still active
                        // after midnight. In the example, 00:00–08:00 gets the 18:00 announcement.
                        // If no setting is flagged, bar one stays empty.
                        if (realTimeControlSettings.Count > 0)
                        {
                            var lastSetting = realTimeControlSettings.First();
                            var color = this.GetAnnouncementColor(lastSetting.IsDoorKeeperOrNonAssignedToTimeControlSetting);
                            var label = this.GetAnnouncementLable(lastSetting.IsDoorKeeperOrNonAssignedToTimeControlSetting);

                            this.timeBarOne.Ranges.Add(new TimeRange(
                                new TimeSpan(0, 0, 0),
                                new TimeSpan(endHour, endMin, 0),
                                color,
                                label));
                        }

                        // When bar two's announcement is DoorKeeper, bar two follows bar one's
                        // schedule. Its Ranges property is replaced by the result of Clone on bar
                        // one's ranges rather than appended to.
                        if (this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting2 == Announcement.DoorKeeper)
                        {
                            this.timeBarTwo.Ranges = this.timeBarOne.Ranges.Clone();
                        }
                        else
                        {
                            // Any other announcement fills bar two with one full-day range in that
                            // announcement's color.
                            var color2 = this.GetAnnouncementColor(this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting2);
                            var label2 = this.GetAnnouncementLable(this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting2);

                            this.timeBarTwo.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                     new TimeSpan(23, 59, 59),
                                                                     color2,
                                                                     label2));
                        }
                        
                        // Bar three follows the same rule as bar two, using its own announcement
                        // setting.
                        if (this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting3 == Announcement.DoorKeeper)
                        {
                            this.timeBarThree.Ranges = this.timeBarOne.Ranges.Clone();
                        }
                        else
                        {
                            var color3 = this.GetAnnouncementColor(this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting3);
                            var label3 = this.GetAnnouncementLable(this._model.SelectedAnsweringMachine.IsDoorKeeperOrNonAssignedToTimeControlSetting3);

                            this.timeBarThree.Ranges.Add(new TimeRange(new TimeSpan(0, 0, 0),
                                                                       new TimeSpan(23, 59, 59),
                                                                       color3,
                                                                       label3));
                        }
                    }

                    break;

                // An unknown mode throws after the bars have already been cleared, so they are
                // left empty.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// The label text comes from AnnouncementColorCodes, the same class that holds the colors.
        /// </summary>
        private string GetAnnouncementLable(Announcement announcement)
        {
            return AnnouncementColorCodes.GetAnnouncementName(announcement);
        }


        private Color GetAnnouncementColor(Announcement announcement)
        {
            // Maps each of the five handled announcements to a fixed color. Any other value
            // throws, which aborts the whole time-bar rebuild.
            switch (announcement)
            {
                case Announcement.PleaseInform:
                    return AnnouncementColorCodes.C1;

                case Announcement.PleaseLeaveAMessageOrFax:
                    return AnnouncementColorCodes.C2;

                case Announcement.NoPerson:
                    return AnnouncementColorCodes.C3;
                    
                case Announcement.DoorKeeper:
                    return AnnouncementColorCodes.C253;

                case Announcement.NonAssignedToTimeControlSetting:
                    return AnnouncementColorCodes.C254;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        #endregion


        private void ToggleAnsermachineIsDisabledButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Passes the current selection to the model to flip its disabled state. This handler
            // does not change the caption; that happens through ModelOnPropertyChanged. The button
            // is hidden when nothing is selected, so a click always comes with a selection.
            this._model.ToggleIsDisabled(this._model.SelectedAnsweringMachine);
        }

    }
}
