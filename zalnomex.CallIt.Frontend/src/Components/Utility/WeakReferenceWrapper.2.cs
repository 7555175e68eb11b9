using System;

namespace zalnomex.CallIt.Frontend.Components.Utility
{
    public class WeakReferenceWrapper<T> : WeakReference
    {
        public WeakReferenceWrapper(T target)
            : base(target)
        {
        }

        public new T Target
        {
            // Null once the target is collected. For a value-type T, that cast throws.
            get { return (T)base.Target; }
        }
    }
}
