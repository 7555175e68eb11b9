/*
 * Code-behind for a profile manager window. Setting Model gives each settings panel its child view
 * model and watches the model so that an IsUnsaved change brings the profiles tab forward. Loading
 * the window starts the model's async load. Switching tabs turns off IsActive on the previous
 * tab's view model, then activates and loads the new one. Closing takes two passes: the first
 * close is cancelled and a save of all profiles starts, and after that save the window closes
 * again with a flag set so the close goes through.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NLog;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Profiles;
using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.Views.Profiles
{
    public partial class ProfileManagerView
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set only in Complete, just before it closes the window, so that this second close is not
        /// cancelled.
        /// </summary>
        private bool _isClosing;
        public ProfileManagerView()
        {
            InitializeComponent();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if (_isClosing)
            {
                return;
            }

            // Every close without the flag is cancelled here, so the window stays open while
            // SaveAllAsync runs.
            cancelEventArgs.Cancel = true;

            // this is an attempt to save what has been entered.
            var op = Model.SaveAllAsync();
            // CloseAsIs runs as the save's continuation on the UI thread. The returned operation
            // is not used.
            var closeOp = op.ContinueWithOnUiThread(CloseAsIs);
        }

        

        private ProfileManagerViewModel _model;

        public ProfileManagerViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;

                answerMachinesPanel.DataContext = _model.AnswerMachinesViewModel;
                callForwardPanel.DataContext = _model.CallForwardViewModel;
                dialPanel.DataContext = _model.DialViewModel;
                isdnPanel.DataContext = _model.IsdnSettingsViewModel;
                msnsPanel.DataContext = _model.MsnsViewModel;
                nightServicePanel.DataContext = _model.NightServiceViewModel;
                systemPanel.DataContext = _model.SystemViewModel;
                userDevicesPanel.DataContext = _model.UserDevicesViewModel;
                DataContext = _model;

                _model.PropertyChanged += ModelOnPropertyChanged;
            }
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any change notification for IsUnsaved, whatever its new value, switches to the
            // profiles tab.
            if (args.PropertyName == "IsUnsaved")
            {
                profileTabs.SelectedItem = profilesTab;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace("ProfileManagerView was loaded.");
            }
            this.IsExpandedBinding();
            Model.LoadAsync();
        }

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes in nested
            // selectors inside the tabs also reach this handler and are ignored here.
            if (e.Source != profileTabs)
            {
                return;
            }

            // Only the first removed item is checked; a tab whose content's DataContext is not a
            // ViewModelBase is skipped.
            if (e.RemovedItems.Count > 0)
            {
                var tab = e.RemovedItems[0] as ZalnomexTabItem;
                if (tab != null)
                {
                    var fe = tab.Content as FrameworkElement;
                    if (fe != null)
                    {
                        var viewModelBase = fe.DataContext as Components.Mvvm.ViewModelBase;
                        if (viewModelBase != null)
                        {
                            viewModelBase.IsActive = false;
                        }
                    }
                }
            }


            var item = profileTabs.SelectedItem as ZalnomexTabItem;

            if (item == null)
                return;

            var fe2 = item.Content as FrameworkElement;

            if (fe2 == null)
                return;

            var viewModelBase2 = fe2.DataContext as Components.Mvvm.ViewModelBase;

            if (viewModelBase2 == null)
                return;

            // If activating the view model or starting its load throws, the error is logged and
            // selection falls back to the first tab.
            try
            {
                viewModelBase2.IsActive = true;
                viewModelBase2.LoadAsync();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Exception in TabControl_OnSelectionChanged",ex);
                profileTabs.SelectedIndex = 0;
            }
        }

        private void CloseAsIs()
        {
            var completeAction = new Action(Complete);
            // The close is queued through BeginInvoke, so it runs on a later dispatcher pass
            // rather than inside the continuation.
            Dispatcher.BeginInvoke(completeAction);
        }

        private void Complete()
        {
            _isClosing = true;
            Close();
        }
    }
}
