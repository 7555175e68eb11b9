using System;
using System.Collections;

namespace Holders
{
    internal sealed class BlockCipher
    {
        private CipherCore _core;

        internal string AlgorithmName
        {
            get { return ResourceStrings.GetString(152792); }
        }

        internal void Initialize(bool forEncryption, IKey key)
        {
            if (_core == null)
            {
                _core = new CipherCore();
            }
            _core.Initialize(forEncryption, key);
        }

        internal int GetInputBlockSize()
        {
            return _core.CalculateInputBlockSize();
        }

        internal int GetOutputBlockSize()
        {
            return _core.CalculateOutputBlockSize();
        }

        internal byte[] ProcessBlock(byte[] data, int offset, int length)
        {
            if (_core == null)
            {
                throw new InvalidOperationException(ResourceStrings.GetString(152799));
            }
            return _core.ToBytes(_core.Transform(_core.ToBigNumber(data, offset, length)));
        }

        internal static ExclusivePair CreateHandle(int strength)
        {
            var generator = new PrimePairGenerator();
            generator.ConfigureSource(new RandomBitSource(new SecureRandom(), strength));
            ExclusivePair pair = generator.GeneratePrimePair();
            return pair;
        }

        internal static byte[] Encrypt(byte[] plain, byte[] key)
        {
            var cipher = new BlockCipher();
            IKey cipherKey;
            if (key[0] == 0)
            {
                cipherKey = RsaPublicKey.ImportBlob(key);
            }
            else
            {
                cipherKey = KeyBlob.ImportBlob(key);
            }
            cipher.Initialize(true, cipherKey);

            int bytes = cipher.GetInputBlockSize();
            ArrayList blocks = new ArrayList();
            int pos = 0;
            while (pos < plain.Length)
            {
                int l = Math.Min(bytes, plain.Length - pos);

                blocks.AddRange(cipher.ProcessBlock(plain, pos, l));

                pos += bytes;
            }
            return (byte[])blocks.ToArray(typeof(byte));
        }

        internal static byte[] Decrypt(byte[] encrypted, byte[] key)
        {
            var cipher = new BlockCipher();
            IKey cipherKey;
            if (key[0] == 0)
            {
                cipherKey = RsaPublicKey.ImportBlob(key);
            }
            else
            {
                cipherKey = KeyBlob.ImportBlob(key);
            }
            cipher.Initialize(false, cipherKey);

            int bytes = cipher.GetInputBlockSize();
            ArrayList blocks = new ArrayList();
            int pos = 0;
            while (pos < encrypted.Length)
            {
                int l = Math.Min(bytes, encrypted.Length - pos);

                blocks.AddRange(cipher.ProcessBlock(encrypted, pos, l));

                pos += bytes;
            }
            return (byte[])blocks.ToArray(typeof(byte));
        }
    }

    internal sealed class CipherCore
    {
        private RsaPublicKey _key;
        private bool _forEncryption;
        private int _bitSize;

        internal void Initialize(bool forEncryption, IKey key)
        {
            _key = (RsaPublicKey)key;
            _forEncryption = forEncryption;
            _bitSize = _key.Modulus.BitLength;
        }

        internal int CalculateInputBlockSize()
        {
            if (_forEncryption)
            {
                return (_bitSize - 1) / 8;
            }
            return (_bitSize + 7) / 8;
        }

        internal int CalculateOutputBlockSize()
        {
            if (_forEncryption)
            {
                return (_bitSize + 7) / 8;
            }
            return (_bitSize - 1) / 8;
        }

        internal BigNumber ToBigNumber(byte[] data, int offset, int length)
        {
            byte[] block;
            if (offset != 0 || length != data.Length)
            {
                block = new byte[length];
                Array.Copy(data, offset, block, 0, length);
            }
            else
            {
                block = data;
            }
            BigNumber result = new BigNumber(1, block);
            return result;
        }

        internal byte[] ToBytes(BigNumber value)
        {
            byte[] output = value.ToByteArrayUnsigned();
            if (_forEncryption)
            {
                int outputSize = CalculateOutputBlockSize();
                if (output.Length < outputSize)
                {
                    byte[] padded = new byte[outputSize];
                    output.CopyTo(padded, padded.Length - output.Length);
                    output = padded;
                }
            }
            return output;
        }

        internal BigNumber Transform(BigNumber input)
        {
            if (_key is KeyBlob)
            {
                KeyBlob privateKey = (KeyBlob)_key;
                BigNumber p = privateKey.P;
                BigNumber q = privateKey.Q;
                BigNumber dp = privateKey.DP;
                BigNumber dq = privateKey.DQ;
                BigNumber qInv = privateKey.QInv;
                BigNumber mp = input.Remainder(p).ModPow(dp, p);
                BigNumber mq = input.Remainder(q).ModPow(dq, q);
                BigNumber h = mp.Subtract(mq);
                h = h.Multiply(qInv);
                h = h.Mod(p);
                BigNumber m = h.Multiply(q);
                m = m.Add(mq);
                return m;
            }
            return input.ModPow(_key.Exponent, _key.Modulus);
        }
    }
}
