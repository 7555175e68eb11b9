/*
 * Exposes the trial-day count and five limits (attempts, grace period, ceiling, expiry warning,
 * deadline) as short-valued properties. Each limit has a field for its value and its own bit in
 * Flags that says whether it is in force. Getters call ActivateLicense before they read fields.
 * The used counts live on Usage and are reached only while Flags has some bit of
 * Options.Combo36352. Limit setters need CanChangeAutoUpdate to be true, always store the value,
 * and then set or clear that limit's bit; the Remaining properties clamp limit minus used at zero
 * without checking those bits.
 */
using System;

namespace Holders {

    internal sealed partial class LicenseClient {

        /// <summary>
        /// Trial days consumed, chosen in order: the full TrialDays when ErrorKind flags it,
        /// otherwise zero unless a statusCallback exists and Option16384 is set, in which case the
        /// time since the callback's StartTime is measured.
        /// </summary>
        public short DaysUsed {
            get {
                // ActivateLicense runs before any field is read, as in the other getters here that
                // read fields directly; no setter in this file calls it.
                bool e = ActivateLicense();
                // With FeatureFlags.Option8192 in ErrorKind the whole trial counts as used, so
                // DaysRemaining works out to TrialDays - TrialDays = 0.
                if (((ErrorKind & FeatureFlags.Option8192) 
                            != 0)) {
                    return this.TrialDays;
                }
                // Without a statusCallback there is no StartTime to measure from, so zero days are
                // reported.
                if ((this.statusCallback == null)) {
                    return 0;
                }
                // Elapsed time is counted only while Option16384 is set; without it the
                // fall-through below also returns zero.
                if (((this.Flags & Options.Option16384) 
                            != 0)) {
                    // A TimeSpan is built from the value SingletonHolder0932 returns and the
                    // callback's StartTime, and InstanceHolder0218 turns it into the number that
                    // is cast to short.
                    TimeSpan d = InstanceHolder0492.Invoke(SingletonHolder0932.Invoke(), this.statusCallback.StartTime);
                    return ((short)(InstanceHolder0218.Invoke(ref d)));
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Trial days left, never negative: TrialDays 30 with DaysUsed 12 gives 18, while DaysUsed
        /// 35 gives -5, which is raised to 0. The subtraction is done in int and cast to short
        /// before the clamp.
        /// </summary>
        public short DaysRemaining {
            get {
                short d = ((short)((this.TrialDays - this.DaysUsed)));
                if ((d < 0)) {
                    d = 0;
                }
                return d;
            }
        }

        /// <summary>
        /// The getter returns MaxAttempts whatever HasAttemptLimit says, so after the limit is
        /// switched off it still returns the last value stored.
        /// </summary>
        public short AttemptLimit {
            get {
                bool d = ActivateLicense();
                return this.MaxAttempts;
            }
            set {
                // Changing any limit in this file needs CanChangeAutoUpdate to be exactly true;
                // otherwise Slot026 builds an exception from resource string 146663, which is
                // thrown before anything is stored.
                if ((this.CanChangeAutoUpdate != true)) {
                    throw Slot026.Invoke(ResourceStrings.GetString(146663));
                }
                // The value is kept even when the check below switches the limit off, so a later
                // read of AttemptLimit returns that 0, negative or 32767 rather than the previous
                // limit.
                this.MaxAttempts = value;
                // For a short, >= 32767 matches only 32767, so this accepts the same values as the
                // == 32767 tests in the other setters: zero, negatives and 32767 disable the
                // limit.
                if (((this.MaxAttempts <= 0) 
                            || (this.MaxAttempts >= 32767))) {
                    // The mask lists every option except Option32768, so the AND clears only the
                    // attempt-limit bit and leaves the rest of Flags as it was.
                    this.Flags = (this.Flags & (Options.Option1
                                    | Options.Option2
                                    | Options.Option4
                                    | Options.Option8
                                    | Options.Option16
                                    | Options.Option32
                                    | Options.Option64
                                    | Options.Option128
                                    | Options.Option256
                                    | Options.Option512
                                    | Options.Option1024
                                    | Options.Option2048
                                    | Options.Option4096
                                    | Options.Option8192
                                    | Options.Option16384
                                    | Options.Option65536
                                    | Options.Option131072
                                    | Options.Option262144
                                    | Options.Option524288
                                    | Options.Option1048576
                                    | Options.Option2097152
                                    | Options.Option4194304
                                    | Options.Option8388608
                                    | Options.Option16777216
                                    | Options.Option33554432
                                    | Options.Option67108864
                                    | Options.Option134217728
                                    | Options.Option268435456
                                    | Options.Option536870912
                                    | Options.Option1073741824
                                    | Options.Option2147483648));
                    return;
                }
                // Any value from 1 to 32766 switches the limit on; setting 5, for example, sets
                // Option32768 and HasAttemptLimit then reads true.
                this.Flags = (this.Flags | Options.Option32768);
            }
        }
        
        /// <summary>
        /// Reads and writes Usage.Attempts only while Flags has some bit of Combo36352; otherwise
        /// the getter returns 0 and the setter drops the value without an error, the same gate the
        /// other Used properties use.
        /// </summary>
        public short AttemptsUsed {
            get {
                bool d = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    return ((short)(this.Usage.Attempts));
                }
                return 0;
            }
            set {
                bool e = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    this.Usage.Attempts = value;
                }
            }
        }
        
        /// <summary>
        /// AttemptLimit 10 with AttemptsUsed 3 gives 7, and AttemptsUsed 12 gives -2, which is
        /// clamped to 0. A disabled limit stored as 0 yields 0, but one stored as 32767 yields a
        /// large remainder, so callers check HasAttemptLimit first.
        /// </summary>
        public short AttemptsRemaining {
            get {
                short d = ((short)((this.AttemptLimit - this.AttemptsUsed)));
                if ((d < 0)) {
                    d = 0;
                }
                return d;
            }
        }

        /// <summary>
        /// Reports the bit that the AttemptLimit setter sets for 1 to 32766 and clears for any
        /// other value.
        /// </summary>
        public bool HasAttemptLimit {
            get {
                bool d = ActivateLicense();
                return ((this.Flags & Options.Option32768) 
                            != 0);
            }
        }

        /// <summary>
        /// Works like AttemptLimit but is backed by GraceDays and the Option256 bit; the getter
        /// returns GraceDays even when the bit is clear.
        /// </summary>
        public short GracePeriodDays {
            get {
                bool d = ActivateLicense();
                return this.GraceDays;
            }
            set {
                if ((this.CanChangeAutoUpdate != true)) {
                    throw Slot026.Invoke(ResourceStrings.GetString(146663));
                }
                // Stored before the range check, so a disabling value still replaces the old one.
                this.GraceDays = value;
                // Zero, negatives and 32767 mean no grace period.
                if (((this.GraceDays <= 0) 
                            || (this.GraceDays == 32767))) {
                    // Every option except Option256 is listed, so only the grace-period bit is
                    // cleared.
                    this.Flags = (this.Flags & (Options.Option1
                                    | Options.Option2
                                    | Options.Option4
                                    | Options.Option8
                                    | Options.Option16
                                    | Options.Option32
                                    | Options.Option64
                                    | Options.Option128
                                    | Options.Option512
                                    | Options.Option1024
                                    | Options.Option2048
                                    | Options.Option4096
                                    | Options.Option8192
                                    | Options.Option16384
                                    | Options.Option32768
                                    | Options.Option65536
                                    | Options.Option131072
                                    | Options.Option262144
                                    | Options.Option524288
                                    | Options.Option1048576
                                    | Options.Option2097152
                                    | Options.Option4194304
                                    | Options.Option8388608
                                    | Options.Option16777216
                                    | Options.Option33554432
                                    | Options.Option67108864
                                    | Options.Option134217728
                                    | Options.Option268435456
                                    | Options.Option536870912
                                    | Options.Option1073741824
                                    | Options.Option2147483648));
                    return;
                }
                // A value from 1 to 32766 switches the grace period on.
                this.Flags = (this.Flags | Options.Option256);
            }
        }

        /// <summary>
        /// Reflects the bit the GracePeriodDays setter sets or clears.
        /// </summary>
        public bool HasGracePeriod {
            get {
                bool d = ActivateLicense();
                return ((this.Flags & Options.Option256) 
                            != 0);
            }
        }

        /// <summary>
        /// Works like AttemptLimit but is backed by CeilingValue and the Option512 bit.
        /// </summary>
        public short CeilingLimit {
            get {
                bool d = ActivateLicense();
                return this.CeilingValue;
            }
            set {
                if ((this.CanChangeAutoUpdate != true)) {
                    throw Slot026.Invoke(ResourceStrings.GetString(146663));
                }
                // Kept even when the check below disables the ceiling.
                this.CeilingValue = value;
                if (((this.CeilingValue <= 0) 
                            || (this.CeilingValue == 32767))) {
                    // The mask leaves out only Option512, so the ceiling bit alone is cleared.
                    this.Flags = (this.Flags & (Options.Option1
                                    | Options.Option2
                                    | Options.Option4
                                    | Options.Option8
                                    | Options.Option16
                                    | Options.Option32
                                    | Options.Option64
                                    | Options.Option128
                                    | Options.Option256
                                    | Options.Option1024
                                    | Options.Option2048
                                    | Options.Option4096
                                    | Options.Option8192
                                    | Options.Option16384
                                    | Options.Option32768
                                    | Options.Option65536
                                    | Options.Option131072
                                    | Options.Option262144
                                    | Options.Option524288
                                    | Options.Option1048576
                                    | Options.Option2097152
                                    | Options.Option4194304
                                    | Options.Option8388608
                                    | Options.Option16777216
                                    | Options.Option33554432
                                    | Options.Option67108864
                                    | Options.Option134217728
                                    | Options.Option268435456
                                    | Options.Option536870912
                                    | Options.Option1073741824
                                    | Options.Option2147483648));
                    return;
                }
                // A value from 1 to 32766 switches the ceiling on.
                this.Flags = (this.Flags | Options.Option512);
            }
        }
        
        /// <summary>
        /// Gated on Combo36352 like AttemptsUsed: outside the gate the getter returns 0 and a write
        /// to Usage.Ceiling is skipped.
        /// </summary>
        public short CeilingUsed {
            get {
                bool d = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    return ((short)(this.Usage.Ceiling));
                }
                return 0;
            }
            set {
                bool e = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    this.Usage.Ceiling = value;
                }
            }
        }
        
