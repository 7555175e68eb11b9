/*
 * Window for adding or editing a contact, driven by an EditContactViewModel that it creates with a
 * DataService adapter. Callers then call LoadContact or a CreateContact overload to give it its
 * input. The view listens to the model: picture changes redraw the image button, SaveSucceeded
 * closes the window with DialogResult true, and Close closes it without one. The image button
 * either clears the picture bytes or loads a chosen file into them. Double-clicking a call log row
 * asks the model to open that log.
 */
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Microsoft.Win32;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaction logic for EditContactView.xaml
	/// This view uses the standard EditContactViewModel for adding and modifying contacts.
    /// </summary>
    public partial class EditContactView : Window
    {
        private readonly EditContactViewModel _model;

		/// <summary>
		/// Creates a new instance of the <see cref="EditContactView"/> class.
		/// </summary>
        public EditContactView()
        {
            InitializeComponent();

            _model = new EditContactViewModel();
            _model.DataAdapter = new DataService(); 

            // Handlers are attached before Initialize, so any PropertyChanged or view notification
            // raised during initialization is already handled.
            _model.ViewNotified += ModelOnViewNotified;
            _model.PropertyChanged += ModelOnPropertyChanged;

            _model.Initialize();

            DataContext = _model;

            // The button content is computed once here because the PropertyChanged handler only
            // reacts to later changes.
            UpdateButtonContent();
        }

		/// <summary>
		/// Gets the view model assigned to this view.
		/// </summary>
		public EditContactViewModel Model
		{
			get { return _model; }
		}

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two names trigger a redraw, so a new ImageData value on the existing
            // Picture is shown only if the model raises one of them.
            if (e.PropertyName == "Picture" || e.PropertyName == "IsImagePlaceholder")
            {
                UpdateButtonContent();
            }
        }

        private void UpdateButtonContent()
        {
            // A picture counts as present only with at least one byte of data. A null picture,
            // null data or an empty array all fall back to the localized placeholder text.
            if (_model.Picture != null && _model.Picture.ImageData != null && _model.Picture.ImageData.Length > 0)
            {
                var ms = new MemoryStream(_model.Picture.ImageData);

                var image = new BitmapImage();

                // StreamSource must be set between BeginInit and EndInit, and EndInit is where the
                // bitmap is created from the stream.
                image.BeginInit();

                image.StreamSource = ms;

                image.EndInit();

                // Uniform stretch fits the image inside the button while keeping its aspect ratio.
                imageButton.Content = new Image
                {
                    Source = image,
                    Stretch = Stretch.Uniform
                };

                return;
            }

            imageButton.Content = LocString.GetString("EditContact.LoadImagePlaceholder");
        }

        private void ModelOnViewNotified(object sender, ViewNotificationEventArgs viewNotificationEventArgs)
        {
            // Both checks run in turn, so each notification type is handled independently of the
            // other.
            if (viewNotificationEventArgs.NotificationType == ViewNotificationType.SaveSucceeded)
            {
                DialogResult = true;

                Close();
            }

            if (viewNotificationEventArgs.NotificationType == ViewNotificationType.Close)
            {
                Close();
            }
        }

        private void EditContactView_OnLoaded(object sender, RoutedEventArgs e)
        {}

        /// <summary>
        /// Loads a specific contact from backend and sets it as input object.
        /// </summary>
        /// <param name="contactId">Contact id to load</param>
        public void LoadContact(Guid contactId)
        {
            _model.Load(contactId);
        }

        /// <summary>
        /// Create a new contact as input object
        /// </summary>
        public void CreateContact()
        {
            _model.New();
        }

		/// <summary>
		/// Creates a new contact for the specified phone number.
		/// </summary>
		/// <param name="number">Phone number of the new contact</param>
		/// <param name="numberType">Type of the phone number</param>
		public void CreateContact(string number, PhoneNumberType numberType)
        {
            _model.CreateContact(number, numberType);
        }

        private void CallLogsGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CallLog callLog = null;

            var originalSource = e.OriginalSource as FrameworkElement;

            if (originalSource != null)
            {
                var cell = originalSource.ParentOfType<GridViewCell>();

                if (cell != null)
                {
                    callLog = cell.ParentRow.Item as CallLog;
                }

                // The row lookup runs after the cell lookup, so when both are found the row's item
                // wins. The cell result matters only when no GridViewRow ancestor exists.
                var row = originalSource.ParentOfType<GridViewRow>();

                if (row != null)
                {
                    callLog = row.Item as CallLog;
                }
            }

            // A double-click that does not resolve to a CallLog item is left unhandled and passes
            // on.
            if (callLog == null)
            {
                return;
            }

            e.Handled = true;

            _model.OpenLog(callLog);
        }

        private void ImageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // When the model reports a placeholder image, the button clears the picture bytes
            // instead of opening the file dialog.
            if (_model.IsImagePlaceholder)
            {
                _model.Picture.ImageData = null;

                return;
            }

            var fileDialog = new OpenFileDialog();

            fileDialog.CheckFileExists = true;

            fileDialog.CheckPathExists = true;

            fileDialog.Filter = LocString.GetString("EditContact.ImageDialogFilter");

            var success = fileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true loads the file. The
            // file's whole contents then become the picture bytes.
            if (success.HasValue && success.Value)
            {
                var bytes = File.ReadAllBytes(fileDialog.FileName);

                _model.Picture.ImageData = bytes;
            }
        }
    }
}
