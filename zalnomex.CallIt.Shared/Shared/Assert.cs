// Checks of the shared library that stop a run with a message when a value is not the expected one.
namespace zalnomex.CallIt.Shared
{
    using System;
    using System.Collections.Generic;

    public static class Assert
    {
        public static void IsEqual<T>(T actual, T expected, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(actual, expected))
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
