using Microsoft.VisualBasic;
using System;
using System.IO;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Turns sharing and lock errors, and access-denied errors, raised while saving into messages
    /// shown to the user.
    /// </summary>
    public static class FileTools
    {
        /// <summary>
        /// Convenience method used for handling the most "common" exceptions such as FileAccessDenied and FileIsLocked. The idea is to abstract
        /// common exceptions that need to be caught and handle saving files across the application. The delegates are made for syncronus file save operations suchs as:
        /// 	FileTools.DoFileSaveOperationWithExceptionHandling( () => app.WorkflowExecutable.SaveWorkflow(), app.WorkflowExecutable.FilePath );
        /// </summary>
        /// <param name="fileSaveAction"></param>
        /// <param name="filePath"></param>
        public static Boolean DoFileSaveOperationWithExceptionHandling(Action fileSaveAction, String filePath)
        {
            try
            {
                fileSaveAction();

                return true;
            }
            catch (IOException exception)
            {
                // The low 16 bits of the HRESULT carry the Win32 error code. For example,
                // 0x80070020 & 0xFFFF gives 32, a sharing violation, and 33 is a lock violation.
                var hr = System.Runtime.InteropServices.Marshal.GetHRForException(exception) & 65535;

                if (hr == 32 || hr == 33)
                {
                    FileErrorMessages.DisplayFileLockMessage(filePath);
                }
                else
                {
                    throw;
                }
            }
            catch (UnauthorizedAccessException)
            {
                FileErrorMessages.DisplayFileAccessDeniedMessage(filePath);
            }

            return false;
        }

        /// <summary>
        /// Works like the method above for an exception that has already been caught. It returns
        /// nothing, so the caller cannot tell whether a message was shown.
        /// </summary>
        public static void HandleFileSaveException(Exception exception, String filePath)
        {
            if (exception is IOException)
            {
                var ioEx = exception as IOException;
                var hr = System.Runtime.InteropServices.Marshal.GetHRForException(ioEx) & 65535;
                
                if (hr == 32 || hr == 33)
                {
                    FileErrorMessages.DisplayFileLockMessage(filePath);
                }
                else
                {
                    throw ioEx;
                }
            }
            if (exception is UnauthorizedAccessException)
            {
                FileErrorMessages.DisplayFileAccessDeniedMessage(filePath);
            }            
        }
    }
}
