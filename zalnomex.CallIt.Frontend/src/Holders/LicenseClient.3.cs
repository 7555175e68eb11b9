/*
 * Exposes license state on LicenseClient. Most getters call ActivateLicense before reading Flags
 * or FeatureBits, so they read state after activation. Each option setter toggles a single bit in
 * Flags, and only when CanChangeAutoUpdate allows it. TryValidate checks that the required fields
 * are present before signature verification. Dispose(true) runs a fixed teardown sequence and
 * swallows any exception it raises.
 */
using System;

namespace Holders
{
  internal sealed partial class LicenseClient
  {
    /// <summary>
    /// Activates first, then stores value in Usage.Count only when Flags shares at least one bit
    /// with Options.Combo36352. Otherwise it returns without changing the count, and the caller
    /// gets no signal. The decision rests on Flags alone, not on the bool ActivateLicense returns.
    /// </summary>
    public void SetUsedCount(short value)
    {
      bool flag = this.ActivateLicense();
      if (((int) this.Flags & (int) Options.Combo36352) == 0)
        return;
      this.Usage.Count = value;
    }

    public short RemainingUses
    {
      get
      {
        // The subtraction is done in int and then narrowed to short. With MaxUses 10 and 3 uses it
        // gives 7. With 12 uses it gives -2, which the next check clamps to 0.
        short num = (short) ((int) this.MaxUses - (int) this.GetUsedCount());
        if ((int) num < 0)
          num = (short) 0;
        return num;
      }
    }

    /// <summary>
    /// Read-only. Activates, then reports whether the Option2048 bit is set in Flags.
    /// </summary>
    public bool Option2048Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option2048) != 0;
      }
    }

    /// <summary>
    /// The getter activates and then tests the Option2 bit. The setter needs CanChangeAutoUpdate;
    /// otherwise it throws what Slot026.Invoke builds from a resource string, and Flags is left
    /// untouched.
    /// </summary>
    public bool Option2Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option2) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        // True ORs the bit into Flags. False ANDs Flags with the union of every other Option
        // value, which clears only Option2 and keeps all other listed bits. A new Options member
        // would need adding to that mask or it would be cleared too.
        if (value)
          this.Flags |= Options.Option2;
        else
          this.Flags &= Options.Option1 | Options.Option4 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Same guard and set/clear pattern as Option2Enabled, for the Option4 bit; its clear mask
    /// leaves out Option4.
    /// </summary>
    public bool Option4Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option4) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        if (value)
          this.Flags |= Options.Option4;
        else
          this.Flags &= Options.Option1 | Options.Option2 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Same pattern for the Option4096 bit; its clear mask leaves out Option4096 only.
    /// </summary>
    public bool Option4096Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option4096) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        if (value)
          this.Flags |= Options.Option4096;
        else
          this.Flags &= Options.Option1 | Options.Option2 | Options.Option4 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Same pattern for the Option131072 bit; its clear mask leaves out Option131072 only.
    /// </summary>
    public bool Option131072Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option131072) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        if (value)
          this.Flags |= Options.Option131072;
        else
          this.Flags &= Options.Option1 | Options.Option2 | Options.Option4 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Same pattern for the Option262144 bit; its clear mask leaves out Option262144 only.
    /// </summary>
    public bool Option262144Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option262144) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        if (value)
          this.Flags |= Options.Option262144;
        else
          this.Flags &= Options.Option1 | Options.Option2 | Options.Option4 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Same pattern for the Option2097152 bit; its clear mask leaves out Option2097152 only.
    /// </summary>
    public bool Option2097152Enabled
    {
      get
      {
        bool flag = this.ActivateLicense();
        return ((int) this.Flags & (int) Options.Option2097152) != 0;
      }
      set
      {
        if (!this.CanChangeAutoUpdate)
          throw Slot026.Invoke(ResourceStrings.GetString(146663));
        if (value)
          this.Flags |= Options.Option2097152;
        else
          this.Flags &= Options.Option1 | Options.Option2 | Options.Option4 | Options.Option8 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
      }
    }

    /// <summary>
    /// Checks run in order, so a missing Label is reported even if Domain or LicenseData is also
    /// missing. On either failure, description gets a resource string and the method returns false.
    /// When both checks pass, the result comes from SignatureVerifier.Verify and description keeps
    /// the value the caller passed in.
    /// </summary>
    internal bool TryValidate(ref string description)
    {
      if (TextHelper.IsNullOrEmpty(this.Label))
      {
        description = ResourceStrings.GetString(146748);
        return false;
      }
      if (TextHelper.IsNullOrEmpty(this.Domain) || TextHelper.IsNullOrEmpty((Array) this.LicenseData))
      {
        description = ResourceStrings.GetString(147044);
        return false;
      }
      return SignatureVerifier.Verify(this, this.LicenseData);
    }

    /// <summary>
    /// Runs the managed teardown first, then hands this instance to Holder0053.Invoke.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      Holder0053.Invoke((object) this);
    }

    protected void Dispose(bool disposing)
    {
      try
      {
        // Teardown is skipped entirely when disposing is false or when ErrorKind equals
        // FeatureFlags.Option1.
        if (!disposing || this.ErrorKind == FeatureFlags.Option1)
          return;
        // The steps run in sequence: stop monitoring, release handles, close the session, flush
        // the cache, persist state, then run the scheduled check. If any step throws, the later
        // steps do not run, and the empty catch below hides the failure from the caller.
        this.StopMonitoring(true);
        this.ReleaseHandles();
        this.CloseSession();
        this.FlushCache();
        this.PersistState(true);
        this.RunScheduledCheck();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Activates before returning FeatureBits, so callers see the bits as they stand after
    /// activation.
    /// </summary>
    internal byte[] ActiveFeatureBits
    {
      get
      {
        bool flag = this.ActivateLicense();
        return this.FeatureBits;
      }
    }
  }
}
