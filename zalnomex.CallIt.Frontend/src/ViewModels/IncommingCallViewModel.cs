/*
 * Holds the display state of one incoming call for data binding. Most setters store the value and
 * raise a change notification through the base class only when the new value differs, so bound
 * views get no redundant events. Call, CallLogId and the IsRinging, IsBusy and IsEnded flags are
 * stored without raising any notification.
 */
using System;
using System.ComponentModel;
using zalnomex.CallIt.Device.Controller;

namespace zalnomex.CallIt.Frontend.ViewModels
{
    public class IncommingCallViewModel : Components.Mvvm.DataObject
    {

		private Boolean _isAnswered = false;

		/// <summary>
		/// A parameterless DateTime is DateTime.MinValue, so Date starts at the earliest
		/// representable moment.
		/// </summary>
		private DateTime _Date = new DateTime();

		private String _From;

		private String _To;
		
		private Boolean _IsNew;

		private Boolean _IsMissed;

		private String _Notes;

		private Device.Controller.Call _Call;

		private Guid? _CallLogId;

		public IncommingCallViewModel()
		{
			// Creates an empty Call so that Call is not null until it is replaced.
			this.Call = new Call();
		}

		public Device.Controller.Call Call
		{
			get { return this._Call; }
			set { this._Call = value; }
		}

		public Boolean IsAnswered
		{
			get { return this._isAnswered; }
			set
			{
				if (value != _isAnswered)
				{
					_isAnswered = value;
					OnPropertyChanged("IsAnswered");
				}
			}
		}


		public DateTime Date
		{
			get { return this._Date; }
			set
			{
				if (value != _Date)
				{
					_Date = value;
					OnPropertyChanged("Date");
				}
			}
		}

		/// <summary>
		/// Formatted on each read with the current culture's default format, and no notification is
		/// raised under this name.
		/// </summary>
		public String DateAsString
		{
			get { return this._Date.ToString(); }
		}

		public String From
		{
			get { return this._From; }
			set
			{
				// For strings, != compares contents, so assigning an equal string or null over
				// null raises no event.
				if (value != _From)
				{
					_From = value;
					OnPropertyChanged("From");
				}
			}
		}

		public String To
		{
			get { return this._To; }
			set
			{
				if (value != _To)
				{
					_To = value;
					OnPropertyChanged("To");
				}
			}
		}

		public Boolean IsNew
		{
			get { return this._IsNew; }
			set
			{
				if (value != _IsNew)
				{
					_IsNew = value;
					OnPropertyChanged("IsNew");
				}
			}
		}

		public Boolean IsMissed
		{
			get { return this._IsMissed; }
			set
			{
				if (value != _IsMissed)
				{
					_IsMissed = value;
					OnPropertyChanged("IsMissed");
				}
			}
		}

		public String Notes
		{
			get { return this._Notes; }
			set
			{
				if (value != _Notes)
				{
					_Notes = value;
					OnPropertyChanged("Notes");
				}
			}
		}

		public Boolean IsRinging { get; set; }

		public Boolean IsBusy { get; set; }

		public Boolean IsEnded { get; set; }

		public Guid? CallLogId
		{
			get { return this._CallLogId; }
			set { this._CallLogId = value; }
		}

    }
}
