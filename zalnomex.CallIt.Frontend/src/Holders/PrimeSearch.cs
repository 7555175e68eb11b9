/*
 * Adds the public exponent and primality certainty to a generator and strength. PrimePairGenerator
 * uses such an instance as it is, or builds one with defaults.
 */
using System.Security.Cryptography;

namespace Holders
{
    internal sealed class PrimeSearch : RandomBitSource
    {
        private readonly BigNumber publicExponent;
        private readonly int certainty;

        internal PrimeSearch(BigNumber publicExponent, RNGCryptoServiceProvider random, int strength, int certainty)
            : base(random, strength)
        {
            this.publicExponent = publicExponent;
            this.certainty      = certainty;
        }

        internal BigNumber PublicExponent
        {
            get { return publicExponent; }
        }

        internal int Certainty
        {
            get { return certainty; }
        }
    }
}
