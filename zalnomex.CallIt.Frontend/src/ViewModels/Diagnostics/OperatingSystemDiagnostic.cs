/*
 * Diagnostic step that reports the operating system version through the shared result text of its
 * base class.
 */
using System;
using zalnomex.CallIt.Device.Controller;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    public class OperatingSystemDiagnostic : SystemDiagnostic
    {
        private DeviceController deviceController;

        public OperatingSystemDiagnostic()
            : base("Betriebssystem")
        {

        }

        public DeviceController DeviceController
        {
            get
            {
                return deviceController;
            }
            set
            {
                deviceController = value;
            }
        }

        /// <summary>
        /// On success the version string becomes one result line and HasCompleted is set. On
        /// failure the exception text is recorded and HasError is set, while HasCompleted stays
        /// false because Run cleared it beforehand.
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
