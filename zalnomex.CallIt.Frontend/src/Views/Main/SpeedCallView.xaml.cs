/*
 * A single speed-dial window: ShowView creates one instance or reuses the open one, and the view
 * model built in the constructor is initialized once the window loads. A call starts in one of
 * three ways: a digit key matched against each entry's Order, a "Call" notification from the view
 * model, or a double-click on a list entry. The first two hand the number to the main view model,
 * and the window then closes when the settings' IsEnabled flag is false. The window position is
 * restored from settings on load and written back on closing.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaction logic for SpeedCallView.xaml
    /// </summary>
    public partial class SpeedCallView : Window
    {
        private static readonly Logger logger = LogManager.GetLogger("SpeedCallView");
        private SpeedCallViewModel model;      
        /// <summary>
        /// WindowPosition is read on load and written on closing; IsEnabled decides whether the
        /// window stays open after a call and stays in the taskbar.
        /// </summary>
        private SpeedCallViewSettings settings;
        /// <summary>
        /// The one speed-call window shared by ShowView; null before the first call and again after
        /// that window closes.
        /// </summary>
        private static SpeedCallView instance;

        public SpeedCallView()
        {
            InitializeComponent();
            // The model field is only filled from DataContext on Loaded, so it stays null until
            // the window has loaded.
            DataContext = new SpeedCallViewModel();
            settings = ConfigurationManager.GetInstance().GetSetting<SpeedCallViewSettings>();
        }


        private void SpeedCallView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (logger.IsTraceEnabled)
            {
                logger.Trace("Loading speed call window...");
            }
            this.FitToScreen(settings.WindowPosition);

            model = DataContext as SpeedCallViewModel;
            model.Initialize();
            // Attached after Initialize, so a notification raised during Initialize reaches no
            // handler here.
            model.ViewNotified += ModelOnViewNotified;
        }

        private void ModelOnViewNotified(object sender, ViewNotificationEventArgs args)
        {
            // Only the "Call" key is handled; a Parameter that is not a string becomes null before
            // DoCall gets it.
            if (args.Key == "Call")
            {
                DoCall(args.Parameter as string);
            }
        }

        public static void ShowView()
        {
            if (instance == null)
            {
                instance = new SpeedCallView();
                // A closed WPF window cannot be shown again, so clearing the field lets the next
                // call create a fresh one (the resolver would hand out the closed one).
                instance.Closed += (sender, args) => instance = null;
            }
            instance.ShowInTaskbar = true;
            instance.Show();
            bool wasMinimized = instance.WindowState == WindowState.Minimized;
            if (!instance.settings.IsEnabled)
            {
                // Hides the taskbar entry only after the window has been shown.
                instance.ShowInTaskbar = false;
            }
            instance.Activate();
        }

        private void SpeedCallView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The top-row digit and its keypad twin reach the same slot; for example, D3 and
            // NumPad3 both call the entry whose Order is 3.
            switch(e.Key)
            {
                case Key.Escape:
                    this.Close();
                    break;
                case Key.D0:
                case Key.NumPad0:
                    DoCall(0);
                    break;
                case Key.D1:
                case Key.NumPad1:
                    DoCall(1);
                    break;
                case Key.D2:
                case Key.NumPad2:
                    DoCall(2);
                    break;
                case Key.D3:
                case Key.NumPad3:
                    DoCall(3);
                    break;
                case Key.D4:
                case Key.NumPad4:
                    DoCall(4);
                    break;
                case Key.D5:
                case Key.NumPad5:
                    DoCall(5);
                    break;
                case Key.D6:
                case Key.NumPad6:
                    DoCall(6);
                    break;
                case Key.D7:
                case Key.NumPad7:
                    DoCall(7);
                    break;
                case Key.D8:
                case Key.NumPad8:
                    DoCall(8);
                    break;
                case Key.D9:
                case Key.NumPad9:
                    DoCall(9);
                    break;
                default:
                    // Don't care about this key
                    break;
            }
        }

        private void NumbersListBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var phoneNumber = NumbersListBox.SelectedItem as SpeedCallPhoneNumber;
            if (phoneNumber != null)
            {
                // This goes through this window's model rather than DoCall, so the window stays
                // open even when IsEnabled is false.
                model.StartCall(phoneNumber);
            }
        }

        private void DoCall(int speedCallNumber)
        {
            // With no matching Order nothing happens, and only the first entry with that Order is
            // used.
            var call = model.PhoneNumbers.FirstOrDefault(n => n.Order == speedCallNumber);
            if (call != null)
            {
                DoCall(call.Number);
            }
        }

        private void DoCall(string phoneNumber)
        {
            // The call goes through the main view model from the dependency resolver, not through
            // this window's model.
            DependencyResolver.Resolve<MainViewModel>().StartCall(phoneNumber);
            if (!settings.IsEnabled)
            {
                Close();
            }

        }

        private void SpeedCallView_OnClosing(object sender, CancelEventArgs e)
        {
            // Saves the rendered bounds so that FitToScreen starts from them on the next load.
            settings.WindowPosition = new Rect(Left, Top, ActualWidth, ActualHeight);
        }
    }
}
