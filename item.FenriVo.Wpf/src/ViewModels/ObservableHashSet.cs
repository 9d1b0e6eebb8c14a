/*
 * Wraps a HashSet and raises CollectionChanged only when the contents really change, so listeners
 * get no event for a duplicate add or for removing an absent item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// A set that reports additions and removals; Clear reports the removed items.
    /// </summary>
    public class ObservableHashSet<T> : ICollection<T>, INotifyCollectionChanged
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            // HashSet.Add returns false for a duplicate, so adding an item that is already present
            // raises nothing.
            if (_items.Add(item))
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T> { item }));
        }

        public bool Remove(T item)
        {
            // An absent item returns false and raises no event.
            if (!_items.Remove(item))
                return false;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<T> { item }));
            return true;
        }

        public void Clear()
        {
            // Clearing an empty set raises nothing.
            if (_items.Count == 0)
                return;
            // The items are copied before clearing so the Remove event can list them. For example,
            // clearing a set of three reports all three as removed.
            var removed = _items.ToList();
            _items.Clear();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
