using System;

namespace zalnomex.CallIt.Frontend.Components.Utility
{
  /// <summary>
  /// Wrapper class for WeakReference class.
  /// </summary>
  /// <typeparam name="T">Type of target object.</typeparam>
  public class WeakReferenceWrapper<T> : WeakReference
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WeakReferenceWrapper&lt;T&gt;"/> class.
    /// </summary>
    /// <param name="target">The target.</param>
    public WeakReferenceWrapper(T target)
      : base(target) {}

    /// <summary>
    /// Gets the target object.
    /// </summary>
    public new T Target
    {
      // Once the target is collected, base.Target is null. The cast then gives null for reference
      // types and throws for value-type T.
      get { return (T) base.Target; }
    }
  }
}
