// Start: command line arguments, the licence gate, and a second launch's /call reaching the device.
using System;
using System.Threading;
using Holders;
using InstanceHolders;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Frontend;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using zalnomex.CallIt.Shared.Localization;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class StartTests
    {
        [Fact]
        public void ASecondLaunchWithCallDialsTheNumberThroughTheDevice()
        {
            using (new TempStore())
            using (var phone = CallTests.StartPhone())
            {
                // The contacts list is a WPF collection view (no WPF under Mono); the call path does not use it.
                var model = new MainViewModel(null, new CallViewModel(phone), new CallLogViewModel(), new CallBackViewModel(), phone);
                model.Initialize();
                var args = Program.ExtractCommandLineArguments(new[] { "/call:0301234567" });

                model.StartCall(args["/call"], true);

                Assert.True(SpinWait.SpinUntil(() => SimulatedDevice.Status.Line1.Call != null, 5000));
                Assert.Equal("0301234567", SimulatedDevice.Status.Line1.Call.CalledNumber);
                Assert.Equal(View.Call, model.SelectedView);
                SimulatedDevice.EndCall(SimulatedDevice.Status.Line1.Call.Id);
            }
        }

        [Fact]
        public void DialDirectlySavedOnTheCallSettingsPageDialsAHandedNumberAtOnce()
        {
            using (new TempStore())
            using (var phone = CallTests.StartPhone())
            {
                var page = new CallSettingsViewModel();
                page.Initialize();
                page.DialingDirectly = true;
                page.Save();
                try
                {
                    var model = new MainViewModel(null, new CallViewModel(phone), new CallLogViewModel(), new CallBackViewModel(), phone);
                    model.Initialize();
                    model.StartCall("0307654321");

                    Assert.True(SpinWait.SpinUntil(() => SimulatedDevice.Status.Line1.Call != null, 5000));
                    Assert.Equal("0307654321", SimulatedDevice.Status.Line1.Call.CalledNumber);
                    SimulatedDevice.EndCall(SimulatedDevice.Status.Line1.Call.Id);
                }
                finally
                {
                    page.DialingDirectly = false;
                    page.Save();
                }
            }
        }

        [Fact]
        public void ExtractCommandLineArguments_ParsesKeysValuesQuotesAndFiles()
        {
            var args = Program.ExtractCommandLineArguments(new[] { "/show", "/call:0301234567", "/action:\"12 34/\"", "/file:C:\\b.bak" });

            Assert.Equal(4, args.Count);
            Assert.Equal(string.Empty, args["/show"]);
            Assert.Equal("0301234567", args["/call"]);
            Assert.Equal("12 34/", args["/action"]);
            Assert.Equal("C:\\b.bak", args[Constants.FILE_KEY]);

            args = Program.ExtractCommandLineArguments(new[] { Constants.FILE_ARG_SHORT + "x.bak", Constants.RESET_ARG });
            Assert.Equal("x.bak", args[Constants.FILE_KEY]);
            Assert.True(args.ContainsKey(Constants.RESET_ARG));
        }

        [Fact]
        public void ExtractCommandLineArguments_RepeatedOrUnparseableArgumentThrows()
        {
            Assert.Throws<ArgumentException>(() => Program.ExtractCommandLineArguments(new[] { "/call:1", "/call:2" }));
            Assert.Contains("call:1", Assert.Throws<Exception>(() => Program.ExtractCommandLineArguments(new[] { "call:1" })).Message);
        }

        // The start's steps before the licence gate that run under Mono, in OnStartup's order: configuration, the language
        // key stored for the UI culture, translations. test.sh runs under a French system (fr_FR); the table has no French.
        [Theory]
        [InlineData("GeneralViewGermanTranslationKey", "de", "Ungültiger Token")]
        [InlineData("GeneralViewEnglishTranslateKey", "en", "Invalid token")]
        [InlineData("GeneralViewAutomaticDetectionTranslationKey", "fr", "Invalid token")]
        public void TheStartStopsAtTheTokenWindow_InTheLanguageOfTheStoredKey(string key, string language, string caption)
        {
            using (new TempStore())
            {
                ApplicationManager.Current.LoadConfiguration();
                ApplicationManager.Current.Configuration.GetSetting<ApplicationSettings>().LanguageIdentifier = key;
                ApplicationManager.Current.SaveConfiguration();
                ApplicationManager.Current.InitializeTranslationService();

                Assert.Equal(language, Localization.Language);
                Assert.Equal(caption, Localization.Lookup(LocalizationKeys.MsgBoxTokenInvalid_Caption));
                Assert.False(Activation.TryActivate());
                Assert.Equal(LicenseType.None, Activation.LicenseType);
            }
        }

        [Fact]
        public void ATokenEnteredInTheTokenWindowIsRefusedAsNotLicensed()
        {
            Assert.Equal(Level.Level0, Activation.CheckTokenIssuer("ANY-TOKEN", "Someone"));
        }
    }
}
