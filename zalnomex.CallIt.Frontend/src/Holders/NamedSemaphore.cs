/*
 * Wraps a handle obtained from NativeMethods.CreateHandle with the given initialState, mode and
 * name. Wait throws the ErrorFactory exception when WaitForHandle fails and otherwise returns the
 * error code it reports.
 */
using System;
using System.Security.Permissions;
using System.Threading;

namespace Holders
{
  internal sealed class NamedSemaphore : WaitHandle
  {
    internal NamedSemaphore(int initialState, int mode, string name)
    {
      IntPtr ptr = NativeMethods.CreateHandle(IntPtr.Zero, initialState, mode, name);
      HandleAssigner.Invoke(this, ptr);
    }
    internal int Wait() { return Wait(1); }
    internal int Wait(int mode)
    {
      int errorCode = 0;

      if (!NativeMethods.WaitForHandle(HandleAccessor.Invoke(this), mode, out errorCode))
        throw ErrorFactory.Invoke();

      return errorCode;
    }
  }
}