        /// <summary>
        /// CeilingLimit 100 with CeilingUsed 40 gives 60, and CeilingUsed 130 gives -30, which is
        /// clamped to 0; HasCeilingLimit is not consulted.
        /// </summary>
        public short CeilingRemaining {
            get {
                short d = ((short)((this.CeilingLimit - this.CeilingUsed)));
                if ((d < 0)) {
                    d = 0;
                }
                return d;
            }
        }

        /// <summary>
        /// Reflects the bit the CeilingLimit setter sets or clears.
        /// </summary>
        public bool HasCeilingLimit {
            get {
                bool d = ActivateLicense();
                return ((this.Flags & Options.Option512) 
                            != 0);
            }
        }

        /// <summary>
        /// Works like AttemptLimit but is backed by ExpiryWarningDays and the Option1024 bit.
        /// </summary>
        public short ExpiryWarningLimit {
            get {
                bool d = ActivateLicense();
                return this.ExpiryWarningDays;
            }
            set {
                if ((this.CanChangeAutoUpdate != true)) {
                    throw Slot026.Invoke(ResourceStrings.GetString(146663));
                }
                // Kept even when the check below disables the warning limit.
                this.ExpiryWarningDays = value;
                if (((this.ExpiryWarningDays <= 0) 
                            || (this.ExpiryWarningDays == 32767))) {
                    // The mask leaves out only Option1024, so only the expiry-warning bit is
                    // cleared.
                    this.Flags = (this.Flags & (Options.Option1
                                    | Options.Option2
                                    | Options.Option4
                                    | Options.Option8
                                    | Options.Option16
                                    | Options.Option32
                                    | Options.Option64
                                    | Options.Option128
                                    | Options.Option256
                                    | Options.Option512
                                    | Options.Option2048
                                    | Options.Option4096
                                    | Options.Option8192
                                    | Options.Option16384
                                    | Options.Option32768
                                    | Options.Option65536
                                    | Options.Option131072
                                    | Options.Option262144
                                    | Options.Option524288
                                    | Options.Option1048576
                                    | Options.Option2097152
                                    | Options.Option4194304
                                    | Options.Option8388608
                                    | Options.Option16777216
                                    | Options.Option33554432
                                    | Options.Option67108864
                                    | Options.Option134217728
                                    | Options.Option268435456
                                    | Options.Option536870912
                                    | Options.Option1073741824
                                    | Options.Option2147483648));
                    return;
                }
                // A value from 1 to 32766 switches the expiry-warning limit on.
                this.Flags = (this.Flags | Options.Option1024);
            }
        }
        
