using System.Linq;
using System.Threading;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.ViewModels;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using zalnomex.CallIt.Shared.Database;
using PhoneManager = zalnomex.CallIt.Frontend.Tools.PhoneManager;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class CallTests
    {
        internal static PhoneManager StartPhone()
        {
            var phone = new PhoneManager(new zalnomex.CallIt.Device.Manager.PhoneManager());
            Assert.True(phone.Initialize());
            return phone;
        }

        private static IncommingCallsViewModel OpenIncomingCalls(PhoneManager phone, out string[] shown)
        {
            var model = new IncommingCallsViewModel(phone);
            var keys = new string[1];
            model.ViewNotified += (s, e) => keys[0] = e.Key;
            model.Initialize();
            // Its command requery needs PresentationCore, which Mono lacks.
            phone.PropertyChanged -= (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.CreateDelegate(
                typeof(System.ComponentModel.PropertyChangedEventHandler), model, "OnPhoneManagerPropertyChanged");
            shown = keys;
            return model;
        }

        [Fact]
        public void AnIncomingCallReachesTheWindowWithTheCallersContact()
        {
            using (new TempStore())
            using (var phone = StartPhone())
            {
                TempStore.Add(TempStore.NewContact("Meier", "0301234", PhoneNumberType.Business));
                string[] shown;
                var model = OpenIncomingCalls(phone, out shown);
                var call = SimulatedDevice.RaiseIncomingCall("0301234", "1234567");

                Assert.Equal("0301234", model.CurrentCall.From);
                Assert.Equal("Meier", model.CurrentCallContact.LastName);
                Assert.Equal("IncommingCall", shown[0]);

                model.Notes = "call back tomorrow";
                SimulatedDevice.EndCall(call.Id);
                model.Dispose();
                using (var service = DataService.Create())
                    Assert.Equal("call back tomorrow", service.CreateQuery<CallLog>().Single().Notes);
            }
        }

        [Fact]
        public void ACallerOnTheRejectionListDoesNotOpenTheWindow()
        {
            var rules = ConfigurationManager.Current.GetSetting<AutomaticCallRejectionSettings>();
            rules.IsEnabled = true;
            rules.SupressIncommingCallsViewForRejectedCalls = true;
            rules.PhoneNumbers.Add("0309999");
            using (new TempStore())
            using (var phone = StartPhone())
            {
                string[] shown;
                var model = OpenIncomingCalls(phone, out shown);
                try
                {
                    var call = SimulatedDevice.RaiseIncomingCall("0309999", "1234567");
                    SimulatedDevice.EndCall(call.Id);
                    Assert.Null(shown[0]);

                    call = SimulatedDevice.RaiseIncomingCall("0308888", "1234567");
                    SimulatedDevice.EndCall(call.Id);
                    Assert.Equal("IncommingCall", shown[0]);
                }
                finally
                {
                    model.Dispose();
                    rules.IsEnabled = false;
                    rules.PhoneNumbers.Clear();
                }
            }
        }

        [Fact]
        public void DiallingFromTheCallTabReachesTheDeviceAndHangsUp()
        {
            using (new TempStore())
            using (var phone = StartPhone())
            {
                var model = new CallViewModel(phone);
                model.Initialize();
                model.Number = "030 1234";
                Assert.True(model.CanCall());

                var dial = model.Call();
                Assert.True(dial.Wait(5000));
                Assert.Equal("0301234", dial.Result.CalledNumber);
                Assert.True(model.IsCallActive);

                Assert.True(model.Dial("5").Wait(5000));
                Assert.Equal("5", SimulatedDevice.DialedDigits.Last());

                Assert.True(model.Hangup().Wait(5000));
                Assert.False(model.IsCallActive);
                model.Dispose();
            }
        }

        [Fact]
        public void TheCallTabDialsOnlyNumbersAsLongAsTheSavedDialSettingsAsk()
        {
            using (new TempStore())
            using (var phone = StartPhone())
            {
                var dial = ConfigurationManager.Current.GetSetting<DialSettings>();
                dial.MinimumOutgoingCallNumberLength = 5;
                try
                {
                    zalnomex.CallIt.Frontend.ApplicationManager.Current.SaveConfiguration();
                    var model = new CallViewModel(phone) { Number = "030 1" };
                    Assert.False(model.CanCall());
                    model.Number = "030 12";
                    Assert.True(model.CanCall());
                }
                finally
                {
                    dial.MinimumOutgoingCallNumberLength = 3;
                }
            }
        }

        [Fact]
        public void AMissedCallIsListedForCallBackUntilTheNumberIsCalled()
        {
            using (new TempStore())
            using (var phone = StartPhone())
            {
                var missed = SimulatedDevice.RaiseIncomingCall("0305555", "1234567");
                SimulatedDevice.EndCall(missed.Id);
                var model = new CallBackViewModel();
                model.Initialize();
                Assert.Equal("0305555", model.CallBacks.Single().Number);

                Thread.Sleep(20);
                var callModel = new CallViewModel(phone) { Number = "0305555" };
                var dial = callModel.Call();
                Assert.True(dial.Wait(5000));
                SimulatedDevice.EndCall(dial.Result.Id);
                Assert.Empty(model.CallBacks);
                model.Dispose();
            }
        }

        [Fact]
        public void TheWindowPicksUpAndRejectsTheRingingCall()
        {
            using (new TempStore())
            using (var phone = StartPhone())
            {
                string[] shown;
                var model = OpenIncomingCalls(phone, out shown);
                var call = SimulatedDevice.RaiseIncomingCall("0307777", "1234567");
                Assert.True(model.CanPickupCall);
                model.PickupCall();
                Assert.True(SpinWait.SpinUntil(() => phone.PhoneStatus.Line1.State == zalnomex.CallIt.Device.Manager.LineState.Connected, 5000));
                SimulatedDevice.EndCall(call.Id);

                call = SimulatedDevice.RaiseIncomingCall("0307777", "1234567");
                // as RejectButton_OnClick does
                if (model.CanRejectCall())
                    model.RejectCall();
                Assert.True(SpinWait.SpinUntil(() => phone.PhoneStatus.Line1.State == zalnomex.CallIt.Device.Manager.LineState.Idle, 5000));
                model.Dispose();
            }
        }

        [Fact]
        public void QuickCallForwardSavedPerMsnAndInternalCallsReachTheDevice()
        {
            var msns = new MsnConfigurationAdapter();
            var device = msns.GetConfigurations();
            msns.UpdateConfigurations(device.Concat(new[] { new MsnConfiguration { Extension = 1, Number = "7654321", Name = "MSN 2" } }).ToList());
            var saved = ConfigurationManager.Current.GetSetting<QuickCallForwardSettings>();
            using (new TempStore())
            using (var phone = StartPhone())
            {
                try
                {
                    var page = new QuickCallForwardSettingsViewModel();
                    page.Initialize();
                    page.Settings.Single(s => s.Name == "MSN 1" && s.CallForwardMode == QuickCallForwardMode.Normal).Destination = "0301111";
                    page.Settings.Single(s => s.Name == "MSN 2" && s.CallForwardMode == QuickCallForwardMode.Busy).Destination = "0302222";
                    page.Save();
                    Assert.Equal(2, saved.Count);
                    // A page saved before its load has finished keeps the stored rows.
                    new QuickCallForwardSettingsViewModel().Save();
                    Assert.Equal(2, saved.Count);

                    // The call tab's toggle (CallView.SetCallForwarding, WPF code-behind) hands the saved row to the view model.
                    var setting = saved.Single(s => s.Name == "MSN 2");
                    var model = new CallViewModel(phone);
                    Assert.True(model.SetCallForwarding(setting.MsnNo, NativeMethods.T3UCFCARDTYPE_abstract, true, setting.CallForwardMode, setting.Destination).Wait(5000));
                    var forward = SimulatedDevice.CallForwards["7654321"];
                    Assert.True(forward.Active);
                    Assert.Equal(zalnomex.CallIt.Device.Controller.CallForwardMode.Busy, forward.Mode);
                    Assert.Equal("0302222", forward.Target);

                    var dial = model.CallInternal(DeviceType.Dect);
                    Assert.True(dial.Wait(5000));
                    Assert.Equal("22", dial.Result.CalledNumber);
                    SimulatedDevice.EndCall(dial.Result.Id);
                }
                finally
                {
                    msns.UpdateConfigurations(device);
                    saved.Clear();
                }
            }
        }
    }
}
