using System;
using System.Collections.Generic;
using System.Linq;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// An indexed controller value: one controller object read and written per index. A user
    /// change of an element is kept in Changes until the service writes it; a refresh from the
    /// controller is not. Both raise IndexChanged for the element and a "Values" notification.
    /// </summary>
    public abstract class IndexedData<T> : DataObject
    {
        private readonly Dictionary<int, T> _cache = new Dictionary<int, T>();
        private readonly Dictionary<int, Element> _elements = new Dictionary<int, Element>();

        public event EventHandler<IndexChangedEventArgs> IndexChanged;

        public IndexedValues Values { get; private set; }

        /// <summary>
        /// Gets the element changes not yet written, by index; lock it while reading or clearing.
        /// </summary>
        protected Dictionary<int, T> Changes { get; private set; } = new Dictionary<int, T>();

        protected IndexedData()
        {
            Values = new IndexedValues(this);
        }

        /// <summary>
        /// Sets an element to the value read from the controller.
        /// </summary>
        protected void RefreshValue(int index, T value)
        {
            lock (Changes)
            {
                _cache[index] = value;
            }
            OnIndexChanged(index);
        }

        private void ApplyValue(int index, T value)
        {
            lock (Changes)
            {
                _cache[index] = value;
                if (!IsRefreshing && !SuppressWriteBack)
                {
                    Changes[index] = value;
                    HasChanged = true;
                }
            }
            OnIndexChanged(index);
        }

        private void OnIndexChanged(int index)
        {
            OnPropertyChanged(() => Values);
            IndexChanged?.Invoke(this, new IndexChangedEventArgs(index));
        }

        /// <summary>
        /// The elements read or set so far, by index, for the views that show one row per element.
        /// </summary>
        public IDictionary<int, Element> Elements
        {
            get
            {
                lock (Changes)
                {
                    foreach (var index in _cache.Keys.Where(i => !_elements.ContainsKey(i)).ToList())
                        _elements[index] = new Element(this, index);
                    return new Dictionary<int, Element>(_elements);
                }
            }
        }

        /// <summary>
        /// One element: Value reads and sets it and is announced when the element changes.
        /// </summary>
        public class Element : WpfModel
        {
            private readonly IndexedData<T> _parent;
            private readonly int _index;

            internal Element(IndexedData<T> parent, int index)
            {
                _parent = parent;
                _index = index;
                parent.IndexChanged += (sender, e) => { if (e.Index == index) OnPropertyChanged(() => Value); };
            }

            public T Value
            {
                get { return _parent.Values[_index]; }
                set { _parent.Values[_index] = value; }
            }
        }

        /// <summary>
        /// The elements by index; an element never read or set reads as the default value.
        /// </summary>
        public class IndexedValues
        {
            private readonly IndexedData<T> _parent;

            internal IndexedValues(IndexedData<T> parent)
            {
                _parent = parent;
            }

            public T this[int index]
            {
                get
                {
                    lock (_parent.Changes)
                    {
                        T value;
                        return _parent._cache.TryGetValue(index, out value) ? value : default(T);
                    }
                }
                set { _parent.ApplyValue(index, value); }
            }
        }
    }

    public class IndexChangedEventArgs : EventArgs
    {
        public int Index { get; private set; }

        public IndexChangedEventArgs(int index)
        {
            Index = index;
        }
    }

    public class IntArrayData : IndexedData<int>
    {
        protected IntData ValueObject { get; private set; }

        public IntArrayData(IntData value)
        {
            ValueObject = value;
        }
    }

    public class UIntArrayData : IndexedData<uint>
    {
        protected UIntData ValueObject { get; private set; }

        public UIntArrayData(UIntData value)
        {
            ValueObject = value;
        }
    }

    public class DoubleArrayData : IndexedData<double>
    {
        protected DoubleData ValueObject { get; private set; }

        public DoubleArrayData(DoubleData value)
        {
            ValueObject = value;
        }
    }
}
