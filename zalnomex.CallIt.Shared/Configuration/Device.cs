// Device values kept in the configuration (connection type, model) as named strings.
namespace zalnomex.CallIt.Configuration.Device
{
   using System.Linq;

   using zalnomex.CallIt.Configuration.Settings;

   public static class ConfigurationValueNames
   {
      public const string DeviceConnectionType = "DeviceConnectionType";
      public const string DeviceModel = "DeviceModel";
   }

   public static class DeviceConnectionType
   {
      public const string LibrarySerial = "LibrarySerial";
      public const string Usb = "Usb";
      public const string Dx = "Dx";
   }

   public static class AppConfiguration
   {
      public static string GetStringValue(string name)
      {
         ConfigurationValue value = Configuration.Current.GetSetting<DeviceSettings>().Values.FirstOrDefault(v => v.Name == name);
         return value == null ? null : value.Value;
      }
   }
}

namespace zalnomex.CallIt.Configuration.Localization
{
   public static class Luc
   {
      public const string PassedValueTypeDidnTMatchTheEnumType = "The passed value's type did not match the enum type.";
   }
}
