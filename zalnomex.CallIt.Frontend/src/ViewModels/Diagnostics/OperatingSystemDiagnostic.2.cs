/*
 * Diagnostic that records the operating system version string as its result and marks completion,
 * or records the exception text and flags an error if that fails.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    using System;

    using zalnomex.CallIt.Device.Controller;

    public class OperatingSystemDiagnostic : SystemDiagnostic
    {
        public OperatingSystemDiagnostic()
            : base("Device-Controller info")
        {
        }

        public DeviceController DeviceController { get; set; }

        /// <summary>
        /// Invoked by the base Run, which clears the flags beforehand and copies the collected text
        /// into Result afterwards.
        /// </summary>
        protected override void RunCore()
        {
            try
            {
                this.AppendResult(Environment.OSVersion.ToString());
                this.HasCompleted = true;
            }
            catch (Exception ex)
            {
                this.AppendResult(ex.ToString());
                this.HasError = true;
            }
        }
    }
}
