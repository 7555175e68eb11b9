/*
 * Talks to a license server over HTTP POST to refresh, confirm, register or re-check this client's
 * license, and merges any accepted reply into the current object. Each server exchange builds
 * parallel name and value arrays, sends them through PostRequest, then passes the reply through
 * Unprotect before using it. ErrorKind carries in-progress and failure bits between calls.
 * RunScheduledCheck skips its request while RunBackgroundCheck is copying state or after a
 * background check has left its bit set. Flags decide whether automatic checks may run at all.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;

namespace Holders
{
    internal sealed partial class LicenseClient
    {
        private void RunBackgroundCheck()
        {
            // Option64 is set before any network work and cleared only by the ErrorKind reset
            // after a successful install. If the reply is empty or rejected, or an exception
            // occurs, the bit stays set, and RunScheduledCheck then stops sending requests.
            ErrorKind |= FeatureFlags.Option64;

            try
            {
                // The first value combines Label with CurrentVersion before protecting it, while
                // ClearPendingFlag protects Label alone.
                string[] names = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) }, values = new[] { Protect(Slot098.Call(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Call(GetMachineCode()), OwnerName };

                string response = PostRequest(ResourceStrings.GetString(148512), names, values);

                if (!TextHelper.IsEmpty(response))
                {
                    response = Unprotect(response);
                    if (!TextHelper.IsEmpty(response))
                    {
                        // A reply that matches the Option33554432 marker is recorded as that error
                        // bit and is never parsed as license data.
                        if (InstanceHolder0596.Call(response, SingletonHolder122.Call(FeatureFlags.Option33554432)))
                        {
                            ErrorKind |= FeatureFlags.Option33554432;
                        }
                        else
                        {
                            // The reply becomes a separate LicenseClient on the same Domain, so a
                            // failed ActivateLicense leaves this instance untouched.
                            var received = new LicenseClient(response, Domain);

                            if (received != null)
                            {
                                if (received.ActivateLicense())
                                {
                                    // isInstalling is raised around CopyState so that a
                                    // RunScheduledCheck arriving meanwhile returns at once instead
                                    // of posting against half-copied state.
                                    isInstalling = true;
                                    CopyState(received);
                                    isInstalling = false;
                                    ErrorKind = FeatureFlags.None;
                                    // A license that is already stored is overwritten only when
                                    // CanReplaceStored allows it. An unstored one is always saved.
                                    if (IsStored)
                                    {
                                        if (CanReplaceStored)
                                        {
                                            TrySave();
                                        }
                                    }
                                    else
                                    {
                                        TrySave();
                                    }

                                    Verify();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option64, ex);
            }
        }

        /// <summary>
        /// Sends the same request as RunBackgroundCheck but only reports whether the reply
        /// activates, without copying it or touching ErrorKind. It has no catch, so network and
        /// server exceptions reach the caller.
        /// </summary>
        private bool TryCheckForUpdate()
        {
            string[] names = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) }, values = new[] { Protect(Slot098.Call(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Call(GetMachineCode()), OwnerName };

            string response = PostRequest(ResourceStrings.GetString(148512), names, values);

            if (!TextHelper.IsEmpty(response))
            {
                response = Unprotect(response);
                if (!TextHelper.IsEmpty(response))
                {
                    var received = new LicenseClient(response, Domain);

                    if (received != null)
                    {
                        if (received.ActivateLicense())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void ClearPendingFlag()
        {
            // Option32768 marks the clear as pending and is removed only when ResultParser accepts
            // the server reply. An empty reply, a false result or an exception all leave it set.
            ErrorKind |= FeatureFlags.Option32768;

            try
            {
                string[] names = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) }, values = new[] { Protect(Label), Holder1193.Call(GetMachineCode()), OwnerName };
                string response = PostRequest(ResourceStrings.GetString(148529), names, values);

                if (!TextHelper.IsEmpty(response))
                {
                    response = Unprotect(response);

                    if (!TextHelper.IsEmpty(response))
                    {
                        bool cleared = ResultParser.Call(response);

                        if (cleared)
                        {
                            ErrorKind &= ~FeatureFlags.Option32768;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option32768, ex);
            }
        }

        /// <summary>
        /// Backs isAutoUpdateEnabled, which RunScheduledCheck consults only when Option536870912 is
        /// set in Flags.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Enabled
        {
            get
            {
                return isAutoUpdateEnabled;
            }

            set
            {
                isAutoUpdateEnabled = value;
            }
        }

        /// <summary>
        /// Each early return below means no request is sent. Any exception is swallowed, so a
        /// scheduled check never fails its caller.
        /// </summary>
        internal void RunScheduledCheck()
        {
            if (isInstalling)
            {
                return;
            }

            try
            {
                // Both Option256 and Option4096 must be set. For example, with only Option256 set,
                // the masked value differs from the pair and the method returns.
                if ((Flags & (Options.Option256 | Options.Option4096)) != (Options.Option256 | Options.Option4096))
                {
                    return;
                }

                if ((Flags & Options.Option67108864) != 0)
                {
                    return;
                }

                if ((Flags & Options.Option536870912) != 0 && isAutoUpdateEnabled == false)
                {
                    return;
                }

                // Skips the request after a background check has left Option64 set, as described
                // in RunBackgroundCheck.
                if ((ErrorKind & FeatureFlags.Option64) != 0)
                {
                    return;
                }

                string[] names = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) }, values = new[] { Protect(Slot098.Call(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Call(GetMachineCode()), OwnerName };

                string response = PostRequest(ResourceStrings.GetString(148560), names, values);
            }
            catch
            {
            }
        }

        public ChoiceKind3 Register(string key)
        {
            return Register(key, string.Empty);
        }

        /// <summary>
        /// Returns Third for a key that fails IsValidKey without contacting the server. Returns
        /// First and stores the reply in LicenseData when it is non-empty after Unprotect. Any
        /// other outcome returns Second, including logged exceptions.
        /// </summary>
        public ChoiceKind3 Register(string key, string comment)
        {
            try
            {
                if (!IsValidKey(key))
                {
                    return ChoiceKind3.Third;
                }

                // This request carries four fields: the protected key, the machine code, the
                // protected comment and OwnerName.
                string[] names = new[] { ResourceStrings.GetString(148581), ResourceStrings.GetString(148444), ResourceStrings.GetString(148594), ResourceStrings.GetString(148479) }, values = new[] { Protect(key), Holder1193.Call(GetMachineCode()), Protect(comment), OwnerName };

                string response = PostRequest(ResourceStrings.GetString(148611), names, values);

                response = Unprotect(response);

                if (response != null)
                {
                    if (SingletonHolder10.Invoke(response) > 0)
                    {
                        LicenseData = response;
                        return ChoiceKind3.First;
                    }
                }
            }
            catch (Exception ex)
            {
                SelfHolder0112.LogError(ErrorLog, FeatureFlags.Option2, ex);
            }

            return ChoiceKind3.Second;
        }

        public void ConfigureRequest(HttpWebRequest request)
        {
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string PostRequest(string path, string[] names, string[] values)
        {
            // Fails before any network work when ProductNameValue is null or measures zero,
            // because it is the base of every request URL.
            if (ProductNameValue == null || SingletonHolder10.Invoke(ProductNameValue) == 0)
            {
                throw Slot026.Call(ResourceStrings.GetString(148640));
            }

            var url = TextHelper.CombineUrl(ProductNameValue, path);

            var request = (HttpWebRequest)InstanceHolder1153.Call(url);

            ConfigureRequest(request);
            SlotHolder120.Invoke(request, ResourceStrings.GetString(148842));
            SingletonHolder85.Invoke(request, ResourceStrings.GetString(148851));

            var postData = TextHelper.BuildPostData(names, values);

            // The POST body is produced from the encoded name and value pairs, and its length is
            // applied to the request before the stream is written.
            var body = SingletonHolder0342.Invoke(Holder1143.Call(), postData);

            Slot019.Invoke(request, body.Length);

            // An empty body skips opening the request stream altogether.
            if (body.Length > 0)
            {
                var requestStream = InstanceHolder0296.Invoke(request);
                InstanceHolder1027.Invoke(requestStream, body, 0, body.Length);
                InstanceHolder0886.Invoke(requestStream);
            }

            var webResponse = ResponseHolder.Invoke(request);

            var reader = ReaderHolder.Call(InstanceHolder0205.Invoke(webResponse));

            var result = SelfInstanceHolder24.Invoke(reader);

            if (SingletonHolder10.Invoke(result) > 0)
            {
                try
                {
                    var document = InstanceHolder021.Call();
                    // Clearing XmlResolver stops the XmlDocument from resolving external entities
                    // or DTDs named in the server's reply.
                    document.XmlResolver = null;
                    InstanceHolder0247.Invoke(document, result);
                    result = Holder020.Invoke(SingletonHolder114.Invoke(document));
                }
                catch
                {
                    // Any XML parse or extraction failure is rethrown as a single exception built
                    // from a resource string, so the caller never sees the parser's own exception.
                    throw SingletonHolder1122.Call(ResourceStrings.GetString(148918));
                }
            }

            // A result that matches the marker string is treated as a server-side error and raised
            // as AppException. Its message is derived from the result and the marker's measure.
            if (InstanceHolder1084.Invoke(result, ResourceStrings.GetString(148951)))
            {
                throw new AppException(Holder0033.Invoke(result, SingletonHolder10.Invoke(ResourceStrings.GetString(148951))));
            }

            return result;
        }

        public bool AutoUpdate
        {
            get
            {
                // ActivateLicense is called on every read, so reading this property can refresh
                // Flags before Option8 is tested.
                bool activated = ActivateLicense();
                return (Flags & Options.Option8) != 0;
            }

            set
            {
                if (!CanChangeAutoUpdate)
                {
                    throw Slot026.Call(ResourceStrings.GetString(146663));
                }

                if (value)
                {
                    Flags |= Options.Option8;
                }
                else
                {
                    // The mask lists every bit except Option8, so only Option8 is cleared and all
                    // other flags keep their values.
                    Flags &= Options.Option1 | Options.Option2 | Options.Option4 | Options.Option16 | Options.Option32 | Options.Option64 | Options.Option128 | Options.Option256 | Options.Option512 | Options.Option1024 | Options.Option2048 | Options.Option4096 | Options.Option8192 | Options.Option16384 | Options.Option32768 | Options.Option65536 | Options.Option131072 | Options.Option262144 | Options.Option524288 | Options.Option1048576 | Options.Option2097152 | Options.Option4194304 | Options.Option8388608 | Options.Option16777216 | Options.Option33554432 | Options.Option67108864 | Options.Option134217728 | Options.Option268435456 | Options.Option536870912 | Options.Option1073741824 | Options.Option2147483648;
                }
            }
        }
    }
}
