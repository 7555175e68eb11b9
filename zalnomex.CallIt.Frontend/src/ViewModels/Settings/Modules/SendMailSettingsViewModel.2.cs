/*
 * Lets the user edit, check and try out the e-mail notification settings that are stored as a
 * SendMailSettings object. Initialize fetches that object from Core and copies its values into the
 * view model's fields, and the bound properties then raise change notifications as the user edits
 * them. OnValidate requires the sender, recipient, subject and host fields, plus the credentials
 * when authentication is on, but only while sending is enabled. Save validates and then writes
 * every value back into the object fetched by Initialize, so Initialize must run first.
 * SendTestEmail validates, copies the current values into a separate settings object and enqueues
 * it for sending on a thread-pool thread.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Localization;
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
  /// <summary>
  /// Keeps one field per SendMailSettings value. The call-direction and missed-call choices are
  /// each held as two flags behind a single string property.
  /// </summary>
  public class SendMailSettingsViewModel : ValidationViewModelBase
  {
    /// <summary>
    /// Set only by Initialize. Save writes into this same object in place, while the test e-mail
    /// builds its own copy and leaves this one alone.
    /// </summary>
    private SendMailSettings _Model;
    private bool _IsEnabled;
    private bool _MarkAsImportantIfCallIsAnsweredByAnswerMachine;
    /// <summary>
    /// These four flags hold the two three-way choices. The UI reaches them only through
    /// HandleDirection and HandleMissed, while Initialize, Save and the test e-mail read and write
    /// them directly.
    /// </summary>
    private bool _HandleDirectionIsIncoming;
    private bool _HandleDirectionIsOutgoing;
    private bool _HandleMissedIsNotOccupied;
    private bool _HandleMissedIsOccupied;
    private bool _HandleOnlyCallsWithMessageOnAnswerMachine;
    private string _To;
    private string _From;
    private string _Subject;
    private string _Body;
    private string _SmtpHost;
    private int _SmtpPort;
    private SmtpSecurity _SmtpSecurity;
    private bool _IsAuthenticationRequired;
    private string _Username;
    private string _Password;

    public SendMailSettingsViewModel()
    {
    }

    public bool IsEnabled
    {
      get { return _IsEnabled; }
      set
      {
        // Skipping equal values means that assigning the current value raises no PropertyChanged
        // event. The other plain setters below follow the same pattern.
        if (value != _IsEnabled)
        {
          _IsEnabled = value;
          OnPropertyChanged("IsEnabled");
        }
      }
    }

    public bool MarkAsImportantIfCallIsAnsweredByAnswerMachine
    {
      get { return _MarkAsImportantIfCallIsAnsweredByAnswerMachine; }
      set
      {
        if (value != _MarkAsImportantIfCallIsAnsweredByAnswerMachine)
        {
          _MarkAsImportantIfCallIsAnsweredByAnswerMachine = value;
          OnPropertyChanged("MarkAsImportantIfCallIsAnsweredByAnswerMachine");
        }
      }
    }

    /// <summary>
    /// Turns the two direction flags into one of three strings. For example, incoming true and
    /// outgoing false gives "IncomingOnly".
    /// </summary>
    public string HandleDirection
    {
      get
      {
        if (_HandleDirectionIsIncoming && _HandleDirectionIsOutgoing)
          return "Both";
        else if (_HandleDirectionIsIncoming)
          return "IncomingOnly";
        else if (_HandleDirectionIsOutgoing)
          return "OutgoingOnly";
        // If both flags are false, the property still reports "Both", but the flags stay false and
        // Save stores them that way.
        return "Both";
      }
      set
      {
        // A string that matches none of the cases leaves both flags unchanged. The notification
        // below is raised anyway, since this setter has no equality check.
        switch (value)
        {
          case "Both":
            _HandleDirectionIsIncoming = true;
            _HandleDirectionIsOutgoing = true;
            break;
          case "IncomingOnly":
            _HandleDirectionIsIncoming = true;
            _HandleDirectionIsOutgoing = false;
            break;
          case "OutgoingOnly":
            _HandleDirectionIsIncoming = false;
            _HandleDirectionIsOutgoing = true;
            break;
        }
        OnPropertyChanged("HandleDirection");
      }
    }

    /// <summary>
    /// Works like HandleDirection, mapping the not-occupied and occupied flags to "Both",
    /// "NotOccupied" or "Occupied".
    /// </summary>
    public string HandleMissed
    {
      get
      {
        if (_HandleMissedIsNotOccupied && _HandleMissedIsOccupied)
          return "Both";
        else if (_HandleMissedIsNotOccupied)
          return "NotOccupied";
        else if (_HandleMissedIsOccupied)
          return "Occupied";
        // If both flags are false, the property reports "Both" while the stored flags remain
        // false.
        return "Both";
      }
      set
      {
        // An unknown string leaves the flags as they are, but HandleMissed still raises its
        // notification.
        switch (value)
        {
          case "Both":
            _HandleMissedIsNotOccupied = true;
            _HandleMissedIsOccupied = true;
            break;
          case "NotOccupied":
            _HandleMissedIsNotOccupied = true;
            _HandleMissedIsOccupied = false;
            break;
          case "Occupied":
            _HandleMissedIsNotOccupied = false;
            _HandleMissedIsOccupied = true;
            break;
        }
        OnPropertyChanged("HandleMissed");
      }
    }

    public bool HandleOnlyCallsWithMessageOnAnswerMachine
    {
      get { return _HandleOnlyCallsWithMessageOnAnswerMachine; }
      set
      {
        if (value != _HandleOnlyCallsWithMessageOnAnswerMachine)
        {
          _HandleOnlyCallsWithMessageOnAnswerMachine = value;
          OnPropertyChanged("HandleOnlyCallsWithMessageOnAnswerMachine");
        }
      }
    }

    public string To
    {
      get { return _To; }
      set
      {
        if (value != _To)
        {
          _To = value;
          OnPropertyChanged("To");
        }
      }
    }

    public string From
    {
      get { return _From; }
      set
      {
        if (value != _From)
        {
          _From = value;
          OnPropertyChanged("From");
        }
      }
    }

    public string Subject
    {
      get { return _Subject; }
      set
      {
        if (value != _Subject)
        {
          _Subject = value;
          OnPropertyChanged("Subject");
        }
      }
    }

    public string Body
    {
      get { return _Body; }
      set
      {
        if (value != _Body)
        {
          _Body = value;
          OnPropertyChanged("Body");
        }
      }
    }

    public string SmtpHost
    {
      get { return _SmtpHost; }
      set
      {
        if (value != _SmtpHost)
        {
          _SmtpHost = value;
          OnPropertyChanged("SmtpHost");
        }
      }
    }

    /// <summary>
    /// No range is enforced here, and OnValidate does not check the port either.
    /// </summary>
    public int SmtpPort
    {
      get { return _SmtpPort; }
      set
      {
        if (value != _SmtpPort)
        {
          _SmtpPort = value;
          OnPropertyChanged("SmtpPort");
        }
      }
    }

    public SmtpSecurity SmtpSecurity
    {
      get { return _SmtpSecurity; }
      set
      {
        if (value != _SmtpSecurity)
        {
          _SmtpSecurity = value;
          OnPropertyChanged("SmtpSecurity");
        }
      }
    }

    public bool IsAuthenticationRequired
    {
      get { return _IsAuthenticationRequired; }
      set
      {
        if (value != _IsAuthenticationRequired)
        {
          _IsAuthenticationRequired = value;
          OnPropertyChanged("IsAuthenticationRequired");
        }
      }
    }

    public string Username
    {
      get { return _Username; }
      set
      {
        if (value != _Username)
        {
          _Username = value;
          OnPropertyChanged("Username");
        }
      }
    }

    public string Password
    {
      get { return _Password; }
      set
      {
        if (value != _Password)
        {
          _Password = value;
          OnPropertyChanged("Password");
        }
      }
    }

    /// <summary>
    /// Assigning through the public setters raises a notification for each value that differs from
    /// the current one.
    /// </summary>
    public override void Initialize()
    {
      _Model = Core.Instance.GetSetting<SendMailSettings>();
      IsEnabled = _Model.IsEnabled;

      // These flags are assigned straight to the fields, so no HandleDirection or HandleMissed
      // notification is raised while loading.
      _HandleDirectionIsIncoming = _Model.HandleDirectionIsIncoming;
      _HandleDirectionIsOutgoing = _Model.HandleDirectionIsOutgoing;
      _HandleMissedIsNotOccupied = _Model.HandleMissedIsNotOccupied;
      _HandleMissedIsOccupied = _Model.HandleMissedIsOccupied;
      MarkAsImportantIfCallIsAnsweredByAnswerMachine = _Model.MarkAsImportantIfCallIsAnsweredByAnswerMachine;
      HandleOnlyCallsWithMessageOnAnswerMachine = _Model.HandleOnlyCallsWithMessageOnAnswerMachine;
      To = _Model.To;
      From = _Model.From;
      Subject = _Model.Subject;
      Body = _Model.Body;
      SmtpHost = _Model.SmtpHost;
      SmtpPort = _Model.SmtpPort;
      SmtpSecurity = _Model.SmtpSecurity;
      IsAuthenticationRequired = _Model.IsAuthenticationRequired;
      Username = _Model.Username;
      Password = _Model.Password;
    }

    /// <summary>
    /// Returns with no errors while sending is disabled, so a disabled configuration with blank
    /// fields passes validation. Each blank required field gets the same localized error, keyed by
    /// its property name. Body and SmtpPort are never checked.
    /// </summary>
    protected override void OnValidate()
    {
      if (!_IsEnabled)
        return;

      if (string.IsNullOrWhiteSpace(_From))
        AddError(nameof(SendMailSettingsViewModel.From),
          new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
      if (string.IsNullOrWhiteSpace(_To))
        AddError(nameof(SendMailSettingsViewModel.To),
          new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
      if (string.IsNullOrWhiteSpace(_Subject))
        AddError(nameof(SendMailSettingsViewModel.Subject),
          new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
      if (string.IsNullOrWhiteSpace(_SmtpHost))
        AddError(nameof(SendMailSettingsViewModel.SmtpHost),
          new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
      // Username and Password are required only when authentication is switched on. Otherwise they
      // may stay blank.
      if (_IsAuthenticationRequired)
      {
        if (string.IsNullOrWhiteSpace(_Username))
          AddError(nameof(SendMailSettingsViewModel.Username),
            new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
        if (string.IsNullOrWhiteSpace(_Password))
          AddError(nameof(SendMailSettingsViewModel.Password),
            new LocString { Key = "ErrorFieldMustNotBeEmpty", DefaultText = "The field must not be empty.", Text = "The field must not be empty." });
      }
    }

    /// <summary>
    /// If validation fails, Save returns without any message and leaves the errors available
    /// through HasErrors. If it passes, Save only assigns the properties of the object loaded by
    /// Initialize.
    /// </summary>
    public void Save()
    {
      Validate();
      if (HasErrors)
        return;

      _Model.IsEnabled = IsEnabled;
      _Model.HandleDirectionIsIncoming = _HandleDirectionIsIncoming;
      _Model.HandleDirectionIsOutgoing = _HandleDirectionIsOutgoing;
      _Model.HandleMissedIsNotOccupied = _HandleMissedIsNotOccupied;
      _Model.HandleMissedIsOccupied = _HandleMissedIsOccupied;
      _Model.MarkAsImportantIfCallIsAnsweredByAnswerMachine = MarkAsImportantIfCallIsAnsweredByAnswerMachine;
      _Model.HandleOnlyCallsWithMessageOnAnswerMachine = HandleOnlyCallsWithMessageOnAnswerMachine;
      _Model.To = To;
      _Model.From = From;
      _Model.Subject = Subject;
      _Model.Body = Body;
      _Model.SmtpHost = SmtpHost;
      _Model.SmtpPort = SmtpPort;
      _Model.SmtpSecurity = SmtpSecurity;
      _Model.IsAuthenticationRequired = IsAuthenticationRequired;
      _Model.Username = Username;
      _Model.Password = Password;
    }

    /// <summary>
    /// When validation fails, lists every error message, one per line, in a warning box and sends
    /// nothing. Because OnValidate skips its checks while sending is disabled, a test can still go
    /// ahead with empty fields.
    /// </summary>
    public void SendTestEmail()
    {
      Validate();
      if (HasErrors)
      {
        var message = new LocString { Key = "ErrorValidatingInputValues", DefaultText = "Error validating the input values:\n{0}", Text = "Error validating the input values:\n{0}" }
          .Format(string.Join(Environment.NewLine, this.GetErrors().Select(d => d.Message)));
        string title = new LocString { Key = "SendTestEmail", DefaultText = "Send test e-mail", Text = "Send test e-mail" };
        var messageBoxResult = MessageBox.Show(
          message,
          title,
          MessageBoxButton.OK,
          MessageBoxImage.Exclamation);
        return;
      }

      // The activity is created on the calling thread before the work is queued, so it covers the
      // whole test until the worker disposes of it.
      string description = new LocString { Key = "SendTestEmail", DefaultText = "Send test e-mail", Text = "Send test e-mail" };
      Activity activity = new Activity("SendTestEmail", description);

      // Sending runs on a pool thread so the caller is not blocked. The property values are read
      // when the callback runs, not at the moment the method was called.
      ThreadPool.QueueUserWorkItem(state =>
      {
        var sendMailModule = new SendMailModule();
        // A new settings object lets the test use the unsaved edits without changing the stored
        // settings.
        var settings = new SendMailSettings();
        settings.IsEnabled = this.IsEnabled;
        settings.HandleDirectionIsIncoming = this._HandleDirectionIsIncoming;
        settings.HandleDirectionIsOutgoing = this._HandleDirectionIsOutgoing;
        settings.HandleMissedIsNotOccupied = this._HandleMissedIsNotOccupied;
        settings.HandleMissedIsOccupied = this._HandleMissedIsOccupied;
        settings.MarkAsImportantIfCallIsAnsweredByAnswerMachine = this.MarkAsImportantIfCallIsAnsweredByAnswerMachine;
        settings.HandleOnlyCallsWithMessageOnAnswerMachine = this.HandleOnlyCallsWithMessageOnAnswerMachine;
        settings.To = this.To;
        settings.From = this.From;
        settings.Subject = this.Subject;
        settings.Body = this.Body;
        settings.SmtpHost = this.SmtpHost;
        settings.SmtpPort = this.SmtpPort;
        settings.SmtpSecurity = this.SmtpSecurity;
        settings.IsAuthenticationRequired = this.IsAuthenticationRequired;
        settings.Username = this.Username;
        settings.Password = this.Password;

        try
        {
          // Success here only means the message was handed to the module, which is why the text
          // says the e-mail should be sent soon.
          sendMailModule.Enqueue(settings);

          string successText = new LocString { Key = "TestSuccessful", DefaultText = "Test successful. An e-mail should be sent soon.", Text = "Test successful. An e-mail should be sent soon." };
          string successTitle = new LocString { Key = "Success", DefaultText = "Success", Text = "Success" };
          // This box is shown from the pool thread, without an owner window.
          var messageBoxResult = MessageBox.Show(successText, successTitle);
        }
        catch (Exception ex)
        {
          // The full exception text, including its stack trace, is placed into the message.
          var failureText = new LocString { Key = "ErrorSendingEmail", DefaultText = "Error sending the e-mail.\n{0}", Text = "Error sending the e-mail.\n{0}" }
            .Format(ex.ToString());
          string failureTitle = new LocString { Key = "Failed", DefaultText = "Failed", Text = "Failed" };
          var messageBoxResult = MessageBox.Show(failureText, failureTitle);
        }
        finally
        {
          // Runs after both success and failure, so the activity always ends once the test attempt
          // is over.
          activity.Dispose();
        }
      });
    }
  }
}
