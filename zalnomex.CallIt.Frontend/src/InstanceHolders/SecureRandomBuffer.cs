/*
 * Bundles a cryptographic random number generator with a salt length, checking both in the
 * constructor and then exposing them read-only; nothing here produces random bytes itself.
 */
namespace InstanceHolders
{
    #region

    using System;
    using System.Security.Cryptography;

    #endregion

    internal class SecureRandomBuffer
    {
        /// <summary>
        /// Readonly and assigned only in the constructor, so the generator and the length stay
        /// fixed for the instance's lifetime.
        /// </summary>
        private readonly RNGCryptoServiceProvider randomNumberGenerator;

        private readonly int saltLength;

        internal SecureRandomBuffer(RNGCryptoServiceProvider randomNumberGenerator, int saltLength)
        {
            // A null generator throws before any field is set, so an instance never holds null
            // here.
            if (randomNumberGenerator == null)
            {
                throw new ArgumentNullException("c6cac5fb0e8f4e1ce522bdef25ffab9b3");
            }

            // Rejects zero and negatives: a length of 0 throws, while 1 is the smallest accepted
            // value.
            if (saltLength < 1)
            {
                throw new ArgumentException("cd2c73d4c8ccacf42048b5a6741fd97e9", "c5e9bc36b43aca5f9cf86582c0000c22b");
            }

            this.randomNumberGenerator = randomNumberGenerator;
            this.saltLength = saltLength;
        }

        /// <summary>
        /// Die <see cref="T:System.Security.Cryptography.RNGCryptoServiceProvider"/>-Instanz.
        /// </summary>
        internal RNGCryptoServiceProvider RandomNumberGenerator
        {
            // Returns the same generator instance that was passed to the constructor, not a copy.
            get
            {
                return this.randomNumberGenerator;
            }
        }

        /// <summary>
        /// Die Länge der zurückgegebenen solt.
        /// </summary>
        internal int SaltLength
        {
            get
            {
                return this.saltLength;
            }
        }
    }
}
