/*
 * Holds an RSA private key as eight BigNumber segments and converts it to and from byte arrays.
 * FromBytesAt parses a binary private key blob whose fields are stored little-endian: it checks
 * the fixed header and reverses each field into big-endian order. ToBytes and ToPublicBytes write
 * a 3-byte header followed by length-prefixed segments, either all of them or only the modulus and
 * the inherited exponent. ImportBlob reads the length-prefixed form starting after that header.
 * The modulus and private exponent go to the RsaPublicKey base, and the other six segments stay in
 * readonly fields.
 */
using System;

namespace Holders {

    internal sealed class KeyBlob : RsaPublicKey {

        private readonly BigNumber publicExponent;
        private readonly BigNumber prime1;
        private readonly BigNumber prime2;
        private readonly BigNumber exponent1;
        private readonly BigNumber exponent2;
        private readonly BigNumber coefficient;

        internal KeyBlob(BigNumber modulus, BigNumber publicExponent, BigNumber privateExponent, BigNumber prime1, BigNumber prime2, BigNumber exponent1, BigNumber exponent2, BigNumber coefficient) : base(true, modulus, privateExponent) {
            this.publicExponent = publicExponent;
            this.prime1 = prime1;
            this.prime2 = prime2;
            this.exponent1 = exponent1;
            this.exponent2 = exponent2;
            this.coefficient = coefficient;
        }

        internal BigNumber PublicExponent {
            get { return publicExponent; }
        }

        internal BigNumber Prime1 {
            get { return prime1; }
        }

        internal BigNumber Prime2 {
            get { return prime2; }
        }

        internal BigNumber Exponent1 {
            get { return exponent1; }
        }

        internal BigNumber Exponent2 {
            get { return exponent2; }
        }

        internal BigNumber Coefficient {
            get { return coefficient; }
        }

        // Serializes all key segments.
        internal byte[] ToBytes() {
            // Convert the key segments to byte arrays.
            byte[] modulusBytes = modulus.GetBytes();
            byte[] exponentBytes = exponent.GetBytes();
            byte[] publicExponentBytes = publicExponent.GetBytes();
            byte[] prime1Bytes = prime1.GetBytes();
            byte[] prime2Bytes = prime2.GetBytes();
            byte[] exponent1Bytes = exponent1.GetBytes();
            byte[] exponent2Bytes = exponent2.GetBytes();
            byte[] coefficientBytes = coefficient.GetBytes();

            // Safe keys contain all the segments.
            byte[] buffer = new byte[19 + modulusBytes.Length + exponentBytes.Length + publicExponentBytes.Length + prime1Bytes.Length + prime2Bytes.Length + exponent1Bytes.Length + exponent2Bytes.Length + coefficientBytes.Length];
            // The 19 extra bytes in the size are the 3-byte header plus two bytes for each of the
            // eight segments written below. Byte 0 is 1 here and 0 in ToPublicBytes, which
            // separates full output from public-only output.
            buffer[0] = 1;
            // The size field is prime2's bit count, cast to short and stored in BitConverter's
            // machine byte order at bytes 1 and 2. A 1024-bit prime2 writes 1024, not the modulus
            // size.
            byte[] sizeBytes = BitConverter.GetBytes((short)prime2.BitCount);
            sizeBytes.CopyTo(buffer, 1);
            // The header uses 3 bytes.
            int offset = 3;

            // Save all the modulus and exponent segments to the safe key.
            offset = RsaPublicKey.WriteLengthPrefixed(modulusBytes, buffer, offset);
            // Each call writes one segment at offset and returns the offset after it, so the call
            // order is the layout. Counting the modulus call above, the order is modulus,
            // inherited exponent, public exponent, prime1, prime2, exponent1, exponent2,
            // coefficient.
            offset = RsaPublicKey.WriteLengthPrefixed(exponentBytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(publicExponentBytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(prime1Bytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(prime2Bytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(exponent1Bytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(exponent2Bytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(coefficientBytes, buffer, offset);

            return buffer;
        }

        // Serializes the modulus and exponent segments only.
        internal byte[] ToPublicBytes() {
            // Convert the key segments to byte arrays.
            byte[] modulusBytes = modulus.GetBytes();
            byte[] exponentBytes = exponent.GetBytes();

            // Seven bytes cover the 3-byte header and two bytes for each of the two segments. For
            // example, a 256-byte modulus with a 3-byte exponent gives 266 bytes.
            byte[] buffer = new byte[modulusBytes.Length + exponentBytes.Length + 7];
            buffer[0] = 0;
            // Same size field as in ToBytes, still taken from prime2 although no prime is written.
            byte[] sizeBytes = BitConverter.GetBytes((short)prime2.BitCount);
            sizeBytes.CopyTo(buffer, 1);
            // The header uses 3 bytes.
            int offset = 3;

            // Save all the modulus and exponent segments to the safe key.
            offset = RsaPublicKey.WriteLengthPrefixed(modulusBytes, buffer, offset);
            offset = RsaPublicKey.WriteLengthPrefixed(exponentBytes, buffer, offset);

            return buffer;
        }

        // Initializes an instance of the KeyBlob class from the specified bytes.
        internal static KeyBlob ImportBlob(byte[] buffer) {
            // The header uses 3 bytes.
            int offset = 3;

            // Read the length-prefixed key segments.
            byte[] modulusBytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            // The 3 header bytes are skipped unread. ReadLengthPrefixed advances offset past each
            // segment, so segments are taken strictly in sequence; the second is passed as the
            // public exponent and the third as the private exponent.
            byte[] publicExponentBytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] privateExponentBytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] prime1Bytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] prime2Bytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] exponent1Bytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] exponent2Bytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);
            byte[] coefficientBytes = RsaPublicKey.ReadLengthPrefixed(buffer, ref offset);

            // Return the key.
            return new KeyBlob(new BigNumber(1, modulusBytes), new BigNumber(1, publicExponentBytes), new BigNumber(1, privateExponentBytes), new BigNumber(1, prime1Bytes), new BigNumber(1, prime2Bytes), new BigNumber(1, exponent1Bytes), new BigNumber(1, exponent2Bytes), new BigNumber(1, coefficientBytes));
        }

