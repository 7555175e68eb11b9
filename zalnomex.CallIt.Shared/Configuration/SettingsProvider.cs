// The settings store as a provider of settings objects, and one shared instance of a class.
namespace zalnomex.CallIt.Configuration
{
   public class SettingsProvider : IConfigurationManager
   {
      public T GetSetting<T>() where T : class, new()
      {
         return Configuration.Current.GetSetting<T>();
      }
   }

   public static class Singleton<T> where T : new()
   {
      private static readonly T instance = new T();

      public static T Instance
      {
         get { return instance; }
      }
   }
}
