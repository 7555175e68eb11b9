using Xunit;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Frontend.ViewModels.Diagnostics;

namespace CallIt.Tests
{
    [Collection("Device")]
    public class DiagnosticsTests
    {
        [Fact]
        public void TheModelCheckReportsAMissingDevice()
        {
            var diagnostic = new DeviceModelDiagnostic();
            SimulatedDevice.IsConnected = false;
            try
            {
                diagnostic.Run();
            }
            finally
            {
                SimulatedDevice.IsConnected = true;
            }

            Assert.True(diagnostic.HasError);
            Assert.False(diagnostic.HasCompleted);
            Assert.Equal("Exception of type 'zalnomex.CallIt.Device.Exceptions.DeviceNotFoundException' was thrown." + System.Environment.NewLine, diagnostic.Result);
        }
    }
}
