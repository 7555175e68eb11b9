/*
 * Loads the start-program settings from the shared settings manager during Initialize, and accepts
 * only incoming-call and call-connected phone events.
 */
using System;
using NLog;
using zalnomex.CallIt.Backend.Caller;
using zalnomex.CallIt.Backend.Caller.Sender;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class StartProgramModule : IModule, IDisposable
    {
        private StartProgramSettings _settings;

        public StartProgramModule()
        {
        }

        public void Dispose()
        {
        }

        public void Initialize()
        {
            // _settings stays null until this runs.
            _settings = SettingsManager.Instance.GetSetting<StartProgramSettings>();
        }

        public void ProcessEvent(PhoneEvent @event)
        {
        }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            // The is checks also match subclasses of both event types; a null event returns false.
            return @event is IncommingCallEvent || @event is CallConnectedEvent;
        }
    }
}
