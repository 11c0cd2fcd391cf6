/*
 * Wraps ArrayList with overloads typed to WD_CWTone, each passing straight to the base member, so
 * tone lists are added to, searched and indexed without casts. The base members that take object
 * stay reachable.
 */
using System;
using System.Collections;

namespace WireDataTypes
{
	public class ToneList : ArrayList
	{
		public ToneList()
		{
		
		}
		public int Add( WD_CWTone value )
		{
			return base.Add(value);
		}
		public void AddRange(ToneList c)
		{
			base.AddRange(c);
		}
		public int BinarySearch(int index, int count, WD_CWTone value, IComparer comparer)
		{
			return base.BinarySearch(index, count, value, comparer);
		}
		/// <summary>
		/// Without a comparer the search uses WD_CWTone.CompareTo, which orders by frequency, so
		/// the list must already be sorted by frequency.
		/// </summary>
		public int BinarySearch(WD_CWTone value)
		{
			return base.BinarySearch(value);
		}
		public int BinarySearch(WD_CWTone value, IComparer comparer)
		{
			return base.BinarySearch(value, comparer);
		}
		public override void Clear()
		{
			base.Clear();
		}
		public bool Contains(WD_CWTone item)
		{
			return base.Contains(item);
		}
		public int IndexOf(WD_CWTone value, int startIndex)
		{
			return base.IndexOf(value, startIndex);
		}
		public int IndexOf(WD_CWTone value, int startIndex, int count)
		{
			return base.IndexOf(value, startIndex, count);
		}
		public int IndexOf(WD_CWTone value)
		{
			return base.IndexOf(value);
		}
		public void Insert(int index, WD_CWTone value)
		{
			base.Insert(index, value);
		}
		/// <summary>
		/// Hides the base indexer; reading an item stored through an object overload that is not a
		/// tone throws InvalidCastException.
		/// </summary>
		public new WD_CWTone this[int index]
		{
			get
			{
				return (WD_CWTone)base[index];
			}
			set
			{
				base[index] = value;
			}
		}
		public int LastIndexOf(WD_CWTone value)
		{
			return base.LastIndexOf(value);
		}
		public int LastIndexOf(WD_CWTone value, int startIndex)
		{
			return base.LastIndexOf(value, startIndex);
		}
		public int LastIndexOf(WD_CWTone value, int startIndex, int count)
		{
			return base.LastIndexOf(value, startIndex, count);
		}
		public void Remove(WD_CWTone obj)
		{
			base.Remove(obj);
		}


	}
}