        /// <summary>
        /// Reads and writes Usage.ExpiryWarning under the same Combo36352 gate, returning 0 or
        /// skipping the write outside it.
        /// </summary>
        public short ExpiryWarningUsed {
            get {
                bool d = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    return ((short)(this.Usage.ExpiryWarning));
                }
                return 0;
            }
            set {
                bool e = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    this.Usage.ExpiryWarning = value;
                }
            }
        }
        
        /// <summary>
        /// ExpiryWarningLimit 14 with ExpiryWarningUsed 20 gives -6, which is clamped to 0; with 5
        /// used the result is 9.
        /// </summary>
        public short ExpiryWarningRemaining {
            get {
                short d = ((short)((this.ExpiryWarningLimit - this.ExpiryWarningUsed)));
                if ((d < 0)) {
                    d = 0;
                }
                return d;
            }
        }

        /// <summary>
        /// Reflects the bit the ExpiryWarningLimit setter sets or clears.
        /// </summary>
        public bool HasExpiryWarningLimit {
            get {
                bool d = ActivateLicense();
                return ((this.Flags & Options.Option1024) 
                            != 0);
            }
        }

        /// <summary>
        /// Works like AttemptLimit but is backed by DeadlineValue and the Option2048 bit.
        /// </summary>
        public short DeadlineLimit {
            get {
                bool d = ActivateLicense();
                return this.DeadlineValue;
            }
            set {
                if ((this.CanChangeAutoUpdate != true)) {
                    throw Slot026.Invoke(ResourceStrings.GetString(146663));
                }
                // Kept even when the check below disables the deadline.
                this.DeadlineValue = value;
                if (((this.DeadlineValue <= 0) 
                            || (this.DeadlineValue == 32767))) {
                    // The mask leaves out only Option2048, so only the deadline bit is cleared.
                    this.Flags = (this.Flags & (Options.Option1
                                    | Options.Option2
                                    | Options.Option4
                                    | Options.Option8
                                    | Options.Option16
                                    | Options.Option32
                                    | Options.Option64
                                    | Options.Option128
                                    | Options.Option256
                                    | Options.Option512
                                    | Options.Option1024
                                    | Options.Option4096
                                    | Options.Option8192
                                    | Options.Option16384
                                    | Options.Option32768
                                    | Options.Option65536
                                    | Options.Option131072
                                    | Options.Option262144
                                    | Options.Option524288
                                    | Options.Option1048576
                                    | Options.Option2097152
                                    | Options.Option4194304
                                    | Options.Option8388608
                                    | Options.Option16777216
                                    | Options.Option33554432
                                    | Options.Option67108864
                                    | Options.Option134217728
                                    | Options.Option268435456
                                    | Options.Option536870912
                                    | Options.Option1073741824
                                    | Options.Option2147483648));
                    return;
                }
                // A value from 1 to 32766 switches the deadline on.
                this.Flags = (this.Flags | Options.Option2048);
            }
        }
        
        /// <summary>
        /// Has only a getter: it returns Usage.Deadline cast to short while Flags has some bit of
        /// Combo36352, and 0 otherwise.
        /// </summary>
        public short DeadlineUsed {
            get {
                bool d = ActivateLicense();
                if (((this.Flags & Options.Combo36352) 
                            != 0)) {
                    return ((short)(this.Usage.Deadline));
                }
                return 0;
            }
        }
    }
}
