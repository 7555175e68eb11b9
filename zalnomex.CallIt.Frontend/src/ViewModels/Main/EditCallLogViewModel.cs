using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
	/// <summary>
	/// Bearbeiten-Ansicht von Anrufprotokollen.
	/// </summary>
	public class EditCallLogViewModel : ViewModelBase
	{
		#region Fields
		/// <summary>
		/// Der Datenbankdienst
		/// </summary>
		private readonly DataService _dataService;

		#endregion

		public EditCallLogViewModel()
		{
			// The record is loaded through this service, so Save and Delete act on the instance it
			// returned.
			_dataService = new DataService();
		}

		#region Properties

		private CallLog _CallLog;
		/// <summary>
		/// Der Anrufprotokoll.
		/// </summary>
		public CallLog CallLog 
		{
			get { return _CallLog; }
			set
			{
				// Reference comparison: assigning the same instance raises no notification.
				if (value != _CallLog)
				{
					_CallLog = value;
					OnPropertyChanged("CallLog");
				}
			}
		}

		#endregion

		/// <summary>
		/// Bearbeiten-Ansicht wird geschlossen
		/// </summary>
		public void Cancel()
		{
            NotifyView("Close");
            _dataService.Dispose();
		}

		/// <summary>
		/// Anrufprotokoll löschen.
		/// </summary>
		public void Delete()
		{
			LocString messageText = new LocString();
			messageText.SetGermanValue("ConfirmDeleteMessage");
			messageText.SetEnglish("ConfirmDeleteMessage");
			messageText.SetInvariant("ConfirmDeleteMessage");
			var message = (string)messageText;

			LocString captionText = new LocString();
			captionText.SetGermanValue("ConfirmDeleteCaption");
			captionText.SetEnglish("ConfirmDeleteCaption");
			captionText.SetInvariant("ConfirmDeleteCaption");

			var result = ZalnomexMessageBox.Show(message, (string)captionText, MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Only Yes deletes; No or closing the box leaves the record untouched.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // The removal is persisted only by the SaveChanges call that follows.
            this._dataService.DeleteEntity(_CallLog);
            this._dataService.SaveChanges();

            // Deletion reports the same notification as Save, so the view treats both alike.
            this.NotifyView("Emergency");
            this._dataService.Dispose();
		}
		
		/// <summary>
		/// Lade das Anrufprotokoll aus der Datenbank.
		/// </summary>
		/// <param name="callLogId"></param>
		public void LoadCallLog(Guid callLogId)
		{
			// First throws when no record has this id, and CallLog then keeps its previous value.
			CallLog = _dataService.CreateQuery<CallLog>().First(p => p.Id == callLogId);
		}

		/// <summary>
		/// Anrufprotokoll wird gespeichert.
		/// </summary>
		public void Save()
		{
			_dataService.SaveChanges();

            NotifyView("Emergency");
            _dataService.Dispose();
		}
	}
}
