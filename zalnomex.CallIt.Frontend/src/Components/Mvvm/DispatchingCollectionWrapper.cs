/*
 * Presents an ObservableCollection<T> as an ICollection<T> whose CollectionChanged events are
 * raised through UiDispatcher.Invoke rather than directly on the thread that changed the source.
 * Every mutation and query goes straight to the source. Changes made through the wrapper therefore
 * come back as source events and are re-raised along the same path. Enumeration works on a copied
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Holders;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public class DispatchingCollectionWrapper<T> : INotifyCollectionChanged, ICollection<T>
    {
        readonly ObservableCollection<T> source;

        public DispatchingCollectionWrapper(ObservableCollection<T> source)
        {
            this.source = source;

            // The subscription holds the wrapper only weakly and is removed on the first change
            // after the wrapper has been collected.
            var weakSelf = new WeakReference(this);
            // Declared before it is assigned so that the anonymous method can refer to itself when
            // it unsubscribes.
            NotifyCollectionChangedEventHandler forward = null;
            // The body reads the constructor parameter source, not this.source, so the closure
            // never captures this.
            forward = delegate(object sender, NotifyCollectionChangedEventArgs e)
                {
                    var self = weakSelf.Target as DispatchingCollectionWrapper<T>;
                    if (self != null)
                        self.OnCollectionChanged(e);
                    else
                        source.CollectionChanged -= forward;
                };
            this.source.CollectionChanged += forward;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
          // Copied to a local so that the null check and the dispatched call see the same
          // delegate, even if subscribers change in between.
          var handler = CollectionChanged;

          if (handler != null)
            UiDispatcher.Invoke(
              (Action) (() => handler(this, args)));
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a snapshot taken by ToList, so the source can change during enumeration
            // without invalidating the enumerator.
            return source.ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Add(T item)
        {
            source.Add(item);
        }

        public void Clear()
        {
            source.Clear();
        }

        public bool Contains(T item)
        {
            return source.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            source.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return source.Remove(item);
            
        }

        public int Count
        {
            get { return source.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
    }
}
