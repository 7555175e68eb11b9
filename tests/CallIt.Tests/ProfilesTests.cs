using System.Linq;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Profiles;
using CallForwardConfiguration = zalnomex.CallIt.Configuration.CallForwardConfiguration;

namespace CallIt.Tests
{
    [Collection("Device")]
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
    }
}
