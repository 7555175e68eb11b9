/*
 * The manager holds a list of modules and forwards every PhoneManager event to the modules that
 * accept it. Initialize initializes all modules before subscribing to NewPhoneEvent, so no event
 * is dispatched to an uninitialized module. Each event is handed to the thread pool. Handling then
 * runs under a single lock, so events are processed one at a time, though not necessarily in the
 * order they were raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared;
using PhoneManager = zalnomex.CallIt.Frontend.Tools.PhoneManager;
using PhoneEventArgs = zalnomex.CallIt.Frontend.Tools.PhoneEventArgs;

namespace zalnomex.CallIt.Frontend.Modules
{
    public class ModuleManager : IDisposable
    {
        private readonly List<IModule> _modules;
        private readonly PhoneManager _phoneManager;
        private readonly object _lockObj;

        public ModuleManager(List<IModule> modules, PhoneManager phoneManager)
        {
            // The list is stored as passed, not copied.
            _modules = modules;
            _phoneManager = phoneManager;
            _lockObj = new object();
        }

        public void Initialize()
        {
            foreach (var module in _modules)
            {
                module.Initialize();
            }

            _phoneManager.NewPhoneEvent += OnPhoneEvent;
        }

        private void OnPhoneEvent(object sender, PhoneEventArgs e)
        {
            // Queuing returns at once, so the thread raising the event is not blocked by module
            // work.
            ThreadPool.QueueUserWorkItem((o) => HandlePhoneEvent(e.Event));
        }

        private void HandlePhoneEvent(PhoneEvent @event)
        {
            List<IModule> availableModules;

            lock (_lockObj)
            {
                // Modules are filtered by CanProcessEvent, so ProcessEvent only sees events the
                // module accepted.
                availableModules = _modules.Where(m => m.CanProcessEvent(@event)).ToList();

                foreach (var module in availableModules)
                {
                    try
                    {
                        module.ProcessEvent(@event);
                    }
                    catch (Exception ex)
                    {
                        // The exception is written out and swallowed, so one failing module does
                        // not stop the remaining modules from receiving the event.
                        DynamicConsole.WriteException(ex);
                    }
                }
            }
        }

        public void Dispose()
        {
            foreach (var module in _modules)
            {
                module.Dispose();
            }

            _phoneManager.NewPhoneEvent -= OnPhoneEvent;
        }
    }
}
