/*
 * Hashing and MAC helpers that check a license entry's stored hash against a message.
 * DecryptAndVerify decodes the entry's hash string and splits it into a leading salt and a
 * trailing MAC whose size is read from the message itself. VerifySignature then rebuilds an
 * expected value from the salt and compares it in constant time with a MAC computed from the
 * message, and on success the salt is stored back on the entry. TransformChunks supplies the
 * digests: SHA-256 for selector 1 and a 20-byte streaming hasher for any other selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security;
using System.IO;
using zalnomex.CallIt.Shared.Utils;
using System.Timers;
using zalnomex.CallIt.Shared.Database;

namespace InstanceHolders
{
    sealed class CipherHelper
    {
        public CipherHelper()
        {
        }

        /// <summary>
        /// Null or empty text returns null instead of a hash; otherwise the text is hashed as
        /// UTF-16 bytes, so "ab" becomes 4 bytes.
        /// </summary>
        internal static byte[] TransformText(string d, uint e)
        {
            // argument checking
            if(TextNormalizer.IsNullOrEmpty(d)) {
                return null;
            }

            // by default, we treat the string as Unicode characters and encode accordingly
            byte[] stringBytes = Encoding.Unicode.GetBytes(d);
            return TransformBytes(stringBytes, e);
        }

        internal static byte[] TransformBytes(byte[] d, uint e)
        {
            byte[][] argStream = { d };
            return TransformChunks(argStream, e);
        }

        /// <summary>
        /// Selector 1 gives a 32-byte SHA-256 digest over all chunks in order; every other value,
        /// including the 3 and 4 used below, goes to StreamingHasher with a 20-byte output buffer.
        /// </summary>
        internal static byte[] TransformChunks(byte[][] d, uint e)
        {
            byte[] hash = null;

            if((int)e == 1) {
                var d32 = System.Security.Cryptography.SHA256Cng.Create();
                foreach(byte[] o in d) {
                    // The pass-through output is written back into the same chunk array, which
                    // leaves each chunk unchanged.
                    d32.TransformBlock(o, 0, o.Length, o, 0);
                }

                // A zero-length final block closes the digest; it reads d[0], so an empty outer
                // array throws IndexOutOfRangeException here.
                d32.TransformFinalBlock(d[0], 0, 0);

                hash = d32.Hash;
            } else {
                StreamingHasher hasher = new StreamingHasher();

                // concat all byte-streams into one big input-stream
                hash = new byte[20];
                foreach(byte[] chunk in d) {
                    hasher.BlockUpdate(chunk, 0, chunk.Length);
                }

                hasher.DoFinal(hash, 0);
            }

            return hash;
        }

        internal static bool DecryptAndVerify(ILicenseEntry d, byte[] e)
        {
            // get the bytes of the hash
            int mac_length_bytes = GetBitLength(e);

            byte[] hashBytes = null;
            try {
                // A size of exactly 160 bits means plain Base64; any other size expects the
                // URL-safe form, with the prefixed variants checked first.
                if(mac_length_bytes == 160)
                {
                    hashBytes = TextNormalizer.FromBase64(d.Hash);
                } else {
                    if(d.Hash.StartsWith(@"FMAC6\")) {
                        // For the FMAC6 and FMAC7 prefixes, the second-to-last character's index
                        // in the Base62 alphabet must be a multiple of 32 or 64 respectively; a
                        // character outside the alphabet gives -1, which also fails, and the plain
                        // Exception thrown is not caught by the FormatException handler below.
                        char endianness = d.Hash[d.Hash.Length - 2];
                        int w = TextNormalizer.Base62Chars.IndexOf(endianness);
                        if(w % 32 != 0) {
                            throw new Exception();
                        }
                    } else if(d.Hash.StartsWith(@"FMAC7\")) {
                        char endianness = d.Hash[d.Hash.Length - 2];
                        int w = TextNormalizer.Base62Chars.IndexOf(endianness);
                        if(w % 64 != 0) {
                            throw new Exception();
                        }
                    }

                    hashBytes = FileMac_Database_Exchange.FromUrlSafeBase64(d.Hash);
                }
            } catch(FormatException e1) {
                throw new InvalidDataException("The given FileMAC is neither a valid v6 nor a v7 Base64 String", e1);
            }

            // extract the salt from the hash
            int salt_length_bytes = hashBytes.Length - (mac_length_bytes / 8);
            byte[] salt = new byte[salt_length_bytes];
            Array.Copy(hashBytes, 0, salt, 0, salt_length_bytes);

            byte[] messageHash = new byte[(hashBytes.Length - salt_length_bytes)];
            Array.Copy(hashBytes, salt_length_bytes, messageHash, 0, messageHash.Length);

            // verify the hash
            bool verified = VerifySignature(salt, messageHash, e);
            // A failed check throws instead of returning false, so callers only ever see true or
            // an exception.
            if(verified) {
                d.SetSalt(salt);
            } else {
                throw new Exception("Given FileMAC was not verified with the given message.");
            }

            return verified;
        }

        internal static bool VerifySignature(byte[] d, byte[] e, byte[] o)
        {
            // get the hash for the bytes + salt
            byte[] newHash = CryptoUtils.ComputeMac(e, o);

            // get the original hash
            byte[] originalHash = null;
            // A size field of 2 or less (20 bits or fewer) folds the salt through FoldHash; a
            // larger one, such as 20 (160 bits), uses the 20-byte selector-4 digest of the salt.
            if(GetBitLength(o) <= 20) {
                originalHash = FoldHash(d);
            } else {
                originalHash = TransformBytes(d, (uint)4);
            }

            // set all non-set bytes in the original hash to some value so that it won't match anyway.
            for(int i = 0; i < originalHash.Length; i++) {
                if(originalHash[i] == 0) {
                    originalHash[i] = (byte)(i + 10);
                } else {
                    break;
                }
            }

            // check if they match...
            bool flag = TextNormalizer.ConstantTimeEquals(newHash, 0, originalHash, 0, originalHash.Length);
            return flag;
        }

        internal static byte[] GenerateRandomBytes(int d)
        {
            byte[] bytes = new byte[d];
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            random.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Get the length, in bits, of the hash in the given byte-array
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        internal static int GetBitLength(byte[] d)
        {
            // If the Int32 at offset 8 is 20 the result is 160; an array shorter than 12 bytes
            // makes BitConverter throw.
            return BitConverter.ToInt32(d, 8) * 8;
        }

        /// <summary>
        /// The bytes of d come first and those of e follow, so 3 plus 3 bytes encode to 8 Base64
        /// characters.
        /// </summary>
        internal static string ConcatAsBase64(byte[] d, byte[] e)
        {
            byte[] msg = new byte[d.Length + e.Length];
            d.CopyTo(msg, 0);
            e.CopyTo(msg, d.Length);
            return Convert.ToBase64String(msg);
        }

        internal static string ConcatAndEncode(byte[] d, byte[] e, int o, bool @as)
        {
            byte[] key = new byte[d.Length + e.Length];
            d.CopyTo(key, 0);
            e.CopyTo(key, d.Length);

            string base64Key = TextNormalizer.BytesToString(key);

            base64Key = TextNormalizer.DeriveKey(base64Key, @"12345678", o, @as);
            return base64Key;
        }

        /// <summary>
        /// Takes the odd-indexed bytes of the 20-byte selector-3 digest except the last: indexes 1,
        /// 3, up to 17 give 9 bytes, so the last 11 of the 20 result bytes stay zero.
        /// </summary>
        private static byte[] FoldHash(byte[] d)
        {
            byte[] temp = TransformBytes(d, (uint)3);

            byte[] saltBytes = new byte[20];

            int j = 0;
            for(int i = 1; i < temp.Length - 1; i += 2) {
                saltBytes[j] = temp[i];
                j += 1;
            }

            return saltBytes;
        }

        /// <summary>
        /// Derives a salt the same way VerifySignature does, with d as the message and e as the
        /// source bytes, including the leading-zero replacement, then has CryptoUtils combine that
        /// salt with d.
        /// </summary>
        internal static byte[] UnwrapPayload(byte[] d, byte[] e)
        {
            byte[] newMac = null;

            if(GetBitLength(d) <= 20) {
                newMac = FoldHash(e);
            } else {
                newMac = TransformBytes(e, (uint)4);
            }

            // set all non-set bytes in the salt to some value so that it won't match anyway.
            for(int i = 0; i < newMac.Length; i++) {
                if(newMac[i] == 0) {
                    newMac[i] = (byte)(i + 10);
                } else {
                    break;
                }
            }

            // make a new hash using the salt and the message
            byte[] hash = CryptoUtils.ComputeSaltedMac(newMac, d);
            return hash;
        }

        internal static byte[] ComputeDigest(byte[] d)
        {
            CrtPrivateKey key = CrtPrivateKey.Create(d);
            return key.ComputeHash();
        }
    }
}
