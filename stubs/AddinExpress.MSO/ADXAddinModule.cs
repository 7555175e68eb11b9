// Stand-in for Add-in Express's ADXAddinModule: the host connects it and raises its events.
namespace AddinExpress.MSO
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    public enum ADXOfficeHostApp
    {
        ohaOutlook = 1
    }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);

    public class ADXErrorEventArgs : EventArgs
    {
        public Exception ADXError { get; private set; }
    }

    public class ADXAddinModule : Component
    {
        private const string OutlookAddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public string AddinName { get; set; }

        public string Description { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public object HostApplication { get; private set; }

        public int HostMajorVersion { get; private set; }

        public event ADXEvents_EventHandler AddinStartupComplete;

        public event ADXError_EventHandler OnError;

        public static void ADXRegister(Type t)
        {
            var module = (ADXAddinModule)Activator.CreateInstance(t);
            using (var key = (module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(OutlookAddinsKey + ProgIdOf(t)))
            {
                key.SetValue("FriendlyName", module.AddinName ?? t.Name);
                key.SetValue("Description", module.Description ?? string.Empty);
                key.SetValue("LoadBehavior", 3);
            }
        }

        public static void ADXUnregister(Type t)
        {
            var module = (ADXAddinModule)Activator.CreateInstance(t);
            (module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser).DeleteSubKeyTree(OutlookAddinsKey + ProgIdOf(t), false);
        }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        public void Connect(object hostApplication, int hostMajorVersion)
        {
            HostApplication = hostApplication;
            HostMajorVersion = hostMajorVersion;
        }

        public void RaiseAddinStartupComplete()
        {
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        }

        private static string ProgIdOf(Type t)
        {
            var attributes = t.GetCustomAttributes(typeof(ProgIdAttribute), false);
            return attributes.Length > 0 ? ((ProgIdAttribute)attributes[0]).Value : t.FullName;
        }
    }
}