        // Converts the specified bytes to an int.
        private static int ReadInt32(byte[] buffer, int offset) {
            // Reads little-endian: bytes 00 08 00 00 give 0x0800 = 2048. A top byte of 0x80 or
            // more makes the result negative.
            return buffer[offset + 3] << 24 | buffer[offset + 2] << 16 | buffer[offset + 1] << 8 | buffer[offset];
        }

        // Converts the specified bytes to an uint.
        private static uint ReadUInt32(byte[] buffer, int offset) {
            // The uint casts keep the top byte's shift from producing a negative value; for
            // example, bytes FF 00 00 80 give 0x800000FF.
            return (uint) buffer[offset + 3] << 24 | (uint) buffer[offset + 2] << 16 | (uint) buffer[offset + 1] << 8 | buffer[offset];
        }

        // Returns the specified bytes without leading zeros.
        private static byte[] TrimLeadingZeros(byte[] buffer) {
            // Copies from the first non-zero byte on, so {0, 0, 5, 7} becomes {5, 7}. An empty or
            // all-zero array returns null rather than an empty array.
            for (int index = 0; index < buffer.Length; index++) {
                if (buffer[index] != 0) {
                    byte[] result = new byte[buffer.Length - index];
                    Array.Copy(buffer, index, result, 0, result.Length);

                    return result;
                }
            }

            return null;
        }

