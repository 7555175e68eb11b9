using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Configuration.AnswerMachine;
using zalnomex.CallIt.Frontend;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Profiles;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Frontend.ViewModels.Profiles;
using DependencyResolver = zalnomex.CallIt.Shared.DependencyResolver;
using CallForwardConfiguration = zalnomex.CallIt.Configuration.CallForwardConfiguration;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class ProfilesTests
    {
        [Fact]
        public void ApplyingAProfileWritesItsParametersAndCallForwardsButNoL4Type()
        {
            var profile = new ConfigurationProfile { Name = "Night" };
            profile.ParameterValues.Add(new ConfigurationProfileParameterValue(0x21, 0x21, 7, "5"));
            profile.ParameterValues.Add(new ConfigurationProfileParameterValue(Parameter.Param_L4_Type, Parameter.Param_L4_Type, 7, "9"));
            profile.CallForwardConfigurations.Add(new CallForwardConfiguration("0301234", 20, 3, true, 1, false, 0, true, 2));

            var before = new CallForwardConfigurationAdapter().GetConfigurations();
            var operation = new ProfileManager().ApplyProfile(profile);

            Assert.True(operation.Wait(5000) && operation.Exception == null);
            var parameters = new CachingDeviceConfigurationController().GetParameters().Where(p => p.Group == 7).ToList();
            Assert.Equal("5", parameters.Single(p => p.SubId == 0x21).Value);
            Assert.DoesNotContain(parameters, p => p.SubId == Parameter.Param_L4_Type);
            var forward = new CallForwardConfigurationAdapter().GetConfigurations().CallForwards.Single(c => c.Destination == 3);
            Assert.Equal("0301234", forward.DestinationNumber);
            Assert.True(forward.NormalCallForwarding && !forward.BusyCallForwarding && forward.NoReplyForwarding);
            Assert.Equal(2, forward.MsNoReply);
            new CallForwardConfigurationAdapter().UpdateConfigurations(before);
        }

        /// <summary>The profile window's model, built as ProfileManagerView builds it.</summary>
        private sealed class ProfileWindow
        {
            private readonly CachingDeviceConfigurationController cache;
            private readonly CallForwardConfigurationAdapter forwards;
            private readonly MsnConfigurationAdapter msns;
            private readonly DeviceConfigurationAdapter devices;

            public ProfileWindow()
            {
                var profileManager = DependencyResolver.Resolve<ProfileManager>();
                cache = profileManager.CachingDeviceConfigurationController;
                forwards = new CallForwardConfigurationAdapter(cache);
                msns = new MsnConfigurationAdapter(cache);
                devices = new DeviceConfigurationAdapter(cache);
                Model = new ProfileManagerViewModel
                {
                    ProfileManager = profileManager,
                    AnswerMachinesViewModel = new AnswerMachinesViewModel(new AnswerMachineConfigurationAdapter(cache)),
                    CallForwardViewModel = new CallForwardViewModel(forwards),
                    DialViewModel = new DialViewModel(new DialConfigurationAdapter(cache)),
                    IsdnViewModel = new ISDNViewModel(new ISDNConfigurationAdapter(cache)),
                    MsnsViewModel = new MsnsViewModel(msns),
                    NightServiceViewModel = new NightServiceViewModel(new NightServiceConfigurationAdapter(cache)),
                    SystemViewModel = new SystemViewModel(new SystemConfigurationAdapter(cache)),
                    UserDevicesViewModel = new UserDevicesViewModel(devices)
                };
                Select(null);
            }

            public ProfileManagerViewModel Model { get; }

            /// <summary>
            /// Selects the profile (null: opens the window, which selects the first) and waits for the pages to load it.
            /// Three pages' load callbacks call Dispatcher.InvokeAsync, which Mono lacks: they get what that callback assigns.
            /// The loads wait for the cache while it is held, so every callback is attached before its load ends and
            /// Mono's failure stays on the pool thread.
            /// </summary>
            public void Select(ConfigurationProfile profile)
            {
                var loading = new HashSet<object> { Model.AnswerMachinesViewModel, Model.DialViewModel, Model.IsdnViewModel, Model.NightServiceViewModel, Model.SystemViewModel };
                var loaded = new ManualResetEventSlim();
                PropertyChangedEventHandler onLoaded = (page, e) =>
                {
                    lock (loading)
                        if (e.PropertyName.StartsWith("Configuration") && loading.Remove(page) && loading.Count == 0)
                            loaded.Set();
                };
                foreach (ViewModelBase page in loading.ToList())
                    page.PropertyChanged += onLoaded;
                lock (cache)
                {
                    if (profile == null)
                        Model.Initialize();
                    else
                        Model.SelectedProfile = profile;
                }
                Assert.True(loaded.Wait(5000));
                Model.CallForwardViewModel.Configurations = forwards.GetConfigurations();
                Model.MsnsViewModel.Configurations = msns.GetConfigurations();
                Model.UserDevicesViewModel.Configurations = devices.GetConfigurations();
            }

            public void Close()
            {
                Assert.True(Model.Save().Wait(5000));
                DependencyResolver.Release<ProfileManager>();
            }
        }

        private static ConfigurationProfile Stored(string name)
        {
            return ConfigurationManager.Current.GetSetting<ConfigurationProfileSettings>().Profiles.Single(p => p.Name == name);
        }

        private static string Describe(ConfigurationProfile profile)
        {
            return string.Join(" ", profile.ParameterValues.Select(p => p.Group + "/" + p.SubId + "=" + p.Value))
                + string.Join(" ", profile.CallForwardConfigurations.Select(c => c.Destination + ">" + c.DestinationNumber));
        }

        [Fact]
        public void EveryPageReachesTheSelectedProfileAndClosingWithoutEditsChangesNoProfile()
        {
            var deviceDial = new DialConfigurationAdapter().GetConfigurations();
            var deviceForwards = new CallForwardConfigurationAdapter().GetConfigurations();
            using (var store = new TempStore())
            {
                try
                {
                    ConfigurationManager.Current.GetSetting<ConfigurationProfileSettings>().Profiles =
                        new ConfigurationProfiles { new ConfigurationProfile { Name = "Night" }, new ConfigurationProfile { Name = "Day" } };
                    var window = new ProfileWindow();
                    window.Select(window.Model.Profiles.Single(p => p.Name == "Night"));
                    window.Model.DialViewModel.Configuration.AreaCode = "89";
                    window.Model.CallForwardViewModel.Configurations.CallForwards.Add(new zalnomex.CallIt.Device.Configuration.CallForwardConfiguration("0301234", 20, 3, true, 1, false, 0, false, 0));
                    window.Close();
                    string night = Describe(Stored("Night"));

                    store.Restart();
                    ApplicationManager.Current.LoadConfiguration();
                    window = new ProfileWindow();
                    Assert.Equal("Day", window.Model.SelectedProfile.Name);
                    window.Close();

                    Assert.Equal(night, Describe(Stored("Night")));
                    Assert.DoesNotContain(Stored("Day").CallForwardConfigurations, c => c.Destination == 3);
                    foreach (var profile in new[] { Stored("Night"), Stored("Day") })
                    {
                        Assert.Equal(profile.ParameterValues.Count, profile.ParameterValues.Select(p => p.Group + "/" + p.SubId).Distinct().Count());
                        Assert.Equal(profile.CallForwardConfigurations.Count, profile.CallForwardConfigurations.Select(c => c.Destination).Distinct().Count());
                    }

                    Assert.True(new ProfileManager().ApplyProfile(Stored("Night")).Wait(5000));
                    Assert.Equal("89", new DialConfigurationAdapter().GetConfigurations().AreaCode);
                    Assert.Equal("0301234", new CallForwardConfigurationAdapter().GetConfigurations().CallForwards.Single(c => c.Destination == 3).DestinationNumber);
                    Assert.True(new ProfileManager().ApplyProfile(Stored("Day")).Wait(5000));
                    Assert.Equal(deviceDial.AreaCode, new DialConfigurationAdapter().GetConfigurations().AreaCode);
                }
                finally
                {
                    new DialConfigurationAdapter().SetConfigurations(deviceDial);
                    new CallForwardConfigurationAdapter().UpdateConfigurations(deviceForwards);
                    zalnomex.CallIt.Configuration.Configuration.Reset();
                }
            }
        }
    }
}
