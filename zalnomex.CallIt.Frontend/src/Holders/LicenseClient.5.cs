/*
 * Manages a license: it loads stored license data, accepts and decodes a license key, answers
 * feature and state queries, protects strings, and makes server requests. TryLoadLicense reads
 * from either the machine-id source or the registry, depending on KeyType. For the registry it
 * walks RegistryPath up through its parents with TryOpenRegistryKey. Setting LicenseKey resets the
 * object's state, stores the decoded bytes and calls ActivateLicense. The query methods call
 * ActivateLicense first, unless CanChangeAutoUpdate is set. Protect and Unprotect both depend on
 * the Protection level and on LicenseData, and the two server calls pass their values through
 * Protect and their responses through Unprotect.
 */
namespace Holders
{
    internal sealed partial class LicenseClient
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool TryLoadLicense()
        {
            // Stays false unless one of the load paths gets through its load or read call without
            // throwing; every failure below is either swallowed or logged, so callers only ever
            // see false, never an exception.
            bool result = false;

            try
            {
                // KeyType picks the source of stored license data. If it is neither One nor Two,
                // nothing is loaded and the method returns false.
                if (this.KeyType == ValueKind.One)
                {
                    try
                    {
                        // MachineId computes and caches itself on first access, so this check can
                        // trigger ComputeMachineId. Any exception in this branch is silently
                        // ignored.
                        if (InstanceHolder1102.HasValue(this.MachineId))
                        {
                            Holder0774.Load(this.MachineId);
                            result = true;
                        }
                    }
                    catch
                    {
                    }
                }

                if (this.KeyType == ValueKind.Two)
                {
                    Microsoft.Win32.RegistryKey mainKey = null;
                    string propPath = null;
                    // Starts at the full RegistryPath and moves one parent up per failed attempt.
                    // The loop ends on the first successful read or when GetParentPath returns
                    // null.
                    string attemptKey = this.RegistryPath;
                    do
                    {
                        try
                        {
                            // TryOpenRegistryKey either returns true or throws, so a missing key
                            // reaches the catch below, where it is logged before the next parent
                            // path is tried.
                            if (this.TryOpenRegistryKey(ref mainKey, ref propPath, attemptKey, true))
                            {
                                // The using block disposes the opened subkey after the read, so
                                // each attempt that opens a key closes it again.
                                using (Microsoft.Win32.RegistryKey reg = mainKey)
                                {
                                    InstanceHolder0497.Read(mainKey, propPath, false);
                                    result = true;
                                    SelfHolder0112.LogError(
                                            this.ErrorLog,
                                            FeatureFlags.Option1,
                                            null);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            SelfHolder0112.LogError(
                                    this.ErrorLog,
                                    FeatureFlags.Option1, ex);
                        }

                        if (result)
                        {
                            break;
                        }
                        // Computed only after a failure. For example, if the full path has no
                        // readable key but its parent does, the second pass reads from the parent.
                        attemptKey = this.GetParentPath(attemptKey);
                    }
                    while (attemptKey != null);
                }
            }
            catch (System.Exception ex)
            {
                SelfHolder0112.LogError(
                        this.ErrorLog,
                        FeatureFlags.Option1, ex);
            }

            return result;
        }

        /// <summary>
        /// Builds an identifier from a value read through SingletonHolder1433. One transform of
        /// that value is combined with a second transform joined to a resource string. On any
        /// exception it returns an empty string, which MachineId treats as "not computed yet".
        /// </summary>
        private string ComputeMachineId()
        {
            try
            {
                string ret = SingletonHolder1433.GetValue();
                string cusClass = StaticHolder136.Transform(ret);
                ret = SingletonHolder0603.Transform(ret);
                ret = InstanceHolder0524.Combine(ret,
                                InstanceHolder0523.Combine(cusClass,
                                ResourceStrings.GetString(149647)));
                return ret;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Derives the registry path by normalizing Domain (the current LicenseKey) and formatting
        /// it between two resource strings. It returns an empty string on failure.
        /// </summary>
        private string ComputeRegistryPath()
        {
            try
            {
                string ret = TextHelper.Normalize(
                                    Domain);

                ret = Slot098.Format(
                                ResourceStrings.GetString(149664),
                                ret, ResourceStrings.GetString(149687));
                return ret;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Lazily computed and cached in the CompanyName field. A null or empty cache triggers
        /// ComputeMachineId, so a failed computation is retried on every read until it yields a
        /// non-empty value.
        /// </summary>
        public string MachineId
        {
            get
            {
                if (this.CompanyName == null ||
                        SingletonHolder10.LengthOf(this.CompanyName) == 0)
                {
                    this.CompanyName = this.ComputeMachineId();

                }
                return this.CompanyName;
            }
            set
            {
                this.CompanyName = value;
            }
        }

        public string ContactAddress
        {
            get
            {
                return this.ContactEmail;
            }
            set
            {
                this.ContactEmail = value;
            }
        }


        /// <summary>
        /// Helper function that works with passed reference key and property
        /// </summary>
        private bool TryOpenRegistryKey(
            ref Microsoft.Win32.RegistryKey mainKey,
            ref string propPath,
            string attemptKeyPath,
            bool useReference)
        {
            // The path must contain at least one backslash; otherwise this throws instead of
            // returning false.
            int first = SharedHelper10.IndexOf(attemptKeyPath, '\\');
            if (first == -1)
            {
                throw SingletonHolder1122.Create(
                                ResourceStrings.GetString(149718));
            }

            // An '@' splits the path in two: the text after it becomes propPath, and the text
            // before it is the key path that gets opened. Without an '@', propPath is empty.
            int propKeyPos = SharedHelper10.IndexOf(attemptKeyPath, '@');
            if (propKeyPos == -1)
            {
                propPath = string.Empty;
            }
            else
            {
                // we need to acquire a new property specified in the key path
                propPath = Holder0033.Substring(attemptKeyPath, propKeyPos + 1);
                attemptKeyPath = Holder1414.Substring(attemptKeyPath, 0, propKeyPos);
            }

            // determine the main key
            if (InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149880)) ||
                InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149889)))
            {
                // Each hive branch accepts either of two prefixes and then drops a fixed number of
                // leading characters: five for the first three hives and four for Users. Changing
                // a prefix resource means changing these counts too.
                mainKey = Microsoft.Win32.Registry.LocalMachine;
                attemptKeyPath = Holder0033.Substring(attemptKeyPath, 5);
            }
            else if (InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149926)) ||
                InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149935)))
            {
                mainKey = Microsoft.Win32.Registry.ClassesRoot;
                attemptKeyPath = Holder0033.Substring(attemptKeyPath, 5);
            }
            else if (InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149970)) ||
                InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(149979)))
            {
                mainKey = Microsoft.Win32.Registry.CurrentUser;
                attemptKeyPath = Holder0033.Substring(attemptKeyPath, 5);
            }
            else if (InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(150014)) ||
                InstanceHolder1084.StartsWith(attemptKeyPath,
                ResourceStrings.GetString(150021)))
            {
                mainKey = Microsoft.Win32.Registry.Users;
                attemptKeyPath = Holder0033.Substring(attemptKeyPath, 4);
            }
            else
            {
                // An unrecognized prefix throws, which the TryLoadLicense loop logs before moving
                // to the parent path.
                throw SingletonHolder1122.Create(
                                ResourceStrings.GetString(150042));
            }

            // With useReference set, the key is opened through RegistryKeyOpener. Otherwise it is
            // opened read-only through OpenSubKey with false. In both cases mainKey is replaced by
            // the opened subkey, and the caller owns it and must dispose it.
            if (useReference)
            {
                mainKey = RegistryKeyOpener.Open(mainKey, attemptKeyPath);
            }
            else
            {
                mainKey = SingletonHolder0633.OpenSubKey(mainKey, attemptKeyPath, false);
            }
            // A missing subkey throws rather than returning false, so the method only ever returns
            // true.
            if (mainKey == null)
            {
                throw SingletonHolder1122.Create(
                                ResourceStrings.GetString(150218));
            }

            return true;
        }

        /// <summary>
        /// Lazily computed from the license key and cached in the Edition field. Once it is
        /// non-empty, later LicenseKey changes do not recompute it unless it is set back to null or
        /// empty.
        /// </summary>
        public string RegistryPath
        {
            get
            {
                if (this.Edition == null || SingletonHolder10.LengthOf(this.Edition) == 0)
                {
                    this.Edition = this.ComputeRegistryPath();
                }
                return this.Edition;
            }
            set
            {
                this.Edition = value;
            }
        }


        public string LicenseKey
        {
            get
            {
                return this.Domain;
            }
            set
            {
                // Null or empty input is rejected before any state is touched, so a rejected value
                // leaves the current license intact.
                if (TextHelper.IsNullOrEmpty(value))
                {
                    throw InstanceHolder1094.Create(
                                    ResourceStrings.GetString(150386));
                }

                // The order matters here: error kind, status, disposal and the error log are all
                // reset before decoding. That way a new key never inherits results from an earlier
                // one.
                this.ErrorKind = FeatureFlags.Option1;

                // reset progress indicator each time license is set
                this.Status = ChoiceKind.OptionZero;
                this.Dispose();
                // next reset errors from first try
                SingletonHolder0593.Clear(this.ErrorLog);

                try
                {
                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    value = Slot069.Trim(value);

                    // The trimmed text is decoded from Base64. LicenseData and Domain are only
                    // replaced when the decode yields a non-empty array; otherwise the previous
                    // values stay while activation is attempted.
                    byte[] val = Base64Decoder.Decode(value);

                    // here is where we check to ensure a proper input was passed to this particular 
                    // property
                    if (!TextHelper.IsNullOrEmpty((System.Array)val))
                    {
                        this.LicenseData = val;
                        this.Domain = value;
                    }

                    // try to process key
                    if (!this.ActivateLicense())
                    {
                        // reset license on bad data
                        this.ResetState();
                    }
                }
                catch (System.Exception ex)
                {
                    this.LicenseData = null;
                    throw InstanceHolder0042.Create(
                                    ResourceStrings.GetString(150463), ex);
                }

            }
        }

        /// <summary>
        /// Tells a licensed product whether it meets all criteria to be run within a product suite.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool Validate(string productID, string appID)
        {
            // Uses ChoiceKind1.First as the default run mode.
            return Validate(productID, appID, ChoiceKind1.First);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool Validate(string productID, string appID, ChoiceKind1 runMode)
        {
            // Packs the arguments into a ValidationRequest bound to this client, and that
            // request's Execute produces the answer.
            ValidationRequest req = new ValidationRequest(this);

            req.ProductId = productID;
            req.AppId = appID;
            req.RunMode = runMode;

            return req.Execute();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool Validate(ValidationRequest licenseRequest)
        {
            return licenseRequest.Execute();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Refresh()
        {
            this.Session.Refresh();
        }

        /// <summary>
        /// Tells whether the server can run ultimate or purchased/full product level logic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool CheckLicenseState()
        {
            // A failed activation always answers false. After that, only Status OptionTwo leads to
            // the flag test below, and every other status answers true.
            bool result = this.ActivateLicense();
            if (!result)
            {
                return false;
            }

            switch (this.Status)
            {
                case ChoiceKind.OptionTwo:
                    break;

                default:
                    return true;
            }


            // get status result from license value
            return (this.Flags &
                Options.Combo36352) != 0;
        }

        /// <summary>
        /// Tells whether the server can run applications or processes as part of a product suite.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool HasFeatureAccess()
        {
            // do common evaluation
            if (!this.CheckLicenseState())
            {
                return false;
            }

            // get status result from license value
            return (this.GrantedFeatures &
                FeatureFlags.CombinedCommon) != 0;
        }


        public ProtectionLevel Protection
        {
            get
            {
                return this.protection;
            }
            set
            {
                this.protection = value;
            }
        }

        /// <summary>
        /// using library setting encrypt by key, generates an encrypted string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public string Protect(string input)
        {
            // With no protection, the input comes back as it is, including null. With any other
            // level, null or empty input yields an empty string.
            if (protection ==
                ProtectionLevel.None)
            {
                return input;
            }

            if (TextHelper.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            byte[] bytes = SingletonHolder0342.GetBytes(
                                SingletonHolder100.GetEncoding(), input);

            switch (protection)
            {
                // The output layout is digest of the plaintext followed by ciphertext encrypted
                // with LicenseData, all in Base64. Unprotect relies on this layout to check
                // integrity.
                case ProtectionLevel.Encrypted:
                    byte[] iv = SignatureVerifier.ComputeHash(bytes, 32771u);
                    byte[] tmp = KeyCipher.Encrypt(bytes, LicenseData);
                    byte[] outp = TextHelper.Concat(new byte[][] { iv, tmp });
                    return Holder1193.ToBase64(outp);

                // Encoded, and any unlisted level, just XORs the bytes in place before Base64. The
                // same XOR in Unprotect reverses it.
                case ProtectionLevel.Encoded:
                default:
                    TextHelper.XorInPlace(bytes);
                    return Holder1193.ToBase64(bytes);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public string Unprotect(string input)
        {
            if (protection ==
                ProtectionLevel.None)
            {
                return input;
            }

            if (TextHelper.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            string ret = null;

            byte[] bytes = Base64Decoder.Decode(input);

            switch (protection)
            {
                case ProtectionLevel.Encrypted:
                    byte[] iv, inp;
                    // Takes the first 16 bytes as the stored digest and the rest as ciphertext.
                    // The ciphertext is decrypted, and its digest is recomputed and compared over
                    // those 16 bytes.
                    TextHelper.Split(bytes, out iv, out inp, 16);
                    byte[] decExpec = KeyCipher.Decrypt(inp, LicenseData);
                    byte[] ivExpec = SignatureVerifier.ComputeHash(decExpec, 32771u);

                    if (TextHelper.AreEqual(iv, 0, ivExpec, 0, 16))
                    {
                        ret = Slot132.GetString(SingletonHolder100.GetEncoding(), decExpec, 0, decExpec.Length);
                    }
                    // ret stays null when the digests differ, so the server calls below treat that
                    // as no result.
                    return ret;

                case ProtectionLevel.Encoded:
                default:
                    TextHelper.XorInPlace(bytes);
                    return Slot132.GetString(SingletonHolder100.GetEncoding(), bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Checks only the shape of a key: it strips two resource-defined substrings, requires the
        /// remaining length to equal HashLength, and requires DecodeHash to succeed. No signature
        /// is checked here.
        /// </summary>
        internal static bool IsWellFormedKey(string input)
        {
            if (input == null)
            {
                return false;
            }

            input = StringReplacer.Replace(input,
                                    ResourceStrings.GetString(67639),
                                    string.Empty);
            input = StringReplacer.Replace(input,
                                    ResourceStrings.GetString(150605),
                                    string.Empty);

            if (SingletonHolder10.LengthOf(input) !=
                LicenseClient.HashLength)
            {
                return false;
            }

            byte[] hashStart = TextHelper.DecodeHash(input);
            if (hashStart == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exposure of determining if the assumed binary in source Base64 textual format is valid
        /// for this API.
        /// </summary>
        public static bool IsValidKey(string input)
        {
            return IsWellFormedKey(input);
        }

        /// <summary>
        /// Tells server if its operational arguments (such as expiration or usage frequency) is validated
        /// to be in compliance to the license terms.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool HasFeature(FlagBits check, bool checkHighCreditAllowed)
        {
            // Activation is skipped while CanChangeAutoUpdate is set. Otherwise a failed
            // activation answers false.
            if (!this.CanChangeAutoUpdate)
            {
                // try to validate
                if (!this.ActivateLicense())
                {
                    return false;
                }
            }

            // A Kind of None never satisfies any check, even with checkHighCreditAllowed set.
            if (this.Kind ==
                FlagBits.None)
            {
                return false;
            }

            // Passes on a shared bit. With checkHighCreditAllowed, it also passes when Kind is
            // numerically greater than check: with Kind 4 and check 2 there is no shared bit, but
            // 4 > 2 returns true.
            return (this.Kind & check) != 0 || (checkHighCreditAllowed && this.Kind > check);
        }

        /// <summary>
        /// Works in the context of bit based licensing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool IsFeatureEnabled(int v)
        {
            return this.IsFeatureEnabled(v, false);
        }

        /// <summary>
        /// Works in the context of bit based licensing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool IsFeatureEnabled(int v, bool canSatisfyOnMask)
        {
            if (!this.CanChangeAutoUpdate)
            {
                // try to validate
                if (!this.ActivateLicense())
                {
                    return false;
                }
            }

            // if this property hasn't been set up to this point then the 
            // property was never assigned as a license, return false
            if (this.FeatureBits == null)
            {
                return false;
            }

            try
            {
                // make zero based; v is one based from callers
                int byteVal, bitVal;
                // Feature numbers are one-based. For example, v = 10 becomes 9, which gives byte 1
                // and bit 1, so the test mask is 2.
                v--;

                byteVal = v / 8;
                bitVal = v % 8;
                // validate bounds
                if (byteVal >= this.FeatureBits.Length)
                {
                    return false;
                }

                bool fullLicCheck = (this.FeatureBits[byteVal] & (1 << bitVal)) > 0;
                if (fullLicCheck)
                {
                    return fullLicCheck;
                }

                // else return true if the bit mask reflects a higher value license than the property shows.
                if (canSatisfyOnMask)
                {
                    // The tested bit is clear at this point, so for an unsigned byte a value above
                    // 1 << bitVal can only come from a higher bit in the same byte. For example,
                    // bitVal 1 with a byte of 4 passes because 4 > 2.
                    int testCheck = 1 << bitVal;
                    if (this.FeatureBits[byteVal] > testCheck)
                    {
                        return true;
                    }

                    // Any non-zero later byte stands for higher-numbered features, which also
                    // satisfies the mask test.
                    for (int i = byteVal + 1; i < this.FeatureBits.Length; i++)
                    {
                        if (this.FeatureBits[i] != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public bool TryRefreshKey(string toComp, string toCompModifer)
        {
            // A null toComp throws at once, while a null modifier is simply treated as empty.
            if (toComp == null)
            {
                throw Holder0062.Create(ResourceStrings.GetString(150608));
            }

            if (toCompModifer == null)
            {
                toCompModifer = string.Empty;
            }

            bool result = false;

            try
            {
                // tmp holds the request field names and dividers holds the values at the same
                // positions. The first two values go through Protect, so the server reply is
                // expected in the same protected form.
                string[] tmp = new string[]{
                        ResourceStrings.GetString(150608),
                        ResourceStrings.GetString(148594),
                        ResourceStrings.GetString(148444),
                        ResourceStrings.GetString(148479)
                    };

                string[] dividers = new string[]{
                                                this.Protect(toComp),
                                                this.Protect(toCompModifer),
                                                this.GetMachineSignature(),
                                                this.OwnerName
                                            };

                tmp[0] = PostRequest(ResourceStrings.GetString(150631), tmp, dividers);

                // tmp[0] is reused to hold the response, first raw and then unprotected. Only a
                // non-null, non-empty result is stored in LicenseText and answers true.
                tmp[0] = this.Unprotect(tmp[0]);

                if (tmp[0] != null)
                {
                    if (SingletonHolder10.LengthOf(tmp[0]) > 0)
                    {
                        this.LicenseText = tmp[0];
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                SelfHolder0112.LogError(this.ErrorLog, FeatureFlags.Option1, ex);
            }

            // Reached on an empty or unreadable reply, or after a logged exception. In those cases
            // result is still false and LicenseText is left unchanged.
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public string FetchServerLicense(string productKey)
        {
            // A null product key throws. Every other failure is logged, and the method then
            // returns null.
            if (productKey == null)
            {
                throw Holder0062.Create(
                                ResourceStrings.GetString(150608));
            }

            string retVal = null;

            try
            {
                string[] tmp = new string[]{
                        ResourceStrings.GetString(150608),
                        ResourceStrings.GetString(148479)
                    };

                // Sends the protected product key with OwnerName under the two field names. The
                // reply is unprotected, so a digest mismatch under Encrypted gives null.
                string[] dividers = new string[]{
                                                this.Protect(productKey),
                                                this.OwnerName
                                            };

                tmp[0] = PostRequest(ResourceStrings.GetString(150674), tmp, dividers);

                tmp[0] = this.Unprotect(tmp[0]);

                if (tmp[0] != null)
                {
                    retVal = tmp[0];
                }
            }
            catch (System.Exception ex)
            {
                SelfHolder0112.LogError(this.ErrorLog, FeatureFlags.Option1, ex);
            }

            return retVal;
        }
    }
}
