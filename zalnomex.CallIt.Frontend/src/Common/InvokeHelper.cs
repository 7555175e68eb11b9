using System;

namespace zalnomex.CallIt.Frontend.Common
{
    /// <summary>
    /// Runs an action on the user-interface thread (at once when already there, or when there is no application).
    /// </summary>
    public static class InvokeHelper
    {
        public static void Invoke(Action action)
        {
            App.RunOnUiThread(action);
        }
    }
}
