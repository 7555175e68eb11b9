using System.Windows;
using System.Windows.Controls;
using NLog;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView
    {
        /// <summary>
        /// Write-only setters: each assigns its model as the panel's DataContext, where save and
        /// tab activation look it up later.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("ConfigurationView");

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationView"/> class.
        /// </summary>
        public ConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the user device registration view model.
        /// </summary>
        public UserDeviceRegistrationViewModel UserDeviceRegistrationViewModel
        {
            // A model is only saved if it implements IConfigurationViewModel, and only activated
            // if it derives from ViewModelBase; other models are silently skipped.
            set { DeviceRegistrationPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the user devices view model.
        /// </summary>
        public UserDevicesViewModel UserDevicesViewModel
        {
            set { UserDevicesPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the answer machines view model.
        /// </summary>
        public AnswerMachinesViewModel AnswerMachinesViewModel
        {
            set { AnswerMachinesPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the msns view model.
        /// </summary>
        public MsnsViewModel MsnsViewModel
        {
            set { MsnsPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the call forward view model.
        /// </summary>
        public CallForwardViewModel CallForwardViewModel
        {
            set { CallForwardPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the ISDN view model.
        /// </summary>
        public ISDNViewModel ISDNViewModel
        {
            set { IsdnPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the dial view model.
        /// </summary>
        public DialViewModel DialViewModel
        {
            set { DialPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the system view model.
        /// </summary>
        public SystemViewModel SystemViewModel
        {
            set { SystemPanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the night service view model.
        /// </summary>
        public NightServiceViewModel NightServiceViewModel
        {
            set { NightServicePanel.DataContext = value; }
        }

        /// <summary>
        /// Sets the backup view model.
        /// </summary>
        public BackupViewModel BackupViewModel
        {
            set { BackupPanel.DataContext = value; }
        }

        private void ConfigurationView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace("Loading config view");
            }

            // Set dialog to focus to enable keyboard shortcuts (must be set at least at the start)
            Focus();
        }

        /// <summary>
        /// Saves only the selected tab's model, so edits on other tabs are not saved by this click.
        /// </summary>
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Only get the active tab
            var tab = TabControl.SelectedItem as ZalnomexTabItem;
            // A click with no tab, no content element or no configuration model does nothing.
            if (tab == null)
            {
                return;
            }

            // Since we have active tabs - the content needs to be a framework element
            var frameworkElement = tab.Content as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            // Finally update save that view model
            var viewModel = frameworkElement.DataContext as IConfigurationViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.BeginSave();
        }

        /// <summary>
        /// Deactivates the model of the tab being left, then activates and refreshes the model of
        /// the tab being entered.
        /// </summary>
        private void TabControl_OnSelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from any selector inside the tab
            // contents; only the tab control's own changes may switch models.
            if (e.Source != TabControl)
            {
                return;
            }

            // Deactivate previously activated view-model
            if (e.RemovedItems.Count > 0)
            {
                // The tab control selects one tab at a time, so only the first removed item is
                // deactivated.
                var tab = e.RemovedItems[0] as ZalnomexTabItem;
                var frameworkElement = tab != null ? tab.Content as FrameworkElement : null;
                if (frameworkElement != null)
                {
                    var model = frameworkElement.DataContext as zalnomex.CallIt.Frontend.Components.Mvvm.ViewModelBase;
                    if (model != null)
                    {
                        // Deactivation comes before activation, so two tab models are never active
                        // after this handler returns.
                        model.IsActive = false;
                    }
                }
            }

            // Activite/Refresh new selected tab
            var zalnomexTabItem = TabControl.SelectedItem as ZalnomexTabItem;
            if (zalnomexTabItem == null)
            {
                return;
            }

            var element = zalnomexTabItem.Content as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var newModel = element.DataContext as zalnomex.CallIt.Frontend.Components.Mvvm.ViewModelBase;
            if (newModel == null)
            {
                return;
            }

            // Only exceptions thrown while these calls run are caught here.
            try
            {
                newModel.IsActive = true;
                newModel.RefreshStateAsync();
            }
            catch (System.Exception exception)
            {
                logger.ErrorException("Failed to refresh state of view model", exception);
                // Selecting the first tab runs this handler again, which deactivates the model
                // that failed.
                TabControl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Releases remote resources for every panel's model on unload, not only the active tab's;
        /// panels never given a model are skipped.
        /// </summary>
        private void ConfigurationView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (AnswerMachinesPanel != null && AnswerMachinesPanel.DataContext != null)
            {
                this.UnloadRemoteResources(AnswerMachinesPanel.DataContext);
            }

            if (BackupPanel != null && BackupPanel.DataContext != null)
            {
                this.UnloadRemoteResources(BackupPanel.DataContext);
            }

            if (CallForwardPanel != null && CallForwardPanel.DataContext != null)
            {
                this.UnloadRemoteResources(CallForwardPanel.DataContext);
            }

            if (DialPanel != null && DialPanel.DataContext != null)
            {
                this.UnloadRemoteResources(DialPanel.DataContext);
            }

            if (IsdnPanel != null && IsdnPanel.DataContext != null)
            {
                this.UnloadRemoteResources(IsdnPanel.DataContext);
            }

            if (MsnsPanel != null && MsnsPanel.DataContext != null)
            {
                this.UnloadRemoteResources(MsnsPanel.DataContext);
            }

            if (NightServicePanel != null && NightServicePanel.DataContext != null)
            {
                this.UnloadRemoteResources(NightServicePanel.DataContext);
            }

            if (SystemPanel != null && SystemPanel.DataContext != null)
            {
                this.UnloadRemoteResources(SystemPanel.DataContext);
            }

            if (DeviceRegistrationPanel != null && DeviceRegistrationPanel.DataContext != null)
            {
                this.UnloadRemoteResources(DeviceRegistrationPanel.DataContext);
            }

            if (UserDevicesPanel != null && UserDevicesPanel.DataContext != null)
            {
                this.UnloadRemoteResources(UserDevicesPanel.DataContext);
            }
        }
    }
}
