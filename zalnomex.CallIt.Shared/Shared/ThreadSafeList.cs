// A list whose every access is locked, for collections filled from background operations.
namespace zalnomex.CallIt.Shared
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class ThreadSafeList<T> : IList<T>
    {
        private readonly List<T> items;
        private readonly object sync = new object();

        public ThreadSafeList()
        {
            items = new List<T>();
        }

        public ThreadSafeList(IEnumerable<T> collection)
        {
            items = new List<T>(collection);
        }

        public T this[int index]
        {
            get { lock (sync) return items[index]; }
            set { lock (sync) items[index] = value; }
        }

        public int Count
        {
            get { lock (sync) return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item) { lock (sync) items.Add(item); }

        public void Clear() { lock (sync) items.Clear(); }

        public bool Contains(T item) { lock (sync) return items.Contains(item); }

        public void CopyTo(T[] array, int arrayIndex) { lock (sync) items.CopyTo(array, arrayIndex); }

        public int IndexOf(T item) { lock (sync) return items.IndexOf(item); }

        public void Insert(int index, T item) { lock (sync) items.Insert(index, item); }

        public bool Remove(T item) { lock (sync) return items.Remove(item); }

        public void RemoveAt(int index) { lock (sync) items.RemoveAt(index); }

        /// <summary>Enumerates a snapshot, so the list may change meanwhile.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (sync) return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class ThreadSafeListExtensions
    {
        public static ThreadSafeList<T> ToThreadSafeList<T>(this IEnumerable<T> source)
        {
            return new ThreadSafeList<T>(source);
        }
    }
}
