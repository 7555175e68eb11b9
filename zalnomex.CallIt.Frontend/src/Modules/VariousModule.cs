/*
 * Reacts to phone events with desktop side effects. On an incoming call it opens the matching
 * contact. When the line enters do-not-disturb it pauses media, mutes Skype and sets a Skype
 * status, and it reverses these on other status changes. Initialize loads the contacts and
 * do-not-disturb settings that ProcessEvent reads on each event, so Initialize must run first.
 */
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class VariousModule : IModule
    {
        private ContactsSettings _settings;
        private DoNotDisturbSettings _settingsDnd;

        #region Logger

        private static readonly Logger Logger = LogManager.GetLogger("VariousModule");

        #endregion Logger

        #region IModule Members

        #region Overrides

        public VariousModule()
        {
        }

        public void Dispose()
        {
        }

        public void Initialize()
        {
            _settings = ConfigurationManager.Current.GetSetting<ContactsSettings>();
            _settingsDnd = ConfigurationManager.Current.GetSetting<DoNotDisturbSettings>();
        }

        public void ProcessEvent(PhoneEvent @event)
        {
            if (_settings.OpenContactOnIncomingCall)
            {
                if (@event is IncommingCallEvent)
                {
                    IncommingCallEvent evt = (IncommingCallEvent) @event;
                    string numberString = NumberHelper.Normalize(evt.PartnerPhoneNumber);
                    // The lookup result is used only after ExistsPhoneNumber confirms that the
                    // normalized number is known, so an unknown caller opens nothing.
                    zalnomex.CallIt.Shared.Database.PhoneNumber phoneNumber = ContactManager.Current.FindPhoneNumber(numberString);
                    if (ContactManager.Current.ExistsPhoneNumber(numberString))
                    {
                        ContactManager.Current.OpenContact(phoneNumber.Contact, true);
                    }
                }
            }

            if (@event is PhoneStatusChangedEvent)
            {
                PhoneStatusChangedEvent evt = (PhoneStatusChangedEvent) @event;
                // Only a move from Idle straight to DoNotDisturb counts as entering a call; every
                // other transition, including one between two unrelated statuses, takes the
                // restore branch below.
                bool doNotDisturbChanged = evt.Line.OldLineStatus.Status == LineState.Idle && evt.Line.NewLineStatus.Status == LineState.DoNotDisturb;
                if (doNotDisturbChanged)
                {
                    if (_settingsDnd.MuteAudioDuringCall)
                    {
                        WmpHelper.Pause(ConfigurationManager.Current);
                    }
                    if (_settingsDnd.MuteMicrophoneDuringCall)
                    {
                        SkypeHelper.MuteSkypeVolume(ConfigurationManager.Current);
                    }
                    if (_settingsDnd.ChangeSkypeStatusDuringCalls)
                    {
                        // Skype status changes are wrapped so that a failure is logged and does
                        // not abort event handling, while the pause and mute calls above are not
                        // wrapped.
                        try
                        {
                            SkypeHelper.Current.ChangeSkypeStatus(_settingsDnd.SkypeStatusDuringCalls);
                        }
                        catch (System.Exception ex)
                        {
                            ExceptionHelper.LogException(ex);
                        }
                    }
                }
                else
                {
                    // Runs on every status change that is not Idle to DoNotDisturb, so unpause,
                    // unmute and status restore can run several times in a row; each step is gated
                    // by its own setting.
                    if (_settingsDnd.UnmuteAudioAfterCall)
                    {
                        WmpHelper.Unpause(ConfigurationManager.Current);
                    }
                    if (_settingsDnd.UnmuteMicrophoneAfterCall)
                    {
                        SkypeHelper.UnmuteSkypeVolume(ConfigurationManager.Current);
                    }
                    // Uses the same ChangeSkypeStatusDuringCalls flag as the entering branch, so
                    // the status is restored only when it was configured to be changed.
                    if (_settingsDnd.ChangeSkypeStatusDuringCalls)
                    {
                        try
                        {
                            SkypeHelper.Current.RestoreLastSkypeStatus();
                        }
                        catch (System.Exception ex)
                        {
                            ExceptionHelper.LogException(ex);
                        }
                    }
                }
            }
        }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            // Also accepts connecting, connected and disconnected events, which ProcessEvent
            // passes through without acting on them.
            return (@event is IncommingCallEvent || @event is CallConnectingEvent || @event is CallConnectedEvent || @event is CallDisconnectedEvent || @event is PhoneStatusChangedEvent);
        }

        #endregion Overrides

        #endregion
    }
}
