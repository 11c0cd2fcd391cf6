/*
 * ArrayList meant to hold ISelectableObject items: it hides the add, search, insert, remove and
 * indexer members with versions typed to that interface, each passing straight to the base.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BaseBlockControls
{
	public class SelectList : ArrayList
	{
		public SelectList() : base()
		{
		}
		/// <summary>
		/// Copies, in order, only the MoveList items that implement ISelectableObject; others are
		/// dropped, so Count can be lower than MoveItems.Count.
		/// </summary>
		public SelectList(MoveList MoveItems) : this()
		{
			for (int i = 0; i <= MoveItems.Count - 1; i++)
				if (MoveItems[i] is ISelectableObject)
					this.Add((ISelectableObject)MoveItems[i]);
		}
		/// <summary>
		/// This is declared new, not override, so code holding this list as an ArrayList or IList
		/// calls the untyped base members and can store any object.
		/// </summary>
		public new int Add(ISelectableObject value)
		{
			return base.Add(value);
		}
		public new void AddRange(SelectList c)
		{
			base.AddRange(c);
		}
		public new int BinarySearch(int index, int count, ISelectableObject value, IComparer comparer)
		{
			return base.BinarySearch(index, count, value, comparer);
		}
		public new int BinarySearch(ISelectableObject value)
		{
			return base.BinarySearch(value);
		}
		public new int BinarySearch(ISelectableObject value, IComparer comparer)
		{
			return base.BinarySearch(value, comparer);
		}
		public override void Clear()
		{
			base.Clear();
		}
		public new bool Contains(ISelectableObject item)
		{
			return base.Contains(item);
		}
		public new int IndexOf(ISelectableObject value, int startIndex)
		{
			return base.IndexOf(value, startIndex);
		}
		public new int IndexOf(ISelectableObject value, int startIndex, int count)
		{
			return base.IndexOf(value, startIndex, count);
		}
		public new int IndexOf(ISelectableObject value)
		{
			return base.IndexOf(value);
		}
		public new void Insert(int index, ISelectableObject value)
		{
			base.Insert(index, value);
		}
		public new ISelectableObject this[int index]
		{
			get
			{
				// Casts each element, so an element of another type stored through the base
				// members throws InvalidCastException here.
				return (ISelectableObject)base[index];
			}
			set
			{
				base[index] = value;
			}
		}


		public new int LastIndexOf(ISelectableObject value)
		{
			return base.LastIndexOf(value);
		}
		public new int LastIndexOf(ISelectableObject value, int startIndex)
		{
			return base.LastIndexOf(value, startIndex);
		}
		public new int LastIndexOf(ISelectableObject value, int startIndex, int count)
		{
			return base.LastIndexOf(value, startIndex, count);
		}
		public new void Remove(ISelectableObject obj)
		{
			base.Remove(obj);
		}

	}
}
