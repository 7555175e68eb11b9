using System;
using System.Threading;
using zalnomex.CallIt.Configuration;
using NLog;
using SKYPE4COMLib;
using System.Diagnostics;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Process-wide singleton; status changes and restores are serialized on the same lock that
    /// guards creation.
    /// </summary>
    public class SkypeHelper
    {
        private static readonly object objectToLock = new object();
        private static volatile SkypeHelper instance;
        private static readonly Logger log = LogManager.GetLogger("zalnomex.CallIt.Frontend.Tools.SkypeHelper");
        private SkypeStatus? lastSkypeStatus = null;

        private SkypeHelper()
        {
        }

        public static SkypeHelper Current
        {
            get
            {
                // Double-checked creation; the volatile field makes the instance written under the
                // lock visible to readers that skip it.
                if (instance == null)
                {
                    bool lockTaken = false;

                    try
                    {
                        Monitor.Enter(objectToLock, ref lockTaken);
                        if (instance == null)
                        {
                            instance = new SkypeHelper();
                        }

                    }
                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(objectToLock);
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Stores the status found before the change so RestoreLastSkypeStatus can put it back. If
        /// the status already matches, the earlier stored value is kept.
        /// </summary>
        public void ChangeSkypeStatus(SkypeStatus newStatus)
        {
            if (log.IsTraceEnabled)
                log.Trace("Want to change the skpe status to {0}", newStatus);

            bool lockTaken = false;

            try
            {
                Monitor.Enter(objectToLock, ref lockTaken);

                // Without a running Skype process this returns before any COM activation, and the
                // stored status is left untouched.
                if (!IsSkypeProcessRunning())
                {
                    if (log.IsTraceEnabled)
                        log.Trace("Skype Process was not running!");

                    return;
                }

                Type skypeType = Type.GetTypeFromCLSID(new Guid("830690FC-BE8A-477C-9D9E-D1F824577FAB"));
                Skype skype = (Skype)Activator.CreateInstance(skypeType);

                TUserStatus currentStatus = skype.CurrentUserStatus;

                skype.ChangeUserStatus(TUserStatus.cusOfflineButVmAvailable); // Need to switch off skype out of band information, otherwise it is not possible to change the status
                skype.CreateApplication("CallIt");

                // These casts assume SkypeStatus shares its numeric values with TUserStatus.
                if (currentStatus != (TUserStatus)newStatus)
                {
                    if (log.IsTraceEnabled)
                        log.Trace("Current Skpe Status is {0}, storing and setting value to the new one.", currentStatus);

                    lastSkypeStatus = (SkypeStatus)currentStatus;
                    skype.ChangeUserStatus((TUserStatus)newStatus);

                    if (log.IsTraceEnabled)
                        log.Trace("Skype Status successfully changed to {0}", newStatus);
                }
                else
                {
                    if (log.IsTraceEnabled)
                        log.Trace("User Status {0} did not change.", newStatus);
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(objectToLock);
            }
        }

        public void RestoreLastSkypeStatus()
        {
            if (log.IsTraceEnabled)
                log.Trace("Want to restore the last skype status");

            bool lockTaken = false;

            try
            {
                Monitor.Enter(objectToLock, ref lockTaken);

                if (!IsSkypeProcessRunning())
                {
                    if (log.IsTraceEnabled)
                        log.Trace("Skype Process was not running!");

                    return;
                }

                // A restore with nothing stored is a no-op, so calling it without a preceding
                // change is harmless.
                if (lastSkypeStatus == null)
                {
                    if (log.IsTraceEnabled)
                        log.Trace("No skype status was stored, so no change required.");

                    return;
                }

                Type skypeType = Type.GetTypeFromCLSID(new Guid("830690FC-BE8A-477C-9D9E-D1F824577FAB"));
                Skype skype = (Skype)Activator.CreateInstance(skypeType);

                skype.ChangeUserStatus(TUserStatus.cusOfflineButVmAvailable); // Need to switch off skype out of band information, otherwise it is not possible to change the status
                skype.CreateApplication("CallIt");

                //Restore state
                if (log.IsTraceEnabled)
                    log.Trace("Skype Status {0} was stored.", lastSkypeStatus.Value);

                TUserStatus currentStatus = skype.CurrentUserStatus;

                if (currentStatus != (TUserStatus)lastSkypeStatus.Value)
                {
                    skype.ChangeUserStatus((TUserStatus)lastSkypeStatus.Value);

                    if (log.IsTraceEnabled)
                        log.Trace("Status was restored to {0}", lastSkypeStatus.Value);

                    // Cleared only after an actual change; if Skype already shows the stored
                    // status, it stays stored and a later restore applies it again.
                    lastSkypeStatus = null;
                }
                else
                {
                    if (log.IsTraceEnabled)
                        log.Trace("Skype Status {0} did not change.", lastSkypeStatus.Value);
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(objectToLock);
            }
        }

        #region private static methods ###################################################################
        /// <summary>
        /// Matches processes named exactly "Skype" with no extension; any count above zero counts
        /// as running.
        /// </summary>
        public static void MuteSkypeVolume(ConfigurationManager configuration)
        {
            SetSkypeMute(true);
        }

        public static void UnmuteSkypeVolume(ConfigurationManager configuration)
        {
            SetSkypeMute(false);
        }

        private static void SetSkypeMute(bool mute)
        {
            lock (objectToLock)
            {
                if (IsSkypeProcessRunning())
                {
                    Skype skype = (Skype)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("830690FC-BE8A-477C-9D9E-D1F824577FAB")));
                    skype.Mute = mute;
                }
            }
        }

        private static bool IsSkypeProcessRunning()
        {
            Process[] skypeProcesses = Process.GetProcessesByName("Skype");
            bool isRunning = skypeProcesses.Length > 0;

            return isRunning;
        }
        #endregion
    }
}
