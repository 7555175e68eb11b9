/*
 * Builds one view model per configuration page, each over a new adapter or, for backup, a backup
 * manager, and hands it to the matching page control through write-only properties. Switching tabs
 * disables the view model of the tab left and enables and initializes the one entered. If
 * initialization throws, the error is handled and the first tab is selected again. Save acts only
 * on the selected tab's view model, and the MSN page can refuse it. On unload the view is released
 * from the dependency resolver and each page's model is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NLog;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Configuration.AnswerMachine;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    public partial class ConfigurationView
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(ConfigurationView).FullName);

        /// <summary>
        /// Write-only setters: the view keeps no field of its own, so the control's Model is the
        /// only holder of the view model, and the unload handler reads it back from there to
        /// dispose it.
        /// </summary>
        public AnswerMachinesViewModel AnswerMachinesViewModel
        {
            set
            {
                this.AnswerMachinesControl.Model = value;
            }
        }

        public BackupViewModel BackupViewModel
        {
            set
            {
                this.BackupControl.Model = value;
            }
        }

        public CallForwardViewModel CallForwardViewModel
        {
            set
            {
                this.CallForwardControl.Model = value;
            }
        }

        public DialViewModel DialViewModel
        {
            set
            {
                this.DialControl.Model = value;
            }
        }

        public ISDNViewModel ISDNViewModel
        {
            set
            {
                this.IsdnControl.Model = value;
            }
        }

        public MsnsViewModel MsnsViewModel
        {
            set
            {
                this.MsnsControl.Model = value;
            }
        }

        public NightServiceViewModel NightServiceViewModel
        {
            set
            {
                this.NightServiceControl.Model = value;
            }
        }

        public SystemViewModel SystemViewModel
        {
            set
            {
                this.SystemControl.Model = value;
            }
        }

        public UserDeviceRegistrationViewModel UserDeviceRegistrationViewModel
        {
            set
            {
                this.UserDeviceRegistrationControl.Model = value;
            }
        }

        public UserDevicesViewModel UserDevicesViewModel
        {
            set
            {
                this.UserDevicesControl.Model = value;
            }
        }

        public ConfigurationView()
        {
            this.InitializeComponent();

            // Initialize is not called here. TabControl_OnSelectionChanged calls it when a tab is
            // entered, so a page's model is not initialized until its tab is first selected.
            this.UserDeviceRegistrationViewModel = new UserDeviceRegistrationViewModel(new UserDeviceRegistrationConfigurationAdapter());
            this.UserDevicesViewModel = new UserDevicesViewModel(new DeviceConfigurationAdapter());
            this.AnswerMachinesViewModel = new AnswerMachinesViewModel(new AnswerMachineConfigurationAdapter());
            this.MsnsViewModel = new MsnsViewModel(new MsnConfigurationAdapter());
            this.CallForwardViewModel = new CallForwardViewModel(new CallForwardConfigurationAdapter());
            this.ISDNViewModel = new ISDNViewModel(new ISDNConfigurationAdapter());
            this.DialViewModel = new DialViewModel(new DialConfigurationAdapter());
            this.SystemViewModel = new SystemViewModel(new SystemConfigurationAdapter());
            this.NightServiceViewModel = new NightServiceViewModel(new NightServiceConfigurationAdapter());
            this.BackupViewModel = new BackupViewModel(new DeviceConfigurationBackupManager());
        }

        private void ConfigurationView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace("ConfigurationView_OnLoaded");
            }

            this.FitToScreen();
        }

        /// <summary>
        /// Walks from the selected tab to its content element and then to that element's
        /// DataContext. A missing step, or a DataContext that is not an IConfigurationViewModel,
        /// ends the click with no message and nothing saved.
        /// </summary>
        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            var tabItem = this.ConfigurationTabs.SelectedItem as Telerik.Windows.Controls.ZalnomexTabItem;
            if (tabItem == null)
            {
                return;
            }

            var element = tabItem.Content as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var viewModel = element.DataContext as IConfigurationViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The MSN page offers CanSave: an empty list is not written to the device.
            var msnsViewModel = viewModel as MsnsViewModel;
            if (msnsViewModel != null && !msnsViewModel.CanSave())
            {
                return;
            }

            // Only the visible tab's model is saved. Edits left on other tabs are not written by
            // this click.
            viewModel.Save();
        }

        /// <summary>
        /// SelectionChanged is a routed event, so changes in nested selectors inside a page also
        /// bubble up here. The OriginalSource check keeps only the tab control's own changes.
        /// </summary>
        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != this.ConfigurationTabs)
                return;

            // RemovedItems is empty on the very first selection. Otherwise its first entry is the
            // tab just left, whose model is disabled before the new one is enabled.
            if (e.RemovedItems.Count > 0)
            {
                var tabItem = e.RemovedItems[0] as Telerik.Windows.Controls.ZalnomexTabItem;
                if (tabItem != null)
                {
                    var element = tabItem.Content as FrameworkElement;
                    if (element != null)
                    {
                        var viewModel = element.DataContext as Components.Mvvm.ViewModelBase;
                        if (viewModel != null)
                        {
                            viewModel.IsEnabled = false;
                        }
                    }
                }
            }

            var tabItemNew = this.ConfigurationTabs.SelectedItem as Telerik.Windows.Controls.ZalnomexTabItem;
            if (tabItemNew == null)
            {
                return;
            }

            var elementNew = tabItemNew.Content as FrameworkElement;
            if (elementNew == null)
            {
                return;
            }

            var viewModelNew = elementNew.DataContext as Components.Mvvm.ViewModelBase;
            if (viewModelNew == null)
            {
                return;
            }

            // Example: if tab 3's Initialize throws, the exception goes to ExceptionHelper and
            // SelectedIndex becomes 0. That raises this handler again, which disables tab 3's
            // model and initializes tab 0's. If tab 0 itself fails, setting the index it already
            // has raises no new change, so there is no loop.
            try
            {
                viewModelNew.IsEnabled = true;
                viewModelNew.Initialize();
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
                this.ConfigurationTabs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The view is released first so the resolver does not hand out this closed window again;
        /// the page models are disposed after that.
        /// </summary>
        private void ConfigurationView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The resolver keeps the window it built; a closed window cannot be shown again.
            Shared.DependencyResolver.Release<ConfigurationView>();

            // The same null-guarded dispose is repeated for every page control. A page added to
            // the constructor needs its own block here, or its model is not disposed when the view
            // unloads.
            if (this.AnswerMachinesControl != null)
            {
                if (this.AnswerMachinesControl.Model != null)
                {
                    this.AnswerMachinesControl.Model.Dispose();
                }
            }

            if (this.BackupControl != null)
            {
                if (this.BackupControl.Model != null)
                {
                    this.BackupControl.Model.Dispose();
                }
            }

            if (this.CallForwardControl != null)
            {
                if (this.CallForwardControl.Model != null)
                {
                    this.CallForwardControl.Model.Dispose();
                }
            }

            if (this.DialControl != null)
            {
                if (this.DialControl.Model != null)
                {
                    this.DialControl.Model.Dispose();
                }
            }

            if (this.IsdnControl != null)
            {
                if (this.IsdnControl.Model != null)
                {
                    this.IsdnControl.Model.Dispose();
                }
            }

            if (this.MsnsControl != null)
            {
                if (this.MsnsControl.Model != null)
                {
                    this.MsnsControl.Model.Dispose();
                }
            }

            if (this.NightServiceControl != null)
            {
                if (this.NightServiceControl.Model != null)
                {
                    this.NightServiceControl.Model.Dispose();
                }
            }

            if (this.SystemControl != null)
            {
                if (this.SystemControl.Model != null)
                {
                    this.SystemControl.Model.Dispose();
                }
            }

            if (this.UserDeviceRegistrationControl != null)
            {
                if (this.UserDeviceRegistrationControl.Model != null)
                {
                    this.UserDeviceRegistrationControl.Model.Dispose();
                }
            }

            if (this.UserDevicesControl != null)
            {
                if (this.UserDevicesControl.Model != null)
                {
                    this.UserDevicesControl.Model.Dispose();
                }
            }
        }
    }
}
