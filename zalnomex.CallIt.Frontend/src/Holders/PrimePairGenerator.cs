/*
 * Generates an RSA key pair. ConfigureSource must run first to set the random generator, key
 * strength in bits, public exponent and primality certainty. GeneratePrimePair then draws two
 * primes of about half that size each, checks that the public exponent is invertible, and derives
 * the private exponent and CRT values, returning public and private keys that share the modulus n.
 */
namespace Holders
{
    internal sealed class PrimePairGenerator
    {
        private const int DefaultCertainty = 12;

        private static readonly BigNumber DefaultPublicExponent = BigNumber.ValueOf(65537L);

        private PrimeSearch parameters;

        internal void ConfigureSource(RandomBitSource source)
        {
            if (source is PrimeSearch)
            {
                parameters = (PrimeSearch)source;
                return;
            }

            // Any other source is wrapped with exponent 65537 and certainty 12, and keeps its own
            // generator and strength.
            parameters = new PrimeSearch(DefaultPublicExponent, source.Random, source.Strength, DefaultCertainty);
        }

        internal RsaKeyPair GeneratePrimePair()
        {
            BigNumber p, q, n, d, e, pMinusOne, qMinusOne, phi;

            // For a strength of 2048 both primes get 1024 bits; for 2049, p gets 1025 and q gets
            // 1024.
            int pBitLength = (parameters.Strength + 1) / 2;
            int qBitLength = parameters.Strength - pBitLength;

            e = parameters.PublicExponent;

            // first prime: p mod e must not be 1 and gcd(e, p - 1) must be 1
            while (true)
            {
                p = new BigNumber(pBitLength, 1, parameters.Random);

                // A cheap rejection before the costly primality test, since a remainder of 1 means
                // e divides p - 1.
                if (p.Mod(e).Equals(BigNumber.One))
                    continue;

                if (!p.IsProbablePrime(parameters.Certainty))
                    continue;

                // The gcd must be 1 so that e has an inverse modulo phi later.
                if (e.Gcd(p.Subtract(BigNumber.One)).Equals(BigNumber.One))
                    break;
            }

            // second prime: distinct from p, and p * q must have the requested bit length
            while (true)
            {
                q = new BigNumber(qBitLength, 1, parameters.Random);

                if (q.Equals(p))
                    continue;

                if (q.Mod(e).Equals(BigNumber.One))
                    continue;

                if (!q.IsProbablePrime(parameters.Certainty))
                    continue;

                if (!e.Gcd(q.Subtract(BigNumber.One)).Equals(BigNumber.One))
                    continue;

                n = p.Multiply(q);

                // Only a modulus of exactly the requested bit length ends the search.
                if (n.BitLength == parameters.Strength)
                    break;

                // If the product is one bit short, p becomes the larger of the two primes so that
                // later products are more likely to reach full length; q passed the same checks,
                // so it is a valid p.
                p = p.Max(q);
            }

            // Puts the larger prime in p, and phi serves only as a temporary for the swap.
            if (p.CompareTo(q) < 0)
            {
                phi = p;
                p   = q;
                q   = phi;
            }

            pMinusOne = p.Subtract(BigNumber.One);
            qMinusOne = q.Subtract(BigNumber.One);
            phi       = pMinusOne.Multiply(qMinusOne);
            // This inverse exists because gcd(e, p - 1) and gcd(e, q - 1) are both 1, so gcd(e,
            // phi) is 1.
            d         = e.ModInverse(phi);

            // These CRT values let private-key operations work modulo p and q separately.
            BigNumber dP   = d.Remainder(pMinusOne);
            BigNumber dQ   = d.Remainder(qMinusOne);
            BigNumber qInv = q.ModInverse(p);

            return new RsaKeyPair(
                new RsaPublicKey(false, n, e),
                new RsaPrivateKey(n, e, d, p, q, dP, dQ, qInv));
        }
    }
}
