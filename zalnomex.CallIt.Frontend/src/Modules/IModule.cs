/*
 * Defines a disposable module that is initialized and that checks and processes phone events.
 */
using System;
using zalnomex.CallIt.Device.Manager;

namespace zalnomex.CallIt.Frontend.Modules
{
    public interface IModule : IDisposable
    {
        void Initialize();

        void ProcessEvent(PhoneEvent @event);

        bool CanProcessEvent(PhoneEvent @event);
    }
}
