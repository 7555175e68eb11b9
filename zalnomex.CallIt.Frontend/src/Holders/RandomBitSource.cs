/*
 * Holds a cryptographic random generator and a key strength in bits. Both are validated once in
 * the constructor and are read-only afterwards.
 */
using System;
using System.Security.Cryptography;

namespace Holders
{
    internal class RandomBitSource
    {
        private RNGCryptoServiceProvider random;
        private int strength;

        internal RandomBitSource(RNGCryptoServiceProvider random, int strength)
        {
            // The constructor throws before setting any field, so a constructed instance always
            // has a generator and a strength of at least 1.
            if (random == null)
                throw new ArgumentNullException(ResourceStrings.GetString(152583));

            if (strength < 1)
                throw new ArgumentException(ResourceStrings.GetString(152596), ResourceStrings.GetString(152663));

            this.random   = random;
            this.strength = strength;
        }

        internal RNGCryptoServiceProvider Random
        {
            get { return random; }
        }

        internal int Strength
        {
            get { return strength; }
        }
    }
}
