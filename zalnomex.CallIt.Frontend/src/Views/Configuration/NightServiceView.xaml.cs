/*
 * Shows the night-service settings of the selected configuration and draws its time ranges on two
 * time bars. Setting Model subscribes to the view model's PropertyChanged event and binds it as
 * data context. After that, any property change rebuilds both bars on the UI thread. Checking the
 * enabled box shows a localized warning and hands the user's answer to ConfigurationController.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using zalnomex.CallIt.Frontend.Base;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Controller;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Layout;
using zalnomex.CallIt.Shared.Layout.Interfaces;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for NightServiceView.xaml
    /// </summary>
    public partial class NightServiceView : UserControl
    {
        private NightServiceViewModel _model;

        public NightServiceView()
        {
            InitializeComponent();
        }

        //not the best way to implement MVVM but currently the ËasiesT
        public NightServiceViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                // The handler ignores which property changed, so any change redraws both bars.
                _model.PropertyChanged += ModelOnPropertyChanged;
                DataContext = _model;
            }
        }

        private void IsEnabledCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // With no selected configuration there is nothing to act on, so no dialog is shown.
            if(_model.SelectedConfiguration == null)
                return;

            var loc = ResourceController.GetLocString();
            loc.Add(Strings.RESOURCE_STRING_DES_WARNING_TITLE);
            loc.Add(Strings.RESOURCE_STRING_DES_WARNING_NIGHTSERVICE);
            loc.Add(Strings.RESOURCE_STRING_DES_CONTINUE);
            var localization = loc.AsMessage();

            var result = MessageBox.Show(localization, loc.ToString(), MessageBoxButton.YesNo,
                                         MessageBoxImage.Warning);

            // A No answer still reaches the controller, passed as false.
            ConfigurationController.RevertNightService(_model.SelectedConfiguration, result == MessageBoxResult.Yes);
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Invoke runs the rebuild synchronously on this control's dispatcher thread, because
            // the time bars are UI elements and the raising thread is not known here.
            Dispatcher.Invoke(new Action(UpdateTimeTables));
        }

        private void UpdateTimeTables()
        {
            // Both bars are cleared first, so they stay empty when no configuration is selected.
            firstTimeBar.Items.Clear();
            secondTimeBar.Items.Clear();
            var configuration = _model.SelectedConfiguration;

            if (configuration == null)
                return;

            var start = new TimeSpan(configuration.DayStartHour, configuration.DayStartMinute, 0);
            var end = new TimeSpan(configuration.DayStopHour, configuration.DayStopMinute, 0);

            // A day window that crosses midnight is split in two. For example, 22:00 to 06:00
            // becomes 22:00–23:59:59 plus 00:00–06:00. Equal start and stop give one zero-length
            // item.
            if (start <= end)
            {
                firstTimeBar.Items.Add(new TimeBarItem(start, end, ResourceController.GetSolidColorBrush(), string.Empty));
            }
            else
            {
                firstTimeBar.Items.Add(new TimeBarItem(start, new TimeSpan(23, 59, 59), ResourceController.GetSolidColorBrush(), string.Empty));
                firstTimeBar.Items.Add(new TimeBarItem(new TimeSpan(00, 00, 00), end, ResourceController.GetSolidColorBrush(), string.Empty));
            }

            if (configuration.UseSeparateTimeForSignOut)
            {
                secondTimeBar.Items.Add(new TimeBarItem(new TimeSpan(00,00,00), new TimeSpan(23,59,59), ResourceController.GetSolidColorBrush(), string.Empty));
            }
            else
            {
                // Without a separate sign-out time, the second bar shows the same ranges as the
                // first.
                secondTimeBar.Items = firstTimeBar.Items.Copy();
            }
        }
    }
}
