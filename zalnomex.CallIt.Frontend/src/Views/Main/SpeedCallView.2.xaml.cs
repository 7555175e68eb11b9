/*
 * A speed-dial window kept as one shared instance. ShowView resolves and shows it, and Loaded
 * restores saved bounds and hooks the view model. Digit keys or "RingTo" notifications pass a
 * number to the main view model, after which the window may close and store its bounds.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using Telerik.Windows;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	public partial class SpeedCallView : Window
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private SpeedCallViewModel _model;
		private SpeedCallViewSettings _settings;
		/// <summary>
		/// Reset to null by the Closed handler, so the next ShowView resolves a new window.
		/// </summary>
		private static SpeedCallView instance;

		public SpeedCallView()
		{
			InitializeComponent();

			_settings = Configurator.GetConfigAccessor().GetSetting<SpeedCallViewSettings>();
		}

		private void SpeedCallView_OnLoaded(Object sender, RoutedEventArgs e)
		{
			if (logger.IsTraceEnabled)
				logger.Trace("Setting window state");

			this.SetWindowState(_settings._WindowState);

			// DataContext must already hold a SpeedCallViewModel here; otherwise _model is null
			// when the next two lines use it.
			_model = DataContext as SpeedCallViewModel;
			NotificationService.AttachForModel(_model);
			_model.ViewNotified += ModelOnViewNotified;
		}

		private void ModelOnViewNotified(Object sender, ViewNotificationEventArgs args)
		{
			if (!args.Message.StartsWith("RingTo"))
				return;

			// A Parameter that is not a String arrives here as null.
			CallTo( args.Parameter as String );
		}

		public static void ShowView()
		{
			if (null == instance)
			{
				instance = DependencyResolver.Resolve<SpeedCallView>();
				instance.Closed += (sender, args) => { instance = null; };
			}

			instance.ShowInTaskbar = true;

			instance.Show();

			instance.Activate();

			// The window stays in the taskbar after showing and activating only when
			// CloseOnDeactivate is set.
			if (!instance._settings.CloseOnDeactivate)
				instance.ShowInTaskbar = false;

			instance.Focus();
		}

		private void SpeedCallView_OnPreviewKeyDown( Object sender, KeyEventArgs e )
		{
			Key key = e.Key;

			// Top-row and numpad digits map to the same slot: D3 and NumPad3 both call slot 3.
			// Escape closes the window, and other keys are ignored.
			switch (key)
			{
				case Key.D0:
				case Key.NumPad0:
					CallTo(0);
					break;
				case Key.D1:
				case Key.NumPad1:
					CallTo(1);
					break;
				case Key.D2:
				case Key.NumPad2:
					CallTo(2);
					break;
				case Key.D3:
				case Key.NumPad3:
					CallTo(3);
					break;
				case Key.D4:
				case Key.NumPad4:
					CallTo(4);
					break;
				case Key.D5:
				case Key.NumPad5:
					CallTo(5);
					break;
				case Key.D6:
				case Key.NumPad6:
					CallTo(6);
					break;
				case Key.D7:
				case Key.NumPad7:
					CallTo(7);
					break;
				case Key.D8:
				case Key.NumPad8:
					CallTo(8);
					break;
				case Key.D9:
				case Key.NumPad9:
					CallTo(9);
					break;
				case Key.Escape:
					Close();
					break;
			}
		}

		private void CallTo( Int32 slot )
		{
			// On duplicate slots the first entry wins; a slot with no entry does nothing.
			var phoneNumber = _model.SpeedCalls.FirstOrDefault(x => x.Slot == slot);
			if (null != phoneNumber)
				CallTo(phoneNumber.PhoneNumber);
		}

		private void CallTo( String number )
		{
			DependencyResolver.Resolve<MainViewModel>().SetPhoneNumber(number, true);

			if (!_settings.CloseOnDeactivate)
				Close();
		}

		private void SpeedCallView_OnClosing( Object sender, CancelEventArgs e )
		{
			// Captures the current bounds into the settings object that Loaded reads back.
			_settings._WindowState = new Rect(Left, Top, ActualWidth, ActualHeight);
		}
	}
}
