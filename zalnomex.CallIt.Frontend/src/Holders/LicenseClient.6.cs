/*
 * Holds the license client's calls to a remote service and its local license helpers. Each remote
 * call goes through PostRequest with a parallel array of field names from ResourceStrings and an
 * array of values. The reply goes through Unprotect and is read as text, a bool or an int.
 * Failures are caught, logged to ErrorLog, and answered with a per-method default. The local
 * helpers convert between Base64, bytes and text, parse StatusText as key=value pairs, derive and
 * check payloads from encryptedBlob and LicenseData, and look for a registry key named by a hash
 * of Label that is cached in KeyName.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Holders
{
    sealed partial class LicenseClient
    {
        /// <summary>
        /// Sends Label, the variation, the machine id and the owner name. Any non-empty reply that
        /// survives Unprotect becomes LicenseText, with no comparison against Label. A null or
        /// empty reply, or an exception, gives false.
        /// </summary>
        [Obsolete("Use the UpdateLicense method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never), MethodImpl(MethodImplOptions.PreserveSig)]
        public bool ActivateLegacy(string overridingVariation)
        {
            // A null variation becomes empty so that Protect always receives a string, which lets
            // callers pass null.
            if (overridingVariation == null)
            {
                overridingVariation = string.Empty;
            }
            bool flag = false;
            try
            {
                // The names here and the values on the next line are paired by position, so both
                // arrays must stay the same length and in the same order.
                var s = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148594), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Label), Protect(overridingVariation), GetMachineId(), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150715), s, w);
                // The assignment inside the test replaces the raw reply with its unprotected form,
                // and a null result rejects the reply.
                if ((str = Unprotect(str)) != null)
                {
                    if (SingletonHolder10.Length(str) > 0)
                    {
                        LicenseText = str;
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and swallowed, and flag is still false, so callers see a
                // plain failure.
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return flag;
        }

        /// <summary>
        /// Builds the same request as ActivateLegacy but posts it to a different resource string.
        /// It accepts the reply only when InstanceHolder0877.AreEqual finds it equal to Label.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool ActivateVerified(string overridingVariation)
        {
            if (overridingVariation == null)
            {
                overridingVariation = string.Empty;
            }
            bool flag = false;
            try
            {
                var s = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148594), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Label), Protect(overridingVariation), GetMachineId(), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150740), s, w);
                if ((str = Unprotect(str)) != null)
                {
                    if (SingletonHolder10.Length(str) > 0)
                    {
                        // This comparison is the only step that ActivateLegacy lacks. A non-empty
                        // reply that differs from Label leaves LicenseText unchanged and returns
                        // false.
                        if (InstanceHolder0877.AreEqual(Label, str))
                        {
                            LicenseText = str;
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string EncodeBase64(byte[] data)
        {
            return Holder1193.Encode(data);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] DecodeBase64(string s)
        {
            return Base64Decoder.Decode(s);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string BytesToString(byte[] data)
        {
            return TextHelper.BytesToText(data);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] StringToBytes(string s)
        {
            return TextHelper.TextToBytes(s);
        }

        /// <summary>
        /// Decodes Base64 and then turns the bytes into text. It returns null if the decoder
        /// returns null or if either step throws.
        /// </summary>
        public string DecodeBase64Text(string s)
        {
            string str = null;
            try
            {
                byte[] abKey = Base64Decoder.Decode(s);
                if (abKey != null)
                {
                    str = TextHelper.BytesToText(abKey);
                }
            }
            catch
            {
                return null;
            }
            return str;
        }

        /// <summary>
        /// Runs the reverse of DecodeBase64Text: text to bytes, then Base64. Any exception gives
        /// null.
        /// </summary>
        public string EncodeBase64Text(string s)
        {
            string str = null;
            try
            {
                byte[] abKey = TextHelper.TextToBytes(s);
                if (abKey != null)
                {
                    str = Holder1193.Encode(abKey);
                }
            }
            catch
            {
                return null;
            }
            return str;
        }

        /// <summary>
        /// Calls ActivateLicense first so that StatusText is current, then splits it with
        /// ParseQueryString. That means null if parsing throws.
        /// </summary>
        [ComVisible(false)]
        public Hashtable ParseSettings(string separator)
        {
            ActivateLicense();
            return ParseQueryString(StatusText, separator);
        }

        /// <summary>
        /// Looks in StatusText for the name s followed by '=' and returns the text after the '=' up
        /// to the next occurrence of key, or to the end. For example, with StatusText "a=1;b=2" and
        /// key ";": s "a" is found at 0, index 1 is '=', the search for ';' from 2 finds 3, and
        /// Substring(2, 1) gives "1". With s "b", no ';' follows, so the result is "2".
        /// </summary>
        public string GetQueryValue(string s, string key)
        {
            int startIndex = 0;
            string str = StatusText;

            // An empty StatusText, key or name gives null before any search.
            if ((str == null) || InstanceHolder0596.AreEqual(str, ""))
            {
                return null;
            }
            if ((key == null) || InstanceHolder0596.AreEqual(key, ""))
            {
                return null;
            }
            if ((s == null) || InstanceHolder0596.AreEqual(s, ""))
            {
                return null;
            }
            
            while (startIndex < SingletonHolder10.Length(str))
            {
                startIndex = StaticHolder0382.IndexOf(str, s, startIndex);
                if (startIndex == -1)
                {
                    return null;
                }
                startIndex += SingletonHolder10.Length(s);
                // A match not followed by '=', such as "a" inside "ab=5", moves one character on,
                // and the loop searches again.
                if (InstanceHolder1214.CharAt(str, startIndex) != '=')
                {
                    startIndex++;
                }
                else
                {
                    startIndex++;
                    int index = StaticHolder0382.IndexOf(str, key, startIndex);
                    if (index == -1)
                    {
                        return Holder0033.Substring(str, startIndex);
                    }
                    return Holder1414.Substring(str, startIndex, index - startIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits s on separator and then splits each segment at its first '=' only, so "x=1=2"
        /// yields key "x" and value "1=2". Segments without '=' are skipped. A null or empty s
        /// gives an empty table, and any exception gives null.
        /// </summary>
        public static Hashtable ParseQueryString(string s, string separator)
        {
            Hashtable data;
            string[] strArray;
            int num;
            string str;
            string str2;
            try
            {
                data = HashtableFactory.Create();
                if (TextHelper.IsNullOrEmpty(s))
                {
                    return data;
                }
                strArray = TextHelper.Split(s, new[] { separator });
                foreach (var str3 in strArray)
                {
                    if ((num = InstanceHolder0384.IndexOf(str3, '=')) >= 0)
                    {
                        str = Holder1414.Substring(str3, 0, num);
                        str2 = Holder0033.Substring(str3, num + 1);
                        SelfHolder0112.LogError(data, str, str2);
                    }
                }
            }
            catch
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// After ActivateLicense, Evaluation is refreshed only when at least one bit of
        /// Options.Combo36352 is set in Flags.
        /// </summary>
        public void RefreshLicenseState()
        {
            ActivateLicense();
            if ((Flags & Options.Combo36352) != 0)
            {
                Evaluation.Refresh();
            }
        }

        /// <summary>
        /// Returns Evaluation.IsTampered only when Combo36352 bits are set in Flags, and false
        /// otherwise.
        /// </summary>
        [Obsolete("Instead, validate the license using the CryptoLicense.Status property and check for a status code of LicenseStatus.EvaluationTampered")]
        public bool CheckEvaluationTampered()
        {
            ActivateLicense();
            if ((Flags & Options.Combo36352) != 0)
            {
                return Evaluation.IsTampered;
            }
            return false;
        }

        /// <summary>
        /// flag starts true, so a failed request, an empty reply, an empty unprotected reply or an
        /// exception all report true. Only a parsed reply can return false.
        /// </summary>
        public bool IsLicenseValid()
        {
            bool flag = true;
            try
            {
                var strArray = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Label), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150767), strArray, w);
                if (!TextHelper.IsNullOrEmpty(str))
                {
                    str = Unprotect(str);
                    if (!TextHelper.IsNullOrEmpty(str))
                    {
                        flag = BoolParser.Parse(str);
                    }
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return flag;
        }

        /// <summary>
        /// Sends the protected join of Label, a separator string and CurrentVersion, the hardware
        /// bytes in Base64, and the owner name. It parses the unprotected reply as an int.
        /// Int32.MaxValue comes back when there is no usable reply or an exception, so callers
        /// cannot tell that case from a real reply of that value.
        /// </summary>
        public int GetRemainingDays()
        {
            Int32 num = Int32.MaxValue;
            try
            {
                var strArray = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Slot098.Concat(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Encode(GetHardwareBytes()), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150802), strArray, w);
                if (!TextHelper.IsNullOrEmpty(str))
                {
                    str = Unprotect(str);
                    if (!TextHelper.IsNullOrEmpty(str))
                    {
                        num = InstanceHolder099.Parse(str);
                    }
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return num;
        }

        /// <summary>
        /// Same request shape and fallback as GetRemainingDays, but posted to a different resource
        /// string.
        /// </summary>
        public int GetRemainingRuns()
        {
            Int32 num = Int32.MaxValue;
            try
            {
                var strArray = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Slot098.Concat(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Encode(GetHardwareBytes()), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150853), strArray, w);
                if (!TextHelper.IsNullOrEmpty(str))
                {
                    str = Unprotect(str);
                    if (!TextHelper.IsNullOrEmpty(str))
                    {
                        num = InstanceHolder099.Parse(str);
                    }
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return num;
        }

        /// <summary>
        /// Same request shape as GetRemainingDays. Unlike IsLicenseValid, this method defaults to
        /// false, so any failure reports an inactive subscription.
        /// </summary>
        public bool IsSubscriptionActive()
        {
            bool flag = false;
            try
            {
                var strArray = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                var w = new[] { Protect(Slot098.Concat(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Encode(GetHardwareBytes()), OwnerName };
                var str = PostRequest(ResourceStrings.GetString(150908), strArray, w);
                if (!TextHelper.IsNullOrEmpty(str))
                {
                    str = Unprotect(str);
                    if (!TextHelper.IsNullOrEmpty(str))
                    {
                        flag = BoolParser.Parse(str);
                    }
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option1, exception);
            }
            return flag;
        }

        /// <summary>
        /// Asks the server only after ActivateLicense and only when HasRegistryEntry finds the key.
        /// A reply parsed as true yields DecryptPayload. Every other outcome, including exceptions,
        /// calls Verify and returns null.
        /// </summary>
        public string GetActivationPayload()
        {
            bool flag = false;
            try
            {
                ActivateLicense();
                if (HasRegistryEntry())
                {
                    var strArray = new[] { ResourceStrings.GetString(148421), ResourceStrings.GetString(148444), ResourceStrings.GetString(148479) };
                    var w = new[] { Protect(Slot098.Concat(Label, ResourceStrings.GetString(29950), CurrentVersion)), Holder1193.Encode(GetHardwareBytes()), OwnerName };
                    var str = PostRequest(ResourceStrings.GetString(148560), strArray, w);
                    if (!TextHelper.IsNullOrEmpty(str))
                    {
                        str = Unprotect(str);
                        if (!TextHelper.IsNullOrEmpty(str))
                        {
                            flag = BoolParser.Parse(str);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors here are logged under Option262144 rather than Option1, as in GetPayload.
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option262144, exception);
            }
            if (flag)
            {
                return DecryptPayload();
            }
            Verify();
            return null;
        }

        /// <summary>
        /// A local-only counterpart of GetActivationPayload: with the registry entry present it
        /// returns DecryptPayload without any server round trip. Otherwise it returns null.
        /// </summary>
        public string GetPayload()
        {
            try
            {
                ActivateLicense();
                if (HasRegistryEntry())
                {
                    return DecryptPayload();
                }
            }
            catch (Exception exception)
            {
                SelfHolder0112.LogError(ErrorLog, (object)FeatureFlags.Option262144, exception);
            }
            return null;
        }

        /// <summary>
        /// Runs SignatureVerifier.Compute over encryptedBlob and LicenseData with the constant
        /// 32771u, hashes the result, and prepends that hash to encryptedBlob. It then converts the
        /// combined bytes to text and groups it into runs of five characters joined by a resource
        /// separator. Any exception gives null.
        /// </summary>
        internal string DecryptPayload()
        {
            byte[] abLicenceRawData;
            byte[] xKey;
            string str;
            try
            {
                abLicenceRawData = SignatureVerifier.Compute(new[] { encryptedBlob, LicenseData }, 32771u);
                abLicenceRawData = TextHelper.Hash(abLicenceRawData);
                xKey = TextHelper.Combine(new[] { abLicenceRawData, encryptedBlob });
                str = TextHelper.BytesToText(xKey);
                str = TextHelper.GroupCharacters(str, ResourceStrings.GetString(67639), 5, false);
            }
            catch
            {
                return null;
            }
            return str;
        }

        /// <summary>
        /// Reads the first 8 bytes of the decoded text as a checksum and the rest as the payload.
        /// It recomputes the same Compute and Hash steps used by DecryptPayload over the payload
        /// and LicenseData. Input shorter than 8 bytes throws inside the try and returns false.
        /// </summary>
        internal bool ApplyEncryptedLicense(string sLicense)
        {
            try
            {
                var abBytes = TextHelper.TextToBytes(sLicense);
                var abSum = new byte[8];
                SingletonHolder0952.Copy(abBytes, 0, abSum, 0, 8);
                var abStack = new byte[abBytes.Length - 8];
                SingletonHolder0952.Copy(abBytes, 8, abStack, 0, abStack.Length);
                var abMD5 = SignatureVerifier.Compute(new[] { abStack, LicenseData }, 32771u);
                var abMD = abMD5;
                abMD = TextHelper.Hash(abMD);
                // Only the first 8 bytes of the recomputed hash are compared. A mismatch returns
                // false before any state changes.
                if (!TextHelper.BytesEqual(abSum, 0, abMD, 0, abSum.Length))
                {
                    return false;
                }
                // Deserialize runs before Label, ErrorKind and Status are reset. If it throws, the
                // catch returns false with those three fields unchanged.
                Deserialize(abStack);
                Label = string.Empty;
                ErrorKind = FeatureFlags.None;
                Status = ChoiceKind.OptionTwo;
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Hashes Label joined with s, so the same s gives a different result under a different
        /// Label.
        /// </summary>
        public string ComputeHash(string s)
        {
            return TextHelper.HashText(InstanceHolder0523.Concat(Label, s));
        }

        /// <summary>
        /// KeyName is derived from Label only while it is null. After the first call it stays fixed
        /// even if Label changes later.
        /// </summary>
        private void EnsureRegistryLocation()
        {
            if (KeyName == null)
            {
                KeyName = TextHelper.HashText(Label, true);
            }
        }

        /// <summary>
        /// Any exception from deriving KeyName or probing the registry gives false.
        /// </summary>
        internal bool IsRegistered()
        {
            try
            {
                EnsureRegistryLocation();
                return RegistryKeyExists(KeyName);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Checks ClassesRoot under one prefix and then CurrentUser under another, and returns true
        /// as soon as either subkey opens. The opened key is closed at once. Each hive has its own
        /// catch, so a failure in the first still lets the second be tried.
        /// </summary>
        public bool RegistryKeyExists(string sKey)
        {
            RegistryKey registryKey;
            try
            {
                registryKey = Holder134.OpenSubKey(Registry.ClassesRoot, InstanceHolder0523.Concat(ResourceStrings.GetString(150945), sKey));
                if (registryKey != null)
                {
                    StaticHolder052.Close(registryKey);
                    return true;
                }
            }
            catch
            {
            }
            try
            {
                registryKey = Holder134.OpenSubKey(Registry.CurrentUser, InstanceHolder0523.Concat(ResourceStrings.GetString(150958), sKey));
                if (registryKey != null)
                {
                    StaticHolder052.Close(registryKey);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Uses KeyExists rather than RegistryKeyExists and has no catch of its own, so exceptions
        /// go to the caller. GetPayload and GetActivationPayload catch and log them.
        /// </summary>
        internal bool HasRegistryEntry()
        {
            EnsureRegistryLocation();
            return KeyExists(KeyName);
        }
    }
}
