/*
 * On each incoming-call event, this module normalizes the caller's number and rejects the call
 * through the phone manager when rejection is enabled in the settings and the normalized number is
 * in the configured list. Initialize must run before ProcessEvent, because it loads _settings.
 * ProcessEvent also needs _phoneManager, which is assigned only through the PhoneManager property.
 */
using System;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.ViewModels.Communication;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class AutomaticCallRejectionModule : IModule, IDisposable
    {
        private static readonly Logger Logger;

        static AutomaticCallRejectionModule()
        {
            Logger = LogManager.GetCurrentClassLogger();
        }

        private AutomaticCallRejectionSettings _settings;

        private Tools.PhoneManager _phoneManager;

        public Tools.PhoneManager PhoneManager
        {
            get { return _phoneManager; }
            set { _phoneManager = value; }
        }

        public AutomaticCallRejectionModule()
        {
        }

        public void Dispose()
        {
        }

        public void Initialize()
        {
            _settings =
                DependencyResolver.Resolve<IConfigurationManager>().GetSetting<AutomaticCallRejectionSettings>();
            DependencyResolver.ConfigureObject(this);
        }

        public void ProcessEvent(PhoneEvent @event)
        {
            // The cast throws if the event is not an IncommingCallEvent, so callers must check
            // CanProcessEvent first, as ModuleManager does.
            IncommingCallEvent incommingCallEvent = (IncommingCallEvent)@event;
            if (ShouldCallBeRejected(_settings, incommingCallEvent.PartnerPhoneNumber))
            {
                Logger.Info("Rejecting call from {0}.", incommingCallEvent.PartnerPhoneNumber);
                _phoneManager.RejectCall(incommingCallEvent.Call);
            }
        }

        public static bool ShouldCallBeRejected(AutomaticCallRejectionSettings settings, string callerPhoneNumber)
        {
            // A disabled setting short-circuits before the normalizer is resolved.
            if (!settings.IsEnabled)
            {
                return false;
            }

            string normalizedNumber =
                DependencyResolver.Resolve<IPhoneNumberNormalizer>().Normalize(callerPhoneNumber);

            // A null list never rejects. The match is on the normalized form, so list entries must
            // already be normalized to be found.
            return settings.PhoneNumbers != null && settings.PhoneNumbers.Contains(normalizedNumber);
        }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            return @event is IncommingCallEvent;
        }
    }
}
