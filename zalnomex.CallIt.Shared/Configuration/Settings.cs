// The settings objects kept in the configuration; a new object carries the factory defaults.
namespace zalnomex.CallIt.Configuration
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Globalization;
   using System.Linq;
   using System.Windows;
   using System.Windows.Input;
   using System.Xml.Serialization;

   using Settings;

   public enum PhoneStorageModes
   {
      Database, File
   }

   public enum DeviceConnectionType
   {
      None, TapiDevice, CallItAdmin, CallObserverAdmin, NotAvailable, ClickToLan, Local, Remote, Test, PBX
   }

   public enum ApplicationType
   {
      RunTime, Standard
   }

   /// <summary>Numbered as the Skype user status.</summary>
   public enum SkypeStatus
   {
      Unknown = -1, Offline = 0, Online = 1, Away = 2, NotAvailable = 3, DoNotDisturb = 4, Invisible = 5, LoggedOut = 6, SkypeMe = 7
   }

   [Flags]
   public enum ContactNameDisplayMode
   {
      None = 0, Vorname = 1, Nachname = 2, SON = 4, NSO = 8, Firmengruppe = 16, DatSourceOrderByFirstname = 32, DatSourceOrderBySurname = 64
   }

   public enum QuickCallForwardMode
   {
      Normal, Busy, NoReply
   }

   public enum OutlookDetectionType
   {
      Automatic, ForceAvailable, ForceUnavailable
   }

   public enum SmtpSecurity
   {
      None, SSL, TLS
   }

   public class ApplicationSettings
   {
      public ApplicationSettings()
      {
         IsFirstStart = true;
         Culture = CultureInfo.CurrentUICulture.Name;
         Colors = new ApplicationColors();
      }

      public bool IsFirstStart { get; set; }
      public string LanguageIdentifier { get; set; }
      public string Culture { get; set; }
      public ApplicationColors Colors { get; set; }
   }

   public class ApplicationColors
   {
      public ApplicationColors()
      {
         AccentColor = "SteelBlue";
         MainColor = "White";
         SecondaryColor = "LightGray";
         MarkerColor = "Orange";
         StrongColor = "Black";
         LocalColor = "Green";
         LongDistanceColor = "DarkOrange";
         InternationalColor = "Red";
         TollFreeColor = "Blue";
      }

      public string AccentColor { get; set; }
      public string MainColor { get; set; }
      public string SecondaryColor { get; set; }
      public string MarkerColor { get; set; }
      public string StrongColor { get; set; }
      public string LocalColor { get; set; }
      public string LongDistanceColor { get; set; }
      public string InternationalColor { get; set; }
      public string TollFreeColor { get; set; }
   }

   public class MainViewSettings
   {
      public bool StartMinimized { get; set; }

      [XmlIgnore]
      public Rect Bounds { get; set; }

      [XmlElement("Bounds"), EditorBrowsable(EditorBrowsableState.Never)]
      public string BoundsText
      {
         get { return Bounds.ToString(CultureInfo.InvariantCulture); }
         set { Bounds = Rect.Parse(value); }
      }
   }

   public class DialSettings
   {
      public DialSettings()
      {
         MinimumOutgoingCallNumberLength = 3;
      }

      public int DefaultDevice { get; set; }
      public string DeviceStringUniqueId { get; set; }
      public string DialingCodesArea { get; set; }
      public string DialingCodesCountry { get; set; }
      public string DialingCodesLine { get; set; }
      public bool DialingDirectly { get; set; }
      public bool AlwaysIncludeAreaCode { get; set; }
      public bool UseLineCodeForIncommingCalls { get; set; }
      public bool UseLineCodeForOutgoingCalls { get; set; }
      public int MinimumOutgoingCallNumberLength { get; set; }
      public bool SuppressedSettingsQuestion { get; set; }
   }

   public class TapiSettings
   {
      public bool ApplyCallItDialSettings { get; set; }
   }

   public class IncommingCallsViewSettings
   {
      public IncommingCallsViewSettings()
      {
         AutoHideTimeout = TimeSpan.FromSeconds(30);
         TimeSpanBetweenUpdates = TimeSpan.FromSeconds(1);
         ShowDialog = true;
         ShowBalloonTip = true;
         DeflectCallToNumbers = new List<string>();
      }

      [XmlIgnore]
      public TimeSpan AutoHideTimeout { get; set; }

      [XmlElement("AutoHideTimeout"), EditorBrowsable(EditorBrowsableState.Never)]
      public long AutoHideTimeoutTicks
      {
         get { return AutoHideTimeout.Ticks; }
         set { AutoHideTimeout = TimeSpan.FromTicks(value); }
      }

      [XmlIgnore]
      public TimeSpan TimeSpanBetweenUpdates { get; set; }

      [XmlElement("TimeSpanBetweenUpdates"), EditorBrowsable(EditorBrowsableState.Never)]
      public long TimeSpanBetweenUpdatesTicks
      {
         get { return TimeSpanBetweenUpdates.Ticks; }
         set { TimeSpanBetweenUpdates = TimeSpan.FromTicks(value); }
      }

      public bool ShowDialog { get; set; }
      public bool ShowBalloonTip { get; set; }
      public List<string> DeflectCallToNumbers { get; set; }
   }

   public class SpeedCallViewSettings
   {
      public SpeedCallViewSettings()
      {
         IsEnabled = true;
      }

      public bool IsEnabled { get; set; }
      public bool AlwaysOpen { get; set; }
      public bool OpenOnStartup { get; set; }
      public bool IsTopmost { get; set; }

      [XmlIgnore]
      public Rect WindowPosition { get; set; }

      [XmlElement("WindowPosition"), EditorBrowsable(EditorBrowsableState.Never)]
      public string WindowPositionText
      {
         get { return WindowPosition.ToString(CultureInfo.InvariantCulture); }
         set { WindowPosition = Rect.Parse(value); }
      }
   }

   public class DoNotDisturbSettings
   {
      public DoNotDisturbSettings()
      {
         SkypeStatusDuringCalls = SkypeStatus.DoNotDisturb;
      }

      public bool MuteAudioDuringCall { get; set; }
      public bool UnmuteAudioAfterCall { get; set; }
      public bool MuteMicrophoneDuringCall { get; set; }
      public bool UnmuteMicrophoneAfterCall { get; set; }
      public bool ChangeSkypeStatusDuringCalls { get; set; }
      public SkypeStatus SkypeStatusDuringCalls { get; set; }
   }

   public class ContactsSettings
   {
      public ContactsSettings()
      {
         NameDisplayMode = ContactNameDisplayMode.Nachname | ContactNameDisplayMode.Vorname;
         AutoSearchPhoneNumbers = true;
         ShowCrawledContacts = true;
         ShowBlockedContacts = true;
         ShowContactsWithNoPhones = true;
         SuggestNonPrimary = true;
         Enabled = true;
      }

      public ContactNameDisplayMode NameDisplayMode { get; set; }
      public bool AutoSearchPhoneNumbers { get; set; }
      public bool OpenContactOnIncomingCall { get; set; }
      public bool ShowCrawledContacts { get; set; }
      public bool ShowBlockedContacts { get; set; }
      public bool ShowContactsWithNoPhones { get; set; }
      public bool ShowHiddenContactsInSearchLists { get; set; }
      public bool ShowOnlyPlantronicsContactProviders { get; set; }
      public bool SuggestNonPrimary { get; set; }
      public bool LoadCloudContacts { get; set; }
      public bool Enabled { get; set; }
   }

   public class ContactCrawlerSettings
   {
      public ContactCrawlerSettings()
      {
         Profiles = new ContactCrawlerProfiles();
      }

      public bool IsEnabled { get; set; }
      public bool AutoDetect { get; set; }
      public ContactCrawlerProfiles Profiles { get; set; }

      public void CopyFrom(ContactCrawlerSettings other)
      {
         IsEnabled = other.IsEnabled;
         AutoDetect = other.AutoDetect;
         Profiles = new ContactCrawlerProfiles();
         Profiles.AddRange(other.Profiles);
      }
   }

   public class ContactCrawlerProfiles : ObservableCollection<ContactCrawlerProfile>
   {
      public void AddRange(IEnumerable<ContactCrawlerProfile> profiles)
      {
         foreach (ContactCrawlerProfile profile in profiles.ToList())
         {
            Add(profile);
         }
      }
   }

   public class ContactCrawlerProfile
   {
      public ContactCrawlerProfile()
      {
         UniqueId = Guid.NewGuid().ToString();
         IsActive = true;
         Culture = CultureInfo.CurrentCulture.Name;
      }

      public string UniqueId { get; set; }
      public string Name { get; set; }
      public string Culture { get; set; }
      public bool IsActive { get; set; }
      public int Rank { get; set; }
      public string UrlScheme { get; set; }
      public string UrlReverseScheme { get; set; }
      public string PostEncoding { get; set; }
      public string ResponseEncoding { get; set; }
      public string PageMatch { get; set; }
      public string ContactNamePattern { get; set; }
      public string ContactStreetPattern { get; set; }
      public string ContactZipCodePattern { get; set; }
      public string ContactCityPattern { get; set; }
      public string ContactPhoneNumberPattern { get; set; }

      public override string ToString()
      {
         return Name;
      }
   }

   public class QuickCallForwardSettings : ObservableCollection<QuickCallForwardSetting>
   {
   }

   public class QuickCallForwardSetting
   {
      public int Extension { get; set; }
      public string MsnNo { get; set; }
      public string Destination { get; set; }
      public QuickCallForwardMode CallForwardMode { get; set; }
      public string Name { get; set; }
   }

   public class AutomaticCallRejectionSettings
   {
      public AutomaticCallRejectionSettings()
      {
         PhoneNumbers = new List<string>();
      }

      public bool IsEnabled { get; set; }
      public bool RejectUnkownCallers { get; set; }
      public bool SupressIncommingCallsViewForRejectedCalls { get; set; }
      public List<string> PhoneNumbers { get; set; }

      public bool IsBlocked(string number)
      {
         return number != null && PhoneNumbers != null && PhoneNumbers.Contains(number);
      }
   }

   public class HotkeySettings : ObservableCollection<HotkeySetting>
   {
      public HotkeySetting this[string name]
      {
         get { return this.FirstOrDefault(s => s.Name == name); }
      }
   }

   public class HotkeySetting
   {
      public string Name { get; set; }
      public bool IsActive { get; set; }
      public bool Alt { get; set; }
      public bool Control { get; set; }
      public bool Shift { get; set; }
      public bool Windows { get; set; }
      public Key Key { get; set; }
   }

   public class OutlookJournalSettings
   {
      public bool IsEnabled { get; set; }
      public bool OpenEntriesBeforeSaving { get; set; }
      public string IncommingCallTemplate { get; set; }
      public string OutgoingCallTemplate { get; set; }
      public string MissedCallTemplate { get; set; }
   }

   public class OutlookSettings
   {
      public OutlookDetectionType OutlookDetectionType { get; set; }
   }

   public class UpdateSettings
   {
      public UpdateSettings()
      {
         CheckForUpdatesOnStart = true;
         UpdateAddress = Environment.GetEnvironmentVariable("CALLIT_UPDATE_ADDRESS");
      }

      public bool CheckForUpdatesOnStart { get; set; }

      /// <summary>Where the update file is read; empty means the product's own address.</summary>
      public string UpdateAddress { get; set; }
   }

   public class CallLogSettings
   {
      public bool ShowWeekDayNameForCallLogDates { get; set; }
   }

   public class SendMailSettings
   {
      public SendMailSettings()
      {
         Port = 25;
         HandleMissed = true;
      }

      public bool IsEnabled { get; set; }
      public string Host { get; set; }
      public int Port { get; set; }
      public SmtpSecurity Security { get; set; }
      public bool IsAuthenticationRequired { get; set; }
      public string Username { get; set; }
      public string Password { get; set; }
      public string From { get; set; }
      public string To { get; set; }
      public string Subject { get; set; }
      public string Body { get; set; }
      public bool HandleMissed { get; set; }
      public bool HandleAnswered { get; set; }
      public bool HandleCallerHangup { get; set; }
      public bool HandleAgentHangup { get; set; }
      public bool HandleOnlyCallsWithMessageOnAnswerMachine { get; set; }
      public bool MarkAsImportantIfCallIsAnsweredByAnswerMachine { get; set; }
   }

   public class StartProgramSettings
   {
      public StartProgramSettings()
      {
         IncommingCallArguments = string.Empty;
         OutgoingCallArguments = string.Empty;
      }

      public bool IsEnabled { get; set; }
      public string IncommingCallExecutable { get; set; }
      public string IncommingCallArguments { get; set; }
      public string OutgoingCallExecutable { get; set; }
      public string OutgoingCallArguments { get; set; }
   }

   public class ContactTransferSettings
   {
      public ContactTransferSettings()
      {
         PhoneBookSettings = new ContactTransferPhoneBookSettings();
      }

      public ContactTransferPhoneBookSettings PhoneBookSettings { get; set; }

      /// <summary>A copy to edit; <see cref="SetTransferSettings"/> takes it back.</summary>
      public ContactTransferPhoneBookSettings GetTransferSettings()
      {
         return (ContactTransferPhoneBookSettings)PhoneBookSettings.MemberwiseCopy();
      }

      public void SetTransferSettings(ContactTransferPhoneBookSettings settings)
      {
         PhoneBookSettings = (ContactTransferPhoneBookSettings)settings.MemberwiseCopy();
      }
   }

   public class ContactTransferPhoneBookSettings : INotifyPropertyChanged
   {
      private string format = "{LASTNAME} {FIRSTNAME} {LOCATION}";

      public ContactTransferPhoneBookSettings()
      {
         UseBusiness = UseBusiness2 = UseHome = UseHome2 = UseMobile = UsePrimary = UseOther = true;
         NameForBusiness = "B";
         NameForBusiness2 = "B2";
         NameForHome = "H";
         NameForHome2 = "H2";
         NameForMobile = "M";
         NameForPrimary = "P";
         NameForOther = "O";
         NameForFaxBusiness = "FB";
         NameForFaxHome = "FH";
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public string Format
      {
         get { return format; }
         set
         {
            format = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
               handler(this, new PropertyChangedEventArgs("Format"));
            }
         }
      }

      public bool UseBusiness { get; set; }
      public bool UseBusiness2 { get; set; }
      public bool UseHome { get; set; }
      public bool UseHome2 { get; set; }
      public bool UseMobile { get; set; }
      public bool UsePrimary { get; set; }
      public bool UseOther { get; set; }
      public bool UseFaxBusiness { get; set; }
      public bool UseFaxHome { get; set; }
      public string NameForBusiness { get; set; }
      public string NameForBusiness2 { get; set; }
      public string NameForHome { get; set; }
      public string NameForHome2 { get; set; }
      public string NameForMobile { get; set; }
      public string NameForPrimary { get; set; }
      public string NameForOther { get; set; }
      public string NameForFaxBusiness { get; set; }
      public string NameForFaxHome { get; set; }

      internal object MemberwiseCopy()
      {
         ContactTransferPhoneBookSettings copy = (ContactTransferPhoneBookSettings)MemberwiseClone();
         copy.PropertyChanged = null;
         return copy;
      }
   }

   public class ConfigurationProfileSettings
   {
      public ConfigurationProfileSettings()
      {
         Profiles = new ConfigurationProfiles();
      }

      public ConfigurationProfiles Profiles { get; set; }
   }

   public class ConfigurationProfiles : List<ConfigurationProfile>
   {
      public ConfigurationProfiles()
      {
      }

      public ConfigurationProfiles(IEnumerable<ConfigurationProfile> profiles)
         : base(profiles)
      {
      }
   }

   public class ConfigurationProfile
   {
      public ConfigurationProfile()
      {
         ParameterValues = new ConfigurationProfileParameterValues();
         CallForwardConfigurations = new CallForwardConfigurations();
      }

      public string Name { get; set; }
      public ConfigurationProfileParameterValues ParameterValues { get; set; }
      public CallForwardConfigurations CallForwardConfigurations { get; set; }

      public override string ToString()
      {
         return Name;
      }
   }

   public class ConfigurationProfileParameterValues : List<ConfigurationProfileParameterValue>
   {
      public ConfigurationProfileParameterValues()
      {
      }

      public ConfigurationProfileParameterValues(IEnumerable<ConfigurationProfileParameterValue> values)
         : base(values)
      {
      }
   }

   public class ConfigurationProfileParameterValue
   {
      public ConfigurationProfileParameterValue()
      {
      }

      public ConfigurationProfileParameterValue(int id, int subId, int group, string value)
      {
         Id = id;
         SubId = subId;
         Group = group;
         Value = value;
      }

      public int Id { get; set; }
      public int SubId { get; set; }
      public int Group { get; set; }
      public string Value { get; set; }
   }

   public class CallForwardConfigurations : List<CallForwardConfiguration>
   {
      public CallForwardConfigurations()
      {
      }

      public CallForwardConfigurations(IEnumerable<CallForwardConfiguration> configurations)
         : base(configurations)
      {
      }
   }

   public class CallForwardConfiguration
   {
      public CallForwardConfiguration()
      {
      }

      public CallForwardConfiguration(string destinationNumber, byte noReplyTime, byte destination, bool normalCallForwarding, int msNormal, bool busyCallForwarding, int msBusy, bool noReplyForwarding, int msNoReply)
      {
         DestinationNumber = destinationNumber;
         NoReplyTime = noReplyTime;
         Destination = destination;
         NormalCallForwarding = normalCallForwarding;
         MsNormal = msNormal;
         BusyCallForwarding = busyCallForwarding;
         MsBusy = msBusy;
         NoReplyForwarding = noReplyForwarding;
         MsNoReply = msNoReply;
      }

      public string DestinationNumber { get; set; }
      public byte NoReplyTime { get; set; }
      public byte Destination { get; set; }
      public bool NormalCallForwarding { get; set; }
      public int MsNormal { get; set; }
      public bool BusyCallForwarding { get; set; }
      public int MsBusy { get; set; }
      public bool NoReplyForwarding { get; set; }
      public int MsNoReply { get; set; }
   }
}

namespace zalnomex.CallIt.Configuration.Settings
{
   using System.Collections.Generic;

   public class DeviceSettings
   {
      public DeviceSettings()
      {
         Values = new List<ConfigurationValue>();
      }

      public DeviceConnectionType DeviceConnectionType { get; set; }
      public PhoneStorageModes PhoneStorageMode { get; set; }
      public List<ConfigurationValue> Values { get; set; }
   }

   public class ConfigurationValue
   {
      public string Name { get; set; }
      public string Value { get; set; }
   }
}
