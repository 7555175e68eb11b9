using System;
using System.Linq;
using System.Windows;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using Configuration = zalnomex.CallIt.Configuration.Configuration;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class ConfigurationTests
    {
        [Fact]
        public void ASavedSettingIsReadBackAfterANewLoad()
        {
            using (var store = new TempStore())
            {
                Configuration.Reset();
                var dial = ConfigurationManager.Current.GetSetting<DialSettings>();
                dial.DialingCodesArea = "030";
                Configuration.GetConfiguration().GetSetting<IncommingCallsViewSettings>().AutoHideTimeout = TimeSpan.FromSeconds(45);
                Configuration.GetConfiguration().GetSetting<MainViewSettings>().Bounds = new Rect(10, 20, 300, 400);
                Configuration.GetConfiguration().GetSetting<HotkeySettings>().Add(new HotkeySetting { Name = "dial", Control = true, Key = System.Windows.Input.Key.F5 });
                Configuration.GetConfiguration().GetSetting<ContactCrawlerSettings>().Profiles.Add(new ContactCrawlerProfile { Name = "p1", Rank = 2 });
                ApplicationManager.Current.SaveConfiguration();

                dial.DialingCodesArea = "not saved";
                Configuration.Current.GetSetting<HotkeySettings>().Clear();
                store.Restart();
                ApplicationManager.Current.LoadConfiguration();

                Assert.Same(dial, Configuration.Current.GetSetting<DialSettings>());
                Assert.Equal("030", dial.DialingCodesArea);
                Assert.Equal(TimeSpan.FromSeconds(45), Configuration.Current.GetSetting<IncommingCallsViewSettings>().AutoHideTimeout);
                Assert.Equal(new Rect(10, 20, 300, 400), Configuration.Current.GetSetting<MainViewSettings>().Bounds);
                var hotkey = Configuration.Current.GetSetting<HotkeySettings>()["dial"];
                Assert.True(hotkey.Control);
                Assert.Equal(System.Windows.Input.Key.F5, hotkey.Key);
                Assert.Equal(2, Configuration.Current.GetSetting<ContactCrawlerSettings>().Profiles.Single().Rank);
                Configuration.Reset();
            }
        }

        [Fact]
        public void ResetRestoresTheDefaultsAndStoresThem()
        {
            using (var store = new TempStore())
            {
                var send = Configuration.Current.GetSetting<SendMailSettings>();
                send.Port = 587;
                send.Host = "mail";
                var apps = Configuration.Current.GetSetting<ApplicationSettings>();
                apps.IsFirstStart = false;
                apps.Colors.AccentColor = "Pink";
                Configuration.Current.GetSetting<QuickCallForwardSettings>().Add(new QuickCallForwardSetting { Destination = "5" });
                ApplicationManager.Current.SaveConfiguration();

                ApplicationManager.Current.ResetToFactoryDefaults();

                Assert.Same(send, Configuration.Current.GetSetting<SendMailSettings>());
                Assert.Equal(25, send.Port);
                Assert.Null(send.Host);
                Assert.True(apps.IsFirstStart);
                Assert.Equal("SteelBlue", apps.Colors.AccentColor);
                Assert.Empty(Configuration.Current.GetSetting<QuickCallForwardSettings>());

                send.Host = "changed in memory only";
                store.Restart();
                ApplicationManager.Current.LoadConfiguration();
                Assert.Null(send.Host);
                Assert.True(apps.IsFirstStart);
            }
        }

        [Fact]
        public void TheChosenDeviceConnectionIsWhatTheStoredConfigurationHolds()
        {
            using (var store = new TempStore())
            {
                Configuration.Reset();
                var model = new ChangeDeviceConnectionViewModel();
                model.Initialize();
                model.DeviceConnectionType = DeviceConnectionType.Remote;
                model.Save();

                Configuration.DeviceConnectionType = DeviceConnectionType.None;
                store.Restart();
                ApplicationManager.Current.LoadConfiguration();
                Assert.True(model.HasConnectionChanged);
                Assert.Equal(DeviceConnectionType.Remote, Configuration.DeviceConnectionType);
                Configuration.Reset();
            }
        }
    }
}
