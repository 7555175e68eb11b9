// Stands in for the phone device layer's headset part: the kinds of contact provider a contact can come from.
namespace zalnomex.CallIt.Device.Plantronics
{
    public enum ContactProviderTypes
    {
        Plantronics
    }
}
