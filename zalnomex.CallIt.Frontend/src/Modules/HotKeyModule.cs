/*
 * The module loads the hotkey settings, subscribes itself to the event aggregator and registers
 * itself with the dependency resolver. It takes no part in phone-event dispatch. UpdateHotKeys
 * looks up three hotkey settings by keys fetched from ResourceStrings and hands them to the
 * private params overload. Dispose unhooks and disposes every hotkey held as a key in
 * _hotkeysToId.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Holders;
using ManagedWinapi;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.ViewModels.Activities;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.ViewModels.Root;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class HotKeyModule : IModule, IDisposable
    {
        private HotkeySettings _hotkeySettings;

        public HotKeyModule()
        {
        }

        public void Initialize()
        {
            _hotkeySettings =
                DependencyResolver.Resolve<IConfigurationManager>().GetSetting<HotkeySettings>();

            DependencyResolver.Resolve<IEventAggregator>().Subscribe(this);
            DependencyResolver.AddDependency(this);
        }

        public void UpdateHotKeys()
        {
            // Each key is a resource string looked up by its numeric id, and the string is used as
            // the HotkeySettings indexer key.
            UpdateHotKeys(_hotkeySettings[ResourceStrings.GetString(10207)],
                            _hotkeySettings[ResourceStrings.GetString(10230)],
                            _hotkeySettings[ResourceStrings.GetString(10166)]);
        }

        private void UpdateHotKeys(params HotkeySetting[] hotkeys)
        { }

        /// <summary>
        /// Maps each Hotkey to an id string. Only the keys are used, in Dispose.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Hotkey, string> _hotkeysToId = 
            new System.Collections.Generic.Dictionary<Hotkey, string>();

        #region Hotkey callbacks

        private void OnHotkeyPressed(object sender, EventArgs e)
        {
        }
        #endregion

        public void ProcessEvent(PhoneEvent @event)
        { }

        public bool CanProcessEvent(PhoneEvent @event)
        {
            // Returning false means ModuleManager never routes a phone event to ProcessEvent.
            return false;
        }

        #region IDisposable

        public void Dispose()
        {
            foreach(var hotkey in _hotkeysToId.Keys)
            {
                // The handler is detached before the hotkey is disposed, so no callback reaches
                // this module from a disposed hotkey.
                hotkey.HotkeyPressed -= OnHotkeyPressed;
                hotkey.Dispose();
            }
        }

        #endregion
    }
}
