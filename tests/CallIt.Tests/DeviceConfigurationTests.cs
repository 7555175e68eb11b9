using Xunit;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace CallIt.Tests
{
    [Collection("Device")]
    public class DeviceConfigurationTests
    {
        [Fact]
        public void ADialTabChangeIsSavedToTheDevice()
        {
            var viewModel = new DialViewModel(new DialConfigurationAdapter());
            viewModel.Configuration = new DialConfigurationAdapter().GetConfigurations();
            viewModel.Configuration.AreaCode = "89";

            Assert.True(((IConfigurationViewModel)viewModel).Save().Wait(5000));

            Assert.Equal("89", new DialConfigurationAdapter().GetConfigurations().AreaCode);
        }
    }
}
