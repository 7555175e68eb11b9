/*
 * Runs the incoming-call popup window. It takes its view model from the dependency resolver and
 * listens for two named view notifications that bring the window forward. It mirrors view model
 * property changes into visual states, contact text visibility and the contact photo. Closing is
 * turned into hiding after notes are saved, so the same instance is reused for later calls. A
 * dispatcher timer hides the window after the configured timeout, and a flag under one lock object
 * stops the timer and close button from acting while the window is closing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using NLog;

using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels;
using zalnomex.CallIt.Shared;


namespace zalnomex.CallIt.Frontend.Views
{
    public partial class IncommingCallsView
    {
        #region Constructors ...
        static IncommingCallsView() {
            logger = LogManager.GetLogger(nameof(IncommingCallsView));
        }

        public IncommingCallsView()
        {
            InitializeComponent();
            // The view model is only stored in the viewModel field when Initialize runs, so the
            // handlers that use viewModel need Initialize to be called first.
            this.DataContext = DependencyResolver.Resolve<IncommingCallsViewModel>();
            // Both notifications end in ShowView. ShowNotification passes true, so that window is
            // not auto-hidden, while IncommingCall allows auto-hide.
            Notification.Bind(this, "ShowNotification", this.ShowNotification_OnNotified);
            Notification.Bind(this, "IncommingCall", this.IncommingCall_OnNotified);
            this.lockObject = new object();
            this.autoHideTimer = new DispatcherTimer();
            this.autoHideTimer.Tick += this.AutoHideTimerOnTick;
        }
        #endregion
        #region Declaration of fields ...
        private static readonly Logger logger;

        private readonly DispatcherTimer autoHideTimer;
        private readonly object lockObject;
        /// <summary>
        /// The Closing and Closed handlers set this flag and ShowView clears it. While it is set,
        /// the timer tick and the close button do nothing.
        /// </summary>
        private bool isClosing;

        private IncommingCallsViewModel viewModel;
        #endregion
        #region Initialization ...

        public void Initialize()
        {
            this.viewModel = this.DataContext as IncommingCallsViewModel;
            // Subscribing before the view model's Initialize lets State or CurrentCallContact
            // changes raised during initialization reach the view.
            this.viewModel.PropertyChanged += this.ModelOnPropertyChanged;
            this.viewModel.Initialize();
        }
        #endregion
        #region Event-Handler ...

        private void AutoHideTimerOnTick(object sender, EventArgs args)
        {
            lock(this.lockObject) {
                if(this.isClosing) {
                    return ;
                }

                // Stopping here makes the timer one-shot, and each ShowView starts it again for
                // one period.
                this.autoHideTimer.Stop();
                this.Hide();
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e) {
            lock(this.lockObject) {
                if(this.isClosing) {
                    return ;
                }

                // Close raises Closing, which cancels the close and hides the window instead.
                this.Close();
            }
        }

        private void IncommingCallsView_OnClosed(object sender, EventArgs e) {
            lock(this.lockObject) {
                this.isClosing = true;
            }
        }

        private void IncommingCallsView_OnClosing(object sender, CancelEventArgs e)
        {
            lock(this.lockObject) {
                this.isClosing = true;
                this.autoHideTimer.Stop();

                this.viewModel.SaveNotes();

                // Cancelling keeps the window alive for the next ShowView, and Hide stands in for
                // the close. isClosing stays true until ShowView clears it.
                e.Cancel = true;
                this.Hide();
            }
        }

        private void IncommingCallsView_OnLoaded(
                object sender, RoutedEventArgs e) =>
            VisualStateManager.GoToState(this.LayoutRoot, "Expanded", true);

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A State change only switches the visual state, while a contact change updates both
            // the text visibility and the photo.
            if(args.PropertyName == nameof(this.viewModel.State))
            {
                this.OnStateChanged();
                return ;
            }
            
            if(args.PropertyName == nameof(this.viewModel.CurrentCallContact)) {
                this.OnCurrentCallContactChanged();
                this.OnCurrentContactPhotoChanged();
            }
        }

        private void IncommingCall_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            this.ShowView();
        }

        private void PickupButton_OnClick(object sender, RoutedEventArgs e) {
            if(this.viewModel.CanPickupCall) {
                this.viewModel.PickupCall();
            }
        }

        private void RejectButton_OnClick(object sender, RoutedEventArgs e) {
            if(this.viewModel.CanRejectCall()) {
                this.viewModel.RejectCall();
            }
        }

        private void OnCurrentContactPhotoChanged()
        {
            // A null contact, a null photo or a zero-length array collapses the image instead of
            // decoding it.
            if(this.viewModel.CurrentCallContact != null && this.viewModel.CurrentCallContact.Photo != null && this.viewModel.CurrentCallContact.Photo.Length > 0)
            {
                var stream = new MemoryStream(this.viewModel.CurrentCallContact.Photo);
                var image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();

                this.ContactPhoto.Source = image;
                this.ContactPhoto.Visibility = Visibility.Visible;
                return ;
            }

            this.ContactPhoto.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The view model's State value is used directly as a visual state name on LayoutRoot.
        /// </summary>
        private void OnStateChanged() =>
            VisualStateManager.GoToState(this.LayoutRoot, this.viewModel.State, true);
        #endregion
        #region Notification ...

        public void ShowView(bool disableAutomaticHidding = false)
        {
            logger.Trace("Showing incomming call view ...");

            lock(this.lockObject) {
                this.isClosing = false;
                // Setting Topmost around Show and Activate brings the window in front once without
                // keeping it pinned above other windows.
                this.Topmost = true;

                this.UpdateLayout();

                this.Show();
                this.Activate();

                this.Topmost = false;

                this.OnStateChanged();
                this.OnCurrentCallContactChanged();

                // Invoking an empty action at Render priority waits until queued work at that
                // priority or higher has been processed, so the window is drawn before the timer
                // starts.
                this.Dispatcher.Invoke(new Action(() => {}), DispatcherPriority.Render);

                // A zero timeout disables auto-hide. For example, with a 30-second timeout the
                // tick hides the window 30 seconds later.
                if(this.viewModel.Settings.AutoHideTimeout != TimeSpan.Zero && disableAutomaticHidding == false) {
                    this.autoHideTimer.Interval = this.viewModel.Settings.AutoHideTimeout;
                    this.autoHideTimer.Start();
                }
            }
        }

        private void ShowNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            this.ShowView(true);
        }
        #endregion
        #region Support methods ...

        private void OnCurrentCallContactChanged()
        {
            // All four contact text elements are shown or collapsed together, depending only on
            // whether a contact is set.
            if(this.viewModel.CurrentCallContact == null)
            {
                this.ContactPrimaryText.Visibility = Visibility.Collapsed;

                this.ContactSecondaryText.Visibility = Visibility.Collapsed;
                this.ContactTertiaryText.Visibility = Visibility.Collapsed;
                this.ContactQuaternaryText.Visibility = Visibility.Collapsed;
                return ;
            }

            this.ContactPrimaryText.Visibility = Visibility.Visible;

            this.ContactSecondaryText.Visibility = Visibility.Visible;
            this.ContactTertiaryText.Visibility = Visibility.Visible;
            this.ContactQuaternaryText.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
