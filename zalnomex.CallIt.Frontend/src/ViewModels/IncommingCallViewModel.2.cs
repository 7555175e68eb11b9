/*
 * Holds the state of one incoming call for data binding, together with the Call object it wraps
 * and an optional call-log Guid. The Boolean, Date and text setters store a value only when it
 * differs from the current one, and then raise a change event through the base class's
 * expression-based OnPropertyChanged. Call and CallLogId are stored without any event.
 * DateAsString is computed from the date field on each read.
 */
using System;
using System.Windows;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels
{
    public class IncommingCallViewModel : DataObject
    {
        private bool _isAnswered;
        private DateTime _date;
        private string _from;
        private string _to;
        private bool _isNew;
        private bool _isMissed;
        private string _notes;
        private Call _call;
        private Guid? _callLogId;

        public IncommingCallViewModel()
        {
            // Starts every instance with a fresh Call, so Call is non-null unless a caller later
            // assigns null.
            this.Call = new Call();
        }

        public Call Call
        {
            get
            {
                return _call;
            }

            // No change event is raised, so bindings to Call keep showing the old object until
            // they are queried again.
            set
            {
                _call = value;
            }
        }

        public bool IsAnswered
        {
            get { return _isAnswered; }
            set
            {
                // Assigning the current value returns early, so listeners see no event for it.
                if (value == _isAnswered) return;
                _isAnswered = value;
                base.OnPropertyChanged(() => IsAnswered);
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                // The static Equals compares the DateTime values, so setting the same date raises
                // no event.
                if (!Equals(value, _date))
                {
                    _date = value;
                    base.OnPropertyChanged(() => Date);
                }
            }
        }

        public String DateAsString
        {
            // Uses the current culture's default format. Only Date is announced when the date
            // changes, so this text refreshes only when it is read again.
            get { return _date.ToString(); }
        }

        public string From
        {
            get
            {
                return _from;
            }
            set
            {
                // Compares string contents: null to null raises nothing, but null to "" raises an
                // event.
                if (!Equals(value, _from))
                {
                    _from = value;
                    OnPropertyChanged(() => From);
                }
            }
        }

        public string To
        {
            get
            {
                return _to;
            }
            set
            {
                if (!Equals(value, _to))
                {
                    _to = value;
                    OnPropertyChanged(() => To);
                }
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if (value == _isNew) return;
                _isNew = value;
                base.OnPropertyChanged(() => IsNew);
            }
        }

        public bool IsMissed
        {
            get { return _isMissed; }
            set
            {
                if (value == _isMissed) return;
                _isMissed = value;
                base.OnPropertyChanged(() => IsMissed);
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (!Equals(value, _notes))
                {
                    _notes = value;
                    OnPropertyChanged(() => Notes);
                }
            }
        }

        public Guid? CallLogId
        {
            get
            {
                return _callLogId;
            }

            // Like Call, this setter raises no change event.
            set
            {
                _callLogId = value;
            }
        }
    }
}
