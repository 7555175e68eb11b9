/*
 * Drives the profile manager window, which edits configuration profiles through one tabbed
 * sub-view per configuration area. The constructor resolves a ProfileManager and wraps its caching
 * device configuration controller in one adapter per area, each feeding its own view model. The
 * Model setter gives those view models to the sub-views and makes the whole model the window's
 * data context. Switching tabs disables the old tab's view model and enables and initializes the
 * new one. Closing is held back until the model's save completes; the window then closes itself
 * again.
 */
namespace zalnomex.CallIt.Frontend.Views.Profiles
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;
	using NLog;
	using Telerik.Windows.Controls;
	using zalnomex.CallIt.Frontend.Components.Mvvm;
	using zalnomex.CallIt.Frontend.Extensions;
	using zalnomex.CallIt.Frontend.Tools;
	using zalnomex.CallIt.Frontend.ViewModels.Profiles;
	using zalnomex.CallIt.Device.Configuration;
	using zalnomex.CallIt.Device.Configuration.AnswerMachine;
	using zalnomex.CallIt.Frontend.Profiles;
	using zalnomex.CallIt.Frontend.ViewModels.Configuration;
	using zalnomex.CallIt.Shared;

	/// <summary>
	///   Interaction logic for ProfileManagerView.xaml
	/// </summary>
	public partial class ProfileManagerView
	{
		private static readonly Logger logger;
		/// <summary>
		/// Set only after the save has completed, so that the second Close call passes through
		/// OnClosing without saving again.
		/// </summary>
		private bool closeImmediately;
		private ProfileManagerViewModel model;

		static ProfileManagerView()
		{
			logger = LogManager.GetLogger("ProfileManagerView");
		}

		public ProfileManagerView()
		{
			InitializeComponent();
			this.Closing += this.OnClosing;
			// The resolver releases this view once the window has closed.
			this.Closed += (sender, args) => DependencyResolver.Release<ProfileManagerView>();
			var profileManager = DependencyResolver.Resolve<ProfileManager>();
			// All eight adapters below wrap this same cache object.
			var cache = profileManager.CachingDeviceConfigurationController;
			this.Model = new ProfileManagerViewModel
			{
				ProfileManager = profileManager,
				AnswerMachinesViewModel = new AnswerMachinesViewModel(new AnswerMachineConfigurationAdapter(cache)),
				CallForwardViewModel = new CallForwardViewModel(new CallForwardConfigurationAdapter(cache)),
				DialViewModel = new DialViewModel(new DialConfigurationAdapter(cache)),
				IsdnViewModel = new ISDNViewModel(new ISDNConfigurationAdapter(cache)),
				MsnsViewModel = new MsnsViewModel(new MsnConfigurationAdapter(cache)),
				NightServiceViewModel = new NightServiceViewModel(new NightServiceConfigurationAdapter(cache)),
				SystemViewModel = new SystemViewModel(new SystemConfigurationAdapter(cache)),
				UserDevicesViewModel = new UserDevicesViewModel(new DeviceConfigurationAdapter(cache))
			};
		}

		private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
		{
			if (this.closeImmediately)
				return;

			// The first close attempt is always cancelled so the save can run; the actual close
			// happens in the completion callback.
			cancelEventArgs.Cancel = true;
			var saveResult = this.model.Save();
			saveResult.Completed(() =>
			{
				// The close is queued on the window's dispatcher instead of running inside the
				// Completed callback.
				Dispatcher.BeginInvoke(
				new Action(delegate
				{
					this.closeImmediately = true;
					this.Close();
				}));
			});
		}

		public ProfileManagerViewModel Model
		{
			get { return this.model; }
			set
			{
				// The sub-view fields come from InitializeComponent, so this setter is only usable
				// after it has run, as in the constructor.
				this.model = value;
				this.answerMachinesView.Model = this.model.AnswerMachinesViewModel;
				this.callForwardView.Model = this.model.CallForwardViewModel;
				this.dialView.Model = this.model.DialViewModel;
				this.isdnView.Model = this.model.IsdnViewModel;
				this.msnsView.Model = this.model.MsnsViewModel;
				this.nightServiceView.Model = this.model.NightServiceViewModel;
				this.systemView.Model = this.model.SystemViewModel;
				this.userDevicesView.Model = this.model.UserDevicesViewModel;
				this.DataContext = this.model;

				this.model.PropertyChanged += this.ModelOnPropertyChanged;
			}
		}

		private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args) 
		{
			if (string.Equals(args.PropertyName, "SelectedProfile"))
			{
				// Any SelectedProfile change selects the Devices tab, whatever the new value is.
				this.tabControl.SelectedItem = this.profilesTab;
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (logger.IsTraceEnabled)
			{
				logger.Trace("OnLoaded()");
			}

			this.FitToScreen();
			// The model is initialized only after the window has been sized by FitToScreen.
			this.model.Initialize();
		}

		private void CreateProfileButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.model.CreateNewProfile();
		}

		private void DeleteProfileButton_OnClick(object sender, RoutedEventArgs e)
		{
			this.model.DeleteSelectedProfile();
		}

		private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged is a routed event, so nested selectors inside the tabs raise it
			// here too; only changes made by tabControl itself are handled.
			if (e.OriginalSource != this.tabControl)
				return;

			if (e.RemovedItems.Count > 0)
			{
				// On removing a tab, set IsEnabled = false on its view model
				var removedTabItem = e.RemovedItems[0] as ZalnomexTabItem;
				// Only the first removed item is looked at; a tab whose content or data context is
				// not a ViewModelBase is skipped.
				if (removedTabItem != null)
				{
					var removedTabContent = removedTabItem.Content as FrameworkElement;
					if (removedTabContent != null)
					{
						var viewModel = removedTabContent.DataContext as ViewModelBase;
						if (viewModel != null)
						{
							viewModel.IsEnabled = false;
						}
					}	
				}
			}

			var selectedTab = this.tabControl.SelectedItem as ZalnomexTabItem;
			if (selectedTab == null)
				return;

			var selectedTabContent = selectedTab.Content as FrameworkElement;
			if (selectedTabContent == null)
				return;

			var viewModelBase = selectedTabContent.DataContext as ViewModelBase;
			if (viewModelBase == null)
				return;

			// If enabling or initializing fails, the error goes to ExceptionHelper and the first
			// tab is selected instead, which runs this handler again for that tab.
			try
			{
				viewModelBase.IsEnabled = true;
				viewModelBase.Initialize();
			}
			catch (Exception exception)
			{
				ExceptionHelper.HandleException(exception);
				this.tabControl.SelectedIndex = 0;
			}
		}
	}
}
