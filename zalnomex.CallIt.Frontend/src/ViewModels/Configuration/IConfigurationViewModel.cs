using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    /// <summary>
    /// A configuration tab whose changes the configuration window writes back to the device.
    /// </summary>
    public interface IConfigurationViewModel
    {
        AsyncOperation Save();
    }
}
