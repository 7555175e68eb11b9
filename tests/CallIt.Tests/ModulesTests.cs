using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;
using DevicePhoneManager = zalnomex.CallIt.Device.Manager.PhoneManager;
using PhoneManager = zalnomex.CallIt.Frontend.Tools.PhoneManager;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class ModulesTests
    {
        private static void WithModule(IModule module, Action<PhoneManager> test)
        {
            var core = new DevicePhoneManager();
            core.Initialize();
            var phone = new PhoneManager(core);
            zalnomex.CallIt.Shared.DependencyResolver.AddDependency<IConfigurationManager>(ConfigurationManager.Current);
            zalnomex.CallIt.Shared.DependencyResolver.AddDependency(phone);
            var modules = new ModuleManager(new List<IModule> { module }, phone);
            try
            {
                modules.Initialize();
                test(phone);
            }
            finally
            {
                modules.Dispose();
                zalnomex.CallIt.Shared.DependencyResolver.Release<PhoneManager>();
            }
        }

        // The script writes its first argument, or "ran" when the page saved no arguments.
        [Theory]
        [InlineData(null, "ran")]
        [InlineData("$p", "+49301234")]
        public void IncomingCallStartsTheProgramTheStartProgramPageSaved(string arguments, string written)
        {
            using (new TempStore())
            {
                string output = Path.Combine(Path.GetTempPath(), "callit-start-" + Guid.NewGuid().ToString("N"));
                File.WriteAllText(output + ".sh", "#!/bin/sh\necho ${1:-ran} > " + output + "\n");
                Process.Start("chmod", "+x " + output + ".sh").WaitForExit();
                var page = new StartProgramSettingsViewModel();
                page.Initialize();
                page.IsEnabled = true;
                page.IncommingCallExecutable = output + ".sh";
                if (arguments != null)
                    page.IncommingCallArguments = arguments;
                page.Save();
                try
                {
                    WithModule(new StartProgramModule(), phone =>
                    {
                        Call call = SimulatedDevice.RaiseIncomingCall("0049 30 1234", "1234567");
                        try
                        {
                            Assert.True(SpinWait.SpinUntil(() => File.Exists(output) && File.ReadAllText(output).Trim() == written, 10000));
                        }
                        finally
                        {
                            SimulatedDevice.EndCall(call.Id);
                        }
                    });
                }
                finally
                {
                    page.IsEnabled = false;
                    page.IncommingCallArguments = string.Empty;
                    page.Save();
                    File.Delete(output);
                    File.Delete(output + ".sh");
                }
            }
        }

        [Fact]
        public void IncomingCallFromAListedNumberIsRejectedOnTheDeviceOthersKeepRinging()
        {
            var settings = ConfigurationManager.Current.GetSetting<AutomaticCallRejectionSettings>();
            settings.IsEnabled = true;
            settings.PhoneNumbers.Add("+49301234");
            try
            {
                WithModule(new AutomaticCallRejectionModule(), phone =>
                {
                    Call listed = SimulatedDevice.RaiseIncomingCall("0049 30 1234", "1234567");
                    Assert.True(SpinWait.SpinUntil(() => SimulatedDevice.Status.Line1.Call == null, 10000));
                    Call other = SimulatedDevice.RaiseIncomingCall("030 999", "1234567");
                    Thread.Sleep(500);
                    Assert.Same(other, SimulatedDevice.Status.Line1.Call);
                    SimulatedDevice.EndCall(other.Id);
                });
            }
            finally
            {
                settings.IsEnabled = false;
                settings.PhoneNumbers.Clear();
            }
        }

        [Fact]
        public void RejectionListMatchesNormalizedNumbersOnlyWhileEnabled()
        {
            var settings = new AutomaticCallRejectionSettings { PhoneNumbers = { "+49301234" } };

            Assert.False(AutomaticCallRejectionModule.ShouldCallBeRejected(settings, "+49 30 1234"));
            settings.IsEnabled = true;
            Assert.True(AutomaticCallRejectionModule.ShouldCallBeRejected(settings, "0049 (30) 1234"));
            Assert.False(AutomaticCallRejectionModule.ShouldCallBeRejected(settings, "030 1234"));
        }

        [Fact]
        public void AnIncomingCallFromAnUnknownNumberOpensNoContact()
        {
            var contacts = ConfigurationManager.Current.GetSetting<ContactsSettings>();
            contacts.OpenContactOnIncomingCall = true;
            using (new TempStore())
            {
                try
                {
                    // as ModuleManager hands it the device's event
                    var module = new VariousModule();
                    module.Initialize();
                    module.ProcessEvent(new zalnomex.CallIt.Device.Manager.IncommingCallEvent { PartnerPhoneNumber = "0305555" });
                }
                finally
                {
                    contacts.OpenContactOnIncomingCall = false;
                }
            }
        }
    }
}
