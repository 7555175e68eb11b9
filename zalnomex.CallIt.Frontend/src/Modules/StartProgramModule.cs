/*
 * Launches a configured external program when a call comes in or a call connects, passing the
 * partner's number and contact name inside the argument string. Initialize loads the settings
 * once, and ProcessEvent reads them on each event. ProcessEvent fills the $p and $c placeholders
 * through EscapeArgument and starts the process without waiting for it. CanProcessEvent admits
 * only the two event types the launcher handles.
 */
using System;
using System.Diagnostics;
using System.Text;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class StartProgramModule : IModule
    {
        private StartProgramSettings _settings;

        public StartProgramModule()
        {
        }

        #region IModule Members

        public void Dispose()
        {
        }

        public void Initialize()
        {
            // Must run before ProcessEvent, which dereferences _settings without a null check.
            _settings = ConfigurationManager.Current.GetSetting<StartProgramSettings>();
        }

        public void ProcessEvent(PhoneEvent @event)
        {
            // A disabled setting skips both the incoming-call and the connected-call launch.
            if (!_settings.IsEnabled)
            {
                return;
            }

            if (@event is IncommingCallEvent)
            {
                if (_settings.IncommingCallExecutable.IsNotEmpty())
                {
                    IncommingCallEvent evt = @event as IncommingCallEvent;
                    string application = _settings.IncommingCallExecutable;
                    string parameters = _settings.IncommingCallArguments;
                    // $p is replaced before $c, and both values pass through EscapeArgument so
                    // that a quote inside the number or contact name is passed as a literal quote
                    // under the Windows command-line parsing rules.
                    parameters = parameters.Replace("$p", EscapeArgument(NumberHelper.Normalize(evt.PartnerPhoneNumber)));
                    parameters = parameters.Replace("$c", EscapeArgument(NumberHelper.GetContactName(evt.PartnerPhoneNumber)));
                    // The using block only releases the Process handle, so the started program
                    // keeps running and this call does not wait for it; Process.Start can return
                    // null, which using tolerates.
                    using (Process.Start(application, parameters)) { }
                }
            }

            if (@event is CallConnectedEvent)
            {
                if (_settings.OutgoingCallExecutable.IsNotEmpty())
                {
                    CallConnectedEvent evt = @event as CallConnectedEvent;
                    string application = _settings.OutgoingCallExecutable;
                    string parameters = _settings.OutgoingCallArguments;
                    parameters = parameters.Replace("$p", EscapeArgument(NumberHelper.Normalize(evt.PartnerPhoneNumber)));
                    parameters = parameters.Replace("$c", EscapeArgument(NumberHelper.GetContactName(evt.PartnerPhoneNumber)));
                    using (Process.Start(application, parameters)) { }
                }
            }
        }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            return (@event is IncommingCallEvent || @event is CallConnectedEvent);
        }

        #endregion

        /// <summary>
        /// Applies the Windows backslash-and-quote escaping rules without adding surrounding
        /// quotes: backslashes are buffered, then doubled plus one when a quote follows and emitted
        /// unchanged otherwise; for example the input a\"b becomes a\\\"b.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (value == null)
            {
                return null;
            }

            StringBuilder result = new StringBuilder(value.Length);
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    result.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    result.Append('\\', backslashes);
                }
                backslashes = 0;
                result.Append(c);
            }
            // Trailing backslashes are doubled, so x\ becomes x\\; a quote written right after the
            // value in the argument template is then not escaped by them.
            result.Append('\\', backslashes * 2);
            return result.ToString();
        }
    }
}
