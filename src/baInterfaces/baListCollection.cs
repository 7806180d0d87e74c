using System;
using System.Collections;

namespace Framework.baInterfaces
{
    /// <summary>
    /// The list of a list control's items, apart from the control that holds them.
    /// </summary>
    public abstract class baListCollection : IEnumerable
    {
        public abstract int IndexOf(object value);
        public abstract void Clear();
        public abstract bool Contains(object value);
        public abstract bool IsReadOnly { get; }
        public abstract void Remove(object value);
        public abstract void RemoveAt(int index);
        public abstract object this[int index] { get; set; }
        public abstract void Insert(int index, object value);
        public abstract void CopyTo(Array array, int index);
        public abstract int Count { get; }
        public abstract IEnumerator GetEnumerator();
    }
}
