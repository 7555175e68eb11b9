/*
 * Draws the answer machine settings of the selected configuration as three 24-hour time bars, and
 * keeps the enable/disable toggle button in step with that configuration. Once a view model is
 * assigned through Model, each of its PropertyChanged events rebuilds the bars and the button text
 * through UpdateView. The first bar shows the base schedule. The second and third show the
 * every-call announcement and its outbound counterpart, and reuse the first bar's items when those
 * are set to the system announcement. The click handler passes the selected configuration back to
 * the view model to toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zalnomex.CallIt.Device.Configuration.AnswerMachine;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Converters;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Extensions;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    public partial class AnswerMachinesView: UserControl
    {
        /// <summary>
        /// Set only through Model. Every update method reads SelectedConfiguration from it, so
        /// Model must be assigned before any property change or button click.
        /// </summary>
        private AnswerMachinesViewModel _model;

        public AnswerMachinesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning subscribes the view to the model's change events and makes the model the
        /// binding source for the XAML.
        /// </summary>
        public AnswerMachinesViewModel Model
        {
            set
            {
                _model = value;
                _model.PropertyChanged += ModelOnPropertyChanged;
                DataContext = _model;
            }

            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Any property change, whatever its name, triggers a full redraw. The work is handed to
        /// the control's Dispatcher through the Do extension.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Dispatcher.Do(UpdateView);
        }

        private void UpdateView()
        {
            // Both steps read the current selection on their own, so their order does not matter.
            UpdateTimeBar();
            UpdateToggleButtonText();
        }

        private void UpdateToggleButtonText()
        {
            AnswerMachineConfiguration config = _model.SelectedConfiguration;

            // With no selection the button is hidden, which keeps its click handler from being
            // used without a configuration.
            if (config == null)
            {
                ToggleDisableButton.Visibility = Visibility.Hidden;
                return;
            }

            ToggleDisableButton.Visibility = Visibility.Visible;

            // The label names the action the click will perform: a disabled configuration offers
            // Enable, an active one offers Disable.
            if (config.IsDisabled)
            {
                LocString locString = Strings.Menu_Config_AnswerMachines_Enable;
                ToggleDisableButton.Content = locString;
            }
            else
            {
                LocString locString = Strings.Menu_Config_AnswerMachines_Disable;
                ToggleDisableButton.Content = locString;
            }
        }

        private void UpdateTimeBar()
        {
            // The bars are cleared first so that a redraw never keeps items from the previous
            // selection. With no selection they stay empty.
            FirstTimeBar.Items.Clear();
            SecondTimeBar.Items.Clear();
            ThirdTimeBar.Items.Clear();

            AnswerMachineConfiguration config = _model.SelectedConfiguration;

            if (config == null)
            {
                return;
            }

            switch (config.AnswerMachineMode)
            {
                // Disabled mode fills all three bars with a single all-day Steel item labelled as
                // the system announcement.
                case AnswerMachineMode.Disabled:
                    string currentlyActive = GetAnnouncementString(Announcement.SystemAnnouncementActive);
                    FirstTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), MetroColors.Steel(), currentlyActive));
                    SecondTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), MetroColors.Steel(), currentlyActive));
                    ThirdTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), MetroColors.Steel(), currentlyActive));
                    break;
                // Enabled mode shows the configuration's single announcement over the whole day on
                // every bar.
                case AnswerMachineMode.Enabled:
                    Color announcementColor = GetAnnouncementColor(config.Announcement);
                    string announcementString = GetAnnouncementString(config.Announcement);
                    FirstTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), announcementColor, announcementString));
                    SecondTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), announcementColor, announcementString));
                    ThirdTimeBar.Items.Add(new TimeBarItem(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59), announcementColor, announcementString));
                    break;
                case AnswerMachineMode.Timed:
                    // Only the Monday to Thursday settings are gathered. Disabled ones are dropped
                    // and the rest are sorted latest start first, which the segment loop below
                    // relies on.
                    List<TimeControlSetting> settings = (new[]
                        {
                            config.TimeControlSettingMonday,
                            config.TimeControlSettingTuesday,
                            config.TimeControlSettingWednesday,
                            config.TimeControlSettingThursday
                        })
                        .CreateList()
                        .Where(_ => _.IsEnabled)
                        .OrderByDescending(_ => _.StartHour)
                        .ThenByDescending(_ => _.StartMinute)
                        .ToList();

                    // Holds the start of the previously processed, later setting. It begins at
                    // 0:00, so the latest setting's item runs from its start to 0:00, that is, up
                    // to midnight.
                    int hour = 0;
                    int minute = 0;

                    // Each setting produces an item from its own start to the next later start.
                    // Example: settings A at 18:00 and B at 08:00 give A 18:00–0:00, then B
                    // 08:00–18:00.
                    foreach (TimeControlSetting setting in settings)
                    {
                        FirstTimeBar.Items.Add(
                            new TimeBarItem(
                                new TimeSpan(setting.StartHour, setting.StartMinute, 0),
                                new TimeSpan(hour, minute, 0),
                                    GetAnnouncementColor(setting.Announcement),
                                    GetAnnouncementString(setting.Announcement)));

                        hour = setting.StartHour;
                        minute = setting.StartMinute;
                    }

                    // After the loop, hour and minute hold the earliest start. The gap from 0:00
                    // to that start is given to settings.First(), the latest-starting setting, so
                    // the evening announcement carries over past midnight. In the example this
                    // adds A 0:00–08:00. If the earliest start is 0:00, this item has zero length.
                    if (settings.Count > 0)
                    {
                        TimeControlSetting first = settings.First();
                        FirstTimeBar.Items.Add(
                            new TimeBarItem(
                                new TimeSpan(0, 0, 0),
                                new TimeSpan(hour, minute, 0),
                                GetAnnouncementColor(first.Announcement),
                                GetAnnouncementString(first.Announcement)));
                    }

                    // When every call uses the system announcement, the base schedule applies, so
                    // the second bar gets a copy of the first bar's items. Otherwise the fixed
                    // announcement covers the whole day.
                    if (config.AnnouncementForEveryCall == Announcement.SystemAnnouncementActive)
                    {
                        SecondTimeBar.Items = FirstTimeBar.Items.Copy();
                    }
                    else
                    {
                        SecondTimeBar.Items.Add(
                            new TimeBarItem(
                                new TimeSpan(0, 0, 0),
                                new TimeSpan(23, 59, 59),
                                GetAnnouncementColor(config.AnnouncementForEveryCall),
                                GetAnnouncementString(config.AnnouncementForEveryCall)));
                    }

                    // The same rule applies to outbound calls and drives the third bar.
                    if (config.AnnouncementForEveryCallForOutboundDirection == Announcement.SystemAnnouncementActive)
                    {
                        ThirdTimeBar.Items = FirstTimeBar.Items.Copy();
                    }
                    else
                    {
                        ThirdTimeBar.Items.Add(
                            new TimeBarItem(
                                new TimeSpan(0, 0, 0),
                                new TimeSpan(23, 59, 59),
                                GetAnnouncementColor(config.AnnouncementForEveryCallForOutboundDirection),
                                GetAnnouncementString(config.AnnouncementForEveryCallForOutboundDirection)));
                    }

                    break;
                default:
                    // An unknown mode throws rather than leaving the bars empty.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string GetAnnouncementString(Announcement announcement)
        {
            return EnumTranslationConverter.Convert(announcement);
        }

        /// <summary>
        /// Maps each announcement to a fixed bar colour. Package3 shares Steel with the
        /// Disabled-mode bars, and any value outside these five throws.
        /// </summary>
        private Color GetAnnouncementColor(Announcement announcement)
        {
            switch (announcement)
            {
                case Announcement.None:
                    return MetroColors.Grape();

                case Announcement.SystemAnnouncementActive:
                    return MetroColors.Lime();

                case Announcement.Package1:
                    return MetroColors.Cobalt();

                case Announcement.Package2:
                    return MetroColors.Orange();

                case Announcement.Package3:
                    return MetroColors.Steel();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Passes the current selection to the view model, which performs the toggle. The button
        /// text changes only when the model then raises PropertyChanged.
        /// </summary>
        private void ToggleAnsermachineIsDisabledButton_OnClick(object sender, RoutedEventArgs e)
        {
            AnswerMachineConfiguration config = _model.SelectedConfiguration;
            _model.ToggleAnswerMachineIsDisabled(config);
        }
    }
}
