/*
 * Runs file save actions and turns lock and access failures into user notifications instead of
 * exceptions. Both methods classify an IOException by the low 16 bits of its HRESULT and rethrow
 * any IOException that is neither a sharing nor a lock violation.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using zalnomex.CallIt.Frontend.Views;

namespace zalnomex.CallIt.Frontend.Tools
{
    public static class FileTools
    {
        /// <summary>
        /// Returns true only when the action completes; a recognised lock or access failure shows a
        /// notification and returns false.
        /// </summary>
        public static bool DoFileSaveOperationWithExceptionHandling(Action fileSaveAction, string filePath)
        {
            try
            {
                fileSaveAction();
                return true;
            }
            catch (IOException ex)
            {
                const int sharingViolation = 32;
                const int lockViolation = 33;

                // A sharing violation carries HRESULT 0x80070020, and masking with 0xFFFF gives
                // 0x20, which is 32.
                var errorCode = Marshal.GetHRForException(ex) & 0xFFFF;
                if (errorCode == sharingViolation || errorCode == lockViolation)
                {
                    Notifications.ShowFileLockedMessage(filePath);
                }
                else
                {
                    // A bare throw rethrows with the original stack trace.
                    throw;
                }
            }
            catch (UnauthorizedAccessException)
            {
                Notifications.ShowFileWriteDeniedMessage(filePath);
            }

            return false;
        }

        /// <summary>
        /// Takes an exception that was already caught; any type other than IOException or
        /// UnauthorizedAccessException is ignored and the method returns silently.
        /// </summary>
        public static void HandleFileSaveException(Exception exception, string filePath)
        {
            var ioException = exception as IOException;
            if (ioException != null)
            {
                const int sharingViolation = 32;
                const int lockViolation = 33;

                int errorCode = Marshal.GetHRForException(ioException) & 0xFFFF;
                if (errorCode == sharingViolation || errorCode == lockViolation)
                {
                    Notifications.ShowFileLockedMessage(filePath);
                }
                else
                {
                    throw ioException;
                }
            }

            var unauthorizedAccessException = exception as UnauthorizedAccessException;
            if (unauthorizedAccessException != null)
            {
                Notifications.ShowFileWriteDeniedMessage(filePath);
            }
        }
    }
}
