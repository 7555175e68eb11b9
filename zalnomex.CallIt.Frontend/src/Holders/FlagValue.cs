/*
 * Immutable wrapper around one boolean set at construction, readable through Flag and usable as an
 * IKey.
 */
namespace Holders
{
    internal class FlagValue : IKey
    {
        private readonly bool flag;

        internal FlagValue(bool flag)
        {
            this.flag = flag;
        }

        internal bool Flag
        {
            get { return flag; }
        }
    }
}
