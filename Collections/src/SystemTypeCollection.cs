/*
 * Stores Type values in a typed list. Every member except Sort forwards to List, so the base
 * validation applies, while Sort reorders InnerList by an ordinal comparison of assembly-qualified
 * names.
 */
using System;

namespace Collections
{
    /// <summary>
    /// Holds Type values in a CollectionBase list. Calls through List run the base class hooks and
    /// validation, while calls through InnerList skip them.
    /// </summary>
    public class SystemTypeCollection : System.Collections.CollectionBase
    {
        public int Add(Type value)
        {
            // The position reported by List.Add is discarded, so callers get 0 whichever index the
            // value landed at. A null value is rejected by the base validation before anything is
            // stored.
            this.List.Add(value);
            return 0;
        }

        public void CopyTo(Array array, int index)
        {
            this.List.CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get
            {
                return this.List.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.List.SyncRoot;
            }
        }

        public bool Contains(Type value)
        {
            return this.List.Contains(value);
        }

        public int IndexOf(Type value)
        {
            return this.List.IndexOf(value);
        }

        public void Insert(int index, Type value)
        {
            this.List.Insert(index, value);
        }

        public bool IsFixedSize
        {
            get
            {
                return this.List.IsFixedSize;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.List.IsReadOnly;
            }
        }

        public Type this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 makes the List indexer throw
                // ArgumentOutOfRangeException.
                return (Type)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        public void Remove(Type value)
        {
            this.List.Remove(value);
        }

        public void Sort()
        {
            // Sorts InnerList directly by assembly-qualified type name, so the base class hooks are not
            // raised.
            this.InnerList.Sort(new TypeNameComparer());
        }

        private sealed class TypeNameComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                // Ordinal comparison goes by character codes, so case matters. For System.Int32
                // and System.String, 'I' precedes 'S', so Int32 sorts first.
                return string.CompareOrdinal(((Type)x).AssemblyQualifiedName, ((Type)y).AssemblyQualifiedName);
            }
        }
    }
}
