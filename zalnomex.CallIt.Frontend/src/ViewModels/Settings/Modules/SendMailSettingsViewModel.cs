/*
 * Backs the settings page for the send-mail module. Initialize loads the stored SendMailSettings
 * into bindable properties, the view edits them, and Save validates them and copies them back into
 * that same settings object. The four hangup and answered/missed flags are not exposed directly.
 * Instead, two string-valued properties, HandleDirection and HandleMissed, each map a pair of
 * flags to one choice. OnValidate enforces required fields only while the module is enabled.
 * SendTestEmail validates the same way, then sends a test message on a thread-pool thread from a
 * fresh settings object built from the current, unsaved values, and reports the outcome in a
 * message box.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
	public class SendMailSettingsViewModel: ValidationViewModelBase
	{
		/// <summary>
		/// Settings instance fetched from ConfigurationManager in Initialize. Save writes into it,
		/// so Initialize must run before Save, or Save dereferences null.
		/// </summary>
		private SendMailSettings _settings;

		private bool _isEnabled;
		/// <summary>
		/// Backing flags with no properties of their own. The view reaches them only through
		/// HandleDirection, while Initialize, Save and SendTestEmail read or write the fields
		/// directly.
		/// </summary>
		private bool _handleCallerHangup, _handleAgentHangup;
		/// <summary>
		/// Backing flags reached by the view only through HandleMissed, and read or written
		/// directly by Initialize, Save and SendTestEmail.
		/// </summary>
		private bool _handleAnswered, _handleMissed;
		private bool _handleOnlyCallsWithMessageOnAnswerMachine;
		private bool _markAsImportantIfCallIsAnsweredByAnswerMachine;
		private string _to, _from, _subject, _body;
		private string _smtpHost;
		private int _smtpPort;
		private SmtpSecurity _smtpSecurity;
		private bool _isAuthenticationRequired;
		private string _username, _password;

		/// <summary>
		/// Leaves every field at its default value; real values appear only after Initialize.
		/// </summary>
		public SendMailSettingsViewModel()
		{

		}

		#region Properties

		public bool IsEnabled
		{
			get { return _isEnabled; }

			set
			{
				if (value != _isEnabled)
				{
					_isEnabled = value;
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		public bool MarkAsImportantIfCallIsAnsweredByAnswerMachine
		{
			get { return _markAsImportantIfCallIsAnsweredByAnswerMachine; }

			set
			{
				if (value != _markAsImportantIfCallIsAnsweredByAnswerMachine)
				{
					_markAsImportantIfCallIsAnsweredByAnswerMachine = value;
					OnPropertyChanged("MarkAsImportantIfCallIsAnsweredByAnswerMachine");
				}
			}
		}

		/// <summary>
		/// Folds the two hangup flags into one choice. Caller-hangup alone reports Callee and
		/// agent-hangup alone reports Caller. Both set, or neither set, reports Both, so a stored
		/// pair of false flags reads as Both until the setter runs.
		/// </summary>
		public string HandleDirection
		{
			get
			{
				if (_handleCallerHangup)
				{
					if (_handleAgentHangup) return DirectionValues.Both.ToString();
				}

				if (_handleCallerHangup) return DirectionValues.Callee.ToString();
				if (_handleAgentHangup) return DirectionValues.Caller.ToString();

				return DirectionValues.Both.ToString();
			}

			set
			{
				// Null and any unrecognized string leave both flags untouched. The case labels
				// require DirectionValues members to be string constants.
				switch (value)
				{
					case null:
						break;

					case DirectionValues.Both:
						_handleCallerHangup = true;
						_handleAgentHangup = true;

						break;

					case DirectionValues.Callee:
						_handleCallerHangup = true;
						_handleAgentHangup = false;

						break;

					case DirectionValues.Caller:
						_handleCallerHangup = false;
						_handleAgentHangup = true;

						break;
				}

				// Raised on every set, even when the value was ignored or the flags did not
				// change.
				OnPropertyChanged("HandleDirection");
			}
		}

		/// <summary>
		/// Folds the answered and missed flags the same way as HandleDirection. The combined case
		/// returns DirectionValues.Both, which the setter also matches, so a value read and written
		/// back round-trips. Neither flag set also reads as Both.
		/// </summary>
		public string HandleMissed
		{
			get
			{
				if (_handleMissed)
				{
					if (_handleAnswered) return DirectionValues.Both.ToString();
				}

				if (_handleMissed) return MissedValues.Missed.ToString();
				if (_handleAnswered) return MissedValues.Answered.ToString();

				return DirectionValues.Both.ToString();
			}

			set
			{
				switch (value)
				{
					// Null or an unknown value keeps the current flags, yet the notification below
					// still fires.
					case null:
						break;

					case DirectionValues.Both:
						_handleAnswered = true;
						_handleMissed = true;

						break;

					case MissedValues.Missed:
						_handleAnswered = false;
						_handleMissed = true;

						break;

					case MissedValues.Answered:
						_handleAnswered = true;
						_handleMissed = false;

						break;
				}

				OnPropertyChanged("HandleMissed");
			}
		}

		public bool HandleOnlyCallsWithMessageOnAnswerMachine
		{
			get { return _handleOnlyCallsWithMessageOnAnswerMachine; }

			set
			{
				if (value != _handleOnlyCallsWithMessageOnAnswerMachine)
				{
					_handleOnlyCallsWithMessageOnAnswerMachine = value;
					OnPropertyChanged("HandleOnlyCallsWithMessageOnAnswerMachine");
				}
			}
		}

		public string To
		{
			get { return _to; }

			set
			{
				if (value != _to)
				{
					_to = value;
					OnPropertyChanged("To");
				}
			}
		}

		public string From
		{
			get { return _from; }

			set
			{
				if (value != _from)
				{
					_from = value;
					OnPropertyChanged("From");
				}
			}
		}

		public string Subject
		{
			get { return _subject; }

			set
			{
				if (value != _subject)
				{
					_subject = value;
					OnPropertyChanged("Subject");
				}
			}
		}

		public string Body
		{
			get { return _body; }

			set
			{
				if (value != _body)
				{
					_body = value;
					OnPropertyChanged("Body");
				}
			}
		}

		public string SmtpHost
		{
			get { return _smtpHost; }

			set
			{
				if (value != _smtpHost)
				{
					_smtpHost = value;
					OnPropertyChanged("SmtpHost");
				}
			}
		}

		public int SmtpPort
		{
			get { return _smtpPort; }

			set
			{
				if (value != _smtpPort)
				{
					_smtpPort = value;
					OnPropertyChanged("SmtpPort");
				}
			}
		}

		public SmtpSecurity SmtpSecurity
		{
			get { return _smtpSecurity; }

			set
			{
				if (value != _smtpSecurity)
				{
					_smtpSecurity = value;
					OnPropertyChanged("SmtpSecurity");
				}
			}
		}

		public bool IsAuthenticationRequired
		{
			get { return _isAuthenticationRequired; }

			set
			{
				if (value != _isAuthenticationRequired)
				{
					_isAuthenticationRequired = value;
					OnPropertyChanged("IsAuthenticationRequired");
				}
			}
		}

		public string Username
		{
			get { return _username; }

			set
			{
				if (value != _username)
				{
					_username = value;
					OnPropertyChanged("Username");
				}
			}
		}

		public string Password
		{
			get { return _password; }

			set
			{
				if (value != _password)
				{
					_password = value;
					OnPropertyChanged("Password");
				}
			}
		}

		#endregion

		/// <summary>
		/// Loads the stored settings. The flag pairs are assigned to fields, bypassing
		/// HandleDirection and HandleMissed, so no change notification is raised for those two. The
		/// other values go through their setters and notify only when they differ from the current
		/// value.
		/// </summary>
		public override void Initialize()
		{
			_settings = ConfigurationManager.Current.GetSetting<SendMailSettings>();

			IsEnabled = _settings.IsEnabled;

			_handleCallerHangup = _settings.HandleCallerHangup;
			_handleAgentHangup = _settings.HandleAgentHangup;

			_handleAnswered = _settings.HandleAnswered;
			_handleMissed = _settings.HandleMissed;

			HandleOnlyCallsWithMessageOnAnswerMachine = _settings.HandleOnlyCallsWithMessageOnAnswerMachine;
			MarkAsImportantIfCallIsAnsweredByAnswerMachine = _settings.MarkAsImportantIfCallIsAnsweredByAnswerMachine;

			To = _settings.To;
			From = _settings.From;
			Subject = _settings.Subject;
			Body = _settings.Body;

			SmtpHost = _settings.Host;
			SmtpPort = _settings.Port;
			SmtpSecurity = _settings.Security;
			IsAuthenticationRequired = _settings.IsAuthenticationRequired;
			Username = _settings.Username;
			Password = _settings.Password;
		}

		protected override void OnValidate()
		{
			// When the module is disabled no field is required, so a disabled module can be saved
			// with empty addresses and host.
			if (!_isEnabled) return;

			// Each check uses IsNullOrEmpty, so a value made only of spaces passes. Body and
			// SmtpPort are never checked.
			if (String.IsNullOrEmpty(_from))
			{
				const string propertyName = "From";
				LocString error = new LocString();

				error.Key = "Module_SendMail_Settings_Error_MissingFrom";
				error.DefaultText = "Please enter a sender address.";
				error.Text = "Please enter a sender address.";

				AddValidationError(propertyName, error);
			}

			if (String.IsNullOrEmpty(_to))
			{
				const string propertyName = "To";
				LocString error = new LocString();

				error.Key = "Module_SendMail_Settings_Error_MissingTo";
				error.DefaultText = "Please enter at least one recipient address.";
				error.Text = "Please enter at least one recipient address.";

				AddValidationError(propertyName, error);
			}

			if (String.IsNullOrEmpty(_subject))
			{
				const string propertyName = "Subject";
				LocString error = new LocString();

				error.Key = "Module_SendMail_Settings_Error_MissingSubject";
				error.DefaultText = "Please enter a subject.";
				error.Text = "Please enter a subject.";

				AddValidationError(propertyName, error);
			}

			if (String.IsNullOrEmpty(_smtpHost))
			{
				const string propertyName = "SmtpHost";
				LocString error = new LocString();

				error.Key = "Module_SendMail_Settings_Error_MissingSmtpServer";
				error.DefaultText = "Please enter the SMTP server.";
				error.Text = "Please enter the SMTP server.";

				AddValidationError(propertyName, error);
			}

			// Credentials are required only when authentication is enabled; otherwise empty values
			// are kept and saved as they are.
			if (_isAuthenticationRequired)
			{
				if (String.IsNullOrEmpty(_username))
				{
					const string propertyName = "Username";
					LocString error = new LocString();

					error.Key = "Module_SendMail_Settings_Error_MissingUsername";
					error.DefaultText = "Please enter the user name.";
					error.Text = "Please enter the user name.";

					AddValidationError(propertyName, error);
				}

				if (String.IsNullOrEmpty(_password))
				{
					const string propertyName = "Password";
					LocString error = new LocString();

					error.Key = "Module_SendMail_Settings_Error_MissingPassword";
					error.DefaultText = "Please enter the password.";
					error.Text = "Please enter the password.";

					AddValidationError(propertyName, error);
				}
			}
		}

		/// <summary>
		/// Validate runs OnValidate. If any error exists, the method returns before touching
		/// _settings, so a failed save leaves the fetched instance unchanged. Only that in-memory
		/// object is updated here.
		/// </summary>
		public void Save()
		{
			Validate();
			if (HasValidationErrors) return;

			_settings.IsEnabled = IsEnabled;

			_settings.HandleCallerHangup = _handleCallerHangup;
			_settings.HandleAgentHangup = _handleAgentHangup;

			_settings.HandleAnswered = _handleAnswered;
			_settings.HandleMissed = _handleMissed;

			_settings.HandleOnlyCallsWithMessageOnAnswerMachine = HandleOnlyCallsWithMessageOnAnswerMachine;
			_settings.MarkAsImportantIfCallIsAnsweredByAnswerMachine = MarkAsImportantIfCallIsAnsweredByAnswerMachine;

			_settings.To = To;
			_settings.From = From;
			_settings.Subject = Subject;
			_settings.Body = Body;

			_settings.Host = SmtpHost;
			_settings.Port = SmtpPort;
			_settings.Security = SmtpSecurity;
			_settings.IsAuthenticationRequired = IsAuthenticationRequired;
			_settings.Username = Username;
			_settings.Password = Password;
		}

		/// <summary>
		/// Lets the user try the values currently shown without saving them. Validation failures
		/// are reported synchronously, and the send itself runs on a thread-pool thread.
		/// </summary>
		public void SendTestEmail()
		{
			Validate();
			if (HasValidationErrors)
			{
				LocString error = new LocString();

				error.Key = "Module_SendMail_Settings_SendEmail_Test_Error";
				error.DefaultText = "The test e-mail cannot be sent:\r\n{0}";
				error.Text = "The test e-mail cannot be sent:\r\n{0}";

				// Each validation message goes on its own line, and the joined text fills the {0}
				// placeholder. For example, a missing From and Subject yields two lines under the
				// heading.
				string message = error.Format(String.Join(Environment.NewLine, ValidationErrors.Select(d => d.Message)));

				LocString caption = new LocString();

				caption.Key = "Module_SendMail_Settings_SendEmail_Test";
				caption.DefaultText = "Test e-mail";
				caption.Text = "Test e-mail";

				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			LocString activityText = new LocString();

			activityText.Key = "Module_SendMail_Activity_TestValidation_Start";
			activityText.DefaultText = "Sending test e-mail...";
			activityText.Text = "Sending test e-mail...";

			// Created on the calling thread before the work item is queued, and completed in the
			// finally block whether sending succeeds or throws.
			Shared.Activities.Activity activity = new Shared.Activities.Activity("SendMail", activityText);

			ThreadPool.QueueUserWorkItem(delegate(object item)
				{
					SendMailModule module = new SendMailModule();
					// A new settings object rather than _settings, so the test uses the current
					// values without altering what Initialize loaded or Save last wrote.
					SendMailSettings settings = new SendMailSettings();

					settings.IsEnabled = IsEnabled;

					settings.HandleCallerHangup = _handleCallerHangup;
					settings.HandleAgentHangup = _handleAgentHangup;

					settings.HandleAnswered = _handleAnswered;
					settings.HandleMissed = _handleMissed;

					settings.HandleOnlyCallsWithMessageOnAnswerMachine = HandleOnlyCallsWithMessageOnAnswerMachine;
					settings.MarkAsImportantIfCallIsAnsweredByAnswerMachine = MarkAsImportantIfCallIsAnsweredByAnswerMachine;

					settings.To = To;
					settings.From = From;
					settings.Subject = Subject;
					settings.Body = Body;

					settings.Host = SmtpHost;
					settings.Port = SmtpPort;
					settings.Security = SmtpSecurity;
					settings.IsAuthenticationRequired = IsAuthenticationRequired;
					settings.Username = Username;
					settings.Password = Password;

					// Any exception from sending is caught and its Message shown, so a failure
					// does not escape the work item.
					try
					{
						module.SendTestEmail(settings);

						LocString success = new LocString();

						success.Key = "Module_SendMail_Settings_SendEmail_Test_Success";
						success.DefaultText = "The test e-mail has been sent.";
						success.Text = "The test e-mail has been sent.";

						// LocString converts implicitly to string here, as it does for the caption
						// argument below.
						string message = success;

						LocString caption = new LocString();

						caption.Key = "Module_SendMail_Settings_SendEmail_Test";
						caption.DefaultText = "Test e-mail";
						caption.Text = "Test e-mail";

						MessageBox.Show(message, caption);
					}

					catch (Exception ex)
					{
						LocString failed = new LocString();

						failed.Key = "Module_SendMail_Settings_SendEmail_Test_Failed";
						failed.DefaultText = "The test e-mail could not be sent:\r\n{0}";
						failed.Text = "The test e-mail could not be sent:\r\n{0}";

						string message = failed.Format(ex.Message);

						LocString caption = new LocString();

						caption.Key = "Common_Error";
						caption.DefaultText = "Error";
						caption.Text = "Error";

						MessageBox.Show(message, caption);
					}

					finally
					{
						// Runs after either message box returns, so the activity stays open while
						// the result is displayed.
						activity.Complete();
					}
				});
		}
	}
}
