/*
 * Holds an RSA modulus and exponent. Its helpers read and write values stored as a two-byte length
 * followed by the bytes. ImportBlob skips the first three bytes of a blob, then reads the modulus
 * and the exponent in that order.
 */
using System;

namespace Holders
{
    internal class RsaPublicKey : RsaKeyBase
    {
        internal readonly BigNumber modulus;
        internal readonly BigNumber exponent;

        internal RsaPublicKey(bool isPrivate, BigNumber modulus, BigNumber exponent)
            : base(isPrivate)
        {
            this.modulus  = modulus;
            this.exponent = exponent;
        }

        internal BigNumber Modulus
        {
            get { return modulus; }
        }

        internal BigNumber Exponent
        {
            get { return exponent; }
        }

        // writes a two byte length followed by the data, returns the offset after it
        internal static int WriteLengthPrefixed(byte[] data, byte[] buffer, int offset)
        {
            // BitConverter writes in the machine's byte order, and the length must fit in a signed
            // short.
            byte[] lengthBytes = BitConverter.GetBytes((short)data.Length);

            // The buffer must have room for 2 + data.Length bytes from offset.
            lengthBytes.CopyTo(buffer, offset);
            offset += 2;

            data.CopyTo(buffer, offset);
            offset += data.Length;

            return offset;
        }

        internal static byte[] ReadLengthPrefixed(byte[] data, ref int offset)
        {
            // The length is read in the same byte order that WriteLengthPrefixed uses. For
            // example, offset 3 with a stored length of 128 leaves offset at 133.
            int length = BitConverter.ToInt16(data, offset);
            offset += 2;

            byte[] result = new byte[length];
            Array.Copy(data, offset, result, 0, length);
            offset += length;

            return result;
        }

        internal static RsaPublicKey ImportBlob(byte[] blob)
        {
            int offset = 3;

            byte[] modulusBytes  = ReadLengthPrefixed(blob, ref offset);
            byte[] exponentBytes = ReadLengthPrefixed(blob, ref offset);

            return new RsaPublicKey(false, new BigNumber(1, modulusBytes), new BigNumber(1, exponentBytes));
        }
    }
}
