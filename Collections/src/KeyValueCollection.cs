/*
 * Keeps an ordered list of KeyValuePair items alongside a StringDictionary holding the same keys,
 * so each key appears at most once. Add and Insert check the dictionary before touching the list.
 * The indexer setter, Remove and the CollectionBase removal hooks keep the dictionary in step with
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Collections
{
    public class KeyValueCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// StringDictionary compares keys without regard to case, so keys differing only in case
        /// count as duplicates.
        /// </summary>
        private StringDictionary _dict;

        public KeyValueCollection()
        {
            _dict = new StringDictionary();
        }

        public void CopyTo(Array array, int index)
        {
            this.List.CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get
            {
                return this.InnerList.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.InnerList.SyncRoot;
            }
        }

        /// <summary>
        /// Returns the new item's list index, or -1 when its key is already present, in which case
        /// neither store changes.
        /// </summary>
        public int Add(KeyValuePair value)
        {
            if (!_dict.ContainsKey(value.Key))
            {
                _dict.Add(value.Key, value.Value);
                return this.InnerList.Add(value);
            }
            return -1;
        }

        public bool Contains(KeyValuePair value)
        {
            return _dict.ContainsKey(value.Key) && this.InnerList.Contains(value);
        }

        public int IndexOf(KeyValuePair value)
        {
            return this.InnerList.IndexOf(value);
        }

        /// <summary>
        /// Unlike Add, a duplicate key is dropped here without any signal.
        /// </summary>
        public void Insert(int index, KeyValuePair value)
        {
            if (!_dict.ContainsKey(value.Key))
            {
                _dict.Add(value.Key, value.Value);
                this.InnerList.Insert(index, value);
            }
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

        public KeyValuePair this[int index]
        {
            get
            {
                return (KeyValuePair)this.InnerList[index];
            }
            set
            {
                // Drops the replaced item's key before recording the new one, so a changed key
                // leaves no stale dictionary entry.
                _dict.Remove(((KeyValuePair)this.InnerList[index]).Key);
                _dict[value.Key] = value.Value;
                this.InnerList[index] = value;
            }
        }

        public void Remove(KeyValuePair value)
        {
            if (_dict.ContainsKey(value.Key) && this.InnerList.Contains(value))
            {
                _dict.Remove(value.Key);
            }
            // InnerList bypasses the CollectionBase hooks, so OnRemoveComplete does not run here
            // and the key is removed above instead.
            this.InnerList.Remove(value);
        }

        protected override void OnClearComplete()
        {
            _dict.Clear();
            base.OnClearComplete();
        }

        /// <summary>
        /// Runs after RemoveAt, which goes through the hooked list, so the removed item's key
        /// leaves the dictionary too.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            _dict.Remove(((KeyValuePair)value).Key);
            base.OnRemoveComplete(index, value);
        }
    }
}