        // Returns the key read from a private key blob at the specified offset.
        internal static KeyBlob FromBytesAt(byte[] blob, int offset) {
            // Check for a valid buffer.
            if (blob == null) {
                throw Holder0062.Invoke(ResourceStrings.GetString(152680));
            }
            // Check for a valid offset index.
            if (offset >= blob.Length) {
                // Only the start is checked here. Reads past the end of a short blob fail inside
                // the try block and are wrapped by the catch.
                throw InstanceHolder1094.Invoke(ResourceStrings.GetString(152689));
            }

            // The header must hold the bytes 7, 2, 0, 0 at offset through offset+3 and a fixed
            // 32-bit value read little-endian at offset+8. The key bit length follows at
            // offset+12.
            try {
                // Check for a valid header.
                if (blob[offset] != 7 || blob[offset + 1] != 2 || blob[offset + 2] != 0 || blob[offset + 3] != 0 || ReadUInt32(blob, offset + 8) != 843141970u) {
                    throw SharedHelper16.Invoke(ResourceStrings.GetString(152726));
                }

                // Get the key bit size.
                int bitLength = ReadInt32(blob, offset + 12);

                // Get the public exponent.
                byte[] publicExponentBytes = new byte[4];
                // The public exponent is a 4-byte little-endian field at offset+16. Reversing it
                // gives big-endian order with any leading zero bytes kept, e.g. 01 00 01 00
                // becomes 00 01 00 01.
                Array.Copy(blob, offset + 16, publicExponentBytes, 0, 4);
                // Reverse the byte array to account for LSB (Little Endian).
                Array.Reverse(publicExponentBytes);

                // Get the key modulus size.
                int position = offset + 20;
                // Shifting right by 3 divides the bit length by 8: 2048 bits give 256 modulus
                // bytes, starting at offset+20. Any remainder from a bit count not divisible by 8
                // is dropped.
                int byteLength = bitLength >> 3;

                // Initialize all key segments.
                byte[] modulusBytes = new byte[byteLength];
                Array.Copy(blob, position, modulusBytes, 0, byteLength);
                // Reverse the byte array to account for LSB (Little Endian).
                Array.Reverse(modulusBytes);
                position += byteLength;

                // The next five segments, prime1, prime2, exponent1, exponent2 and coefficient,
                // are each half the modulus size. For a 2048-bit key that is 128 bytes each, read
                // in that order and each reversed.
                int halfLength = byteLength >> 1;

                byte[] prime1Bytes = new byte[halfLength];
                Array.Copy(blob, position, prime1Bytes, 0, halfLength);
                Array.Reverse(prime1Bytes);
                position += halfLength;

                byte[] prime2Bytes = new byte[halfLength];
                Array.Copy(blob, position, prime2Bytes, 0, halfLength);
                Array.Reverse(prime2Bytes);
                position += halfLength;

                byte[] exponent1Bytes = new byte[halfLength];
                Array.Copy(blob, position, exponent1Bytes, 0, halfLength);
                Array.Reverse(exponent1Bytes);
                position += halfLength;

                byte[] exponent2Bytes = new byte[halfLength];
                Array.Copy(blob, position, exponent2Bytes, 0, halfLength);
                Array.Reverse(exponent2Bytes);
                position += halfLength;

                byte[] coefficientBytes = new byte[halfLength];
                Array.Copy(blob, position, coefficientBytes, 0, halfLength);
                Array.Reverse(coefficientBytes);
                position += halfLength;

                byte[] privateExponentBytes = new byte[byteLength];
                // The private exponent comes last, so a 2048-bit key spans 20 + 256 + 5 × 128 +
                // 256 = 1172 bytes from offset. When position + byteLength + offset exceeds the
                // blob length, the copy is skipped and the newly allocated array is passed on
                // unfilled.
                if (position + byteLength + offset <= blob.Length) {
                    Array.Copy(blob, position, privateExponentBytes, 0, byteLength);
                    Array.Reverse(privateExponentBytes);
                }

                return new KeyBlob(new BigNumber(1, modulusBytes), new BigNumber(1, publicExponentBytes), new BigNumber(1, privateExponentBytes), new BigNumber(1, prime1Bytes), new BigNumber(1, prime2Bytes), new BigNumber(1, exponent1Bytes), new BigNumber(1, exponent2Bytes), new BigNumber(1, coefficientBytes));
            } catch (System.Exception exception) {
                // Any exception from the block, including the header exception thrown above, is
                // replaced by the one SingletonHolder034.Invoke builds. The original exception is
                // passed along as its second argument.
                throw SingletonHolder034.Invoke(ResourceStrings.GetString(152765), exception);
            }
        }
    }
}
