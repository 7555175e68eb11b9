using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	/// <summary>
	/// Interaction logic for EditContactView.xaml
	/// </summary>
	public partial class EditContactView : Window
	{
		private readonly EditContactViewModel _model;
		public EditContactViewModel Model { get { return _model; } }

		public EditContactView()
		{
			InitializeComponent();
			_model = new EditContactViewModel();
			_model.DataService = new DataService();
			// Handlers are attached before Initialize so any notification raised during it reaches
			// this view.
			_model.ViewNotified += ModelOnViewNotified;
			_model.PropertyChanged += ModelOnPropertyChanged;
			_model.Initialize();
			DataContext = _model;
			InitializeImage();
		}

		private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Replacing the whole contact and changing only its photo both refresh the button.
			if (e.PropertyName == "Contact" || e.PropertyName == "Contact.Photo")
			{
				InitializeImage();
			}
		}
		/// <summary>
		/// Shows the contact's photo, or a localized placeholder when the contact or its photo is
		/// null or empty.
		/// </summary>
		private void InitializeImage()
		{
			if (_model.Contact != null && _model.Contact.Photo != null && _model.Contact.Photo.Length > 0)
            {
                MemoryStream ms = new MemoryStream(_model.Contact.Photo);
				BitmapImage bitmap = new BitmapImage();
				bitmap.BeginInit();
				bitmap.StreamSource = ms;
				bitmap.EndInit();
                imageButton.Content = new Image { Source = bitmap, Stretch = Stretch.Uniform };
                return;
			}
			imageButton.Content = new LocString { German = "Kein Bild", English = "No image", DefaultText = "No image" };
		}

		private void ModelOnViewNotified(object sender, ViewNotificationEventArgs viewNotificationEventArgs)
		{
			// DialogResult can only be set on a window opened with ShowDialog, so WPF throws
			// otherwise.
			if(viewNotificationEventArgs.Key == "SaveContact")
			{
                DialogResult = true;
				Close();
			}
			if(viewNotificationEventArgs.Key == "CancelContact")
			{
				Close();
			}
		}

		private void EditContactView_OnLoaded(object sender, RoutedEventArgs e)
		{
		}

        public void LoadContact(Guid contactId)
		{
			Model.LoadContact(contactId);
		}

		public void CreateContact()
		{
			Model.New();
		}

        public void CreateContact(string number, PhoneNumberType numberType)
        {
            Model.CreateContact(number, numberType);
        }

		private void CallLogsGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			CallLog callLog = null;
			var element = e.OriginalSource as FrameworkElement;
			if (element != null)
			{
				var cell = element.ParentOfType<GridViewCell>();
				if (cell != null) callLog = cell.DataContext as CallLog;

				// The row lookup runs after the cell lookup, so the row's item wins. Clicks
				// outside any row stay unhandled.
				var row = element.ParentOfType<GridViewRow>();
				if (row != null) callLog = row.DataContext as CallLog;
			}
			if (callLog == null) return;

			e.Handled = true;
			Model.OpenCallLogEntry(callLog);
		}

		private void ImageButton_OnClick(object sender, RoutedEventArgs e)
		{
            // The button toggles: with a photo present a click removes it, otherwise it offers a
            // file.
            if (DeleteImage())
            {
                Model.SetPhoto(Model.Contact, null);
                return;
			}

			var dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.CheckPathExists = true;
			dialog.CheckFileExists = true;
			var filter = new LocString
			{
				German = "Bilder|*.jpg;*.jpeg;*.png;*.bmp",
				English = "Images|*.jpg;*.jpeg;*.png;*.bmp",
				DefaultText = "Images|*.jpg;*.jpeg;*.png;*.bmp"
			};
			dialog.Filter = filter.ToString();

			bool? result = dialog.ShowDialog();
			// A cancelled dialog returns false or null, and the photo is left unchanged.
			if (result == null || result == false) return;

			// The bytes are stored as read, with no check that they decode as an image.
			byte[] data = File.ReadAllBytes(dialog.FileName);
			Model.SetPhoto(Model.Contact, data);
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Model.Cancel();
        }

        private bool DeleteImage()
        {
            return Model.Contact != null && Model.Contact.Photo != null && Model.Contact.Photo.Length > 0;
        }
	}
}
