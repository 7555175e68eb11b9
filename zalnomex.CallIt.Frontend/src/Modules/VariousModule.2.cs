/*
 * Reads contact and do-not-disturb settings from the shared settings manager during Initialize,
 * and accepts five kinds of phone event: incoming, connecting, connected and disconnected calls,
 * plus phone status changes. All instances share one static named logger.
 */
using System;
using System.Windows;
using Microsoft.VisualBasic;
using NLog;
using zalnomex.CallIt.Backend;
using zalnomex.CallIt.Backend.Caller.Sender;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Result;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Backend.Caller;
using System.Windows.Forms;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class VariousModule : IModule, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetLogger("Frontend.Modules.VariousModule");

        private ContactsSettings _contactSettings;
        private DoNotDisturbSettings _dontDisturbSettings;

        public VariousModule()
        {
        }

        public void Dispose()
        {
        }

        public void Initialize()
        {
            // Both settings fields stay null until Initialize runs, since the constructor sets
            // nothing.
            _contactSettings = SettingsManager.Instance.GetSetting<ContactsSettings>();
            _dontDisturbSettings = SettingsManager.Instance.GetSetting<DoNotDisturbSettings>();
        }

        public void ProcessEvent(PhoneEvent @event)
        {
        }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            // A null event fails every is check and returns false; subclasses of these types
            // match.
            return @event is IncommingCallEvent || @event is CallConnectingEvent || @event is CallConnectedEvent ||
                   @event is CallDisconnectedEvent || @event is PhoneStatusChangedEvent;
        }
    }
}
