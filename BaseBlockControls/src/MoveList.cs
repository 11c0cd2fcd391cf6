using System;
using System.Collections;

namespace BaseBlockControls
{
    //
    //  Name:               MoveList
    //  Type:               B Class
    //  Subclass Of:        System.Collections.ArrayList
    //  Purpose:            ArrayList of blocks to be moved as a group.
    //  Functionality:      Basic functionality of ArrayList with a IMoveableObject restriction.
    //

    public class MoveList : ArrayList
    {
        #region "Constructors and Destructors"

        // Class Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        public MoveList()
        {
        }

        /// <summary>
        /// Class Constructor; adds every movable object of the selection.
        /// </summary>
        /// <param name="SelectItems">List of objects that are selected.</param>
        public MoveList(SelectList SelectItems) : this()
        {
            // Items that are not IMoveableObject are skipped silently, so the result may be
            // shorter than the selection.
            for (int i = 0; i <= SelectItems.Count - 1; i++)
            {
                if (SelectItems[i] is IMoveableObject)
                {
                    Add((IMoveableObject) SelectItems[i]);
                }
            }
        }

        #endregion

                #region "Properties and Methods"

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Add(IMoveableObject value)
        {
            // The typed overload accepts only movable objects, but the inherited object-typed Add
            // stays reachable through an ArrayList reference.
            return base.Add(value);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="c">The c.</param>
        public void AddRange(MoveList c)
        {
            // ArrayList.AddRange throws on a null collection.
            base.AddRange(c);
        }

        /// <summary>
        /// Binaries the search.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="value">The value.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>System.Int32.</returns>
        public int BinarySearch(int index, int count, IMoveableObject value, IComparer comparer)
        {
            // These searches return correct indexes only if the list is already sorted under the
            // same comparer; otherwise the result is undefined.
            return base.BinarySearch(index, count, value, comparer);
        }

        /// <summary>
        /// Binaries the search.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int BinarySearch(IMoveableObject value)
        {
            // Without a comparer, every element must implement IComparable, or ArrayList throws.
            return base.BinarySearch(value);
        }

        /// <summary>
        /// Binaries the search.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>System.Int32.</returns>
        public int BinarySearch(IMoveableObject value, IComparer comparer)
        {
            return base.BinarySearch(value, comparer);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // Only removes the entries; the objects themselves are left untouched.
            base.Clear();
        }

        /// <summary>
        /// Contains the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns><c>true</c> if item found in the list; otherwise, <c>false</c>.</returns>
        public bool Contains(IMoveableObject item)
        {
            // Equality follows the objects' Equals, which by default means reference identity.
            return base.Contains(item);
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>System.Int32.</returns>
        public int IndexOf(IMoveableObject value, int startIndex)
        {
            // startIndex must lie within the list, or ArrayList throws.
            return base.IndexOf(value, startIndex);
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="count">The count.</param>
        /// <returns>System.Int32.</returns>
        public int IndexOf(IMoveableObject value, int startIndex, int count)
        {
            return base.IndexOf(value, startIndex, count);
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int IndexOf(IMoveableObject value)
        {
            return base.IndexOf(value);
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void Insert(int index, IMoveableObject value)
        {
            // An index equal to Count appends; an index beyond Count throws.
            base.Insert(index, value);
        }

        /// <summary>
        /// The setter takes IMoveableObject, so typed access never stores another type; the
        /// getter's cast still throws if one was added through the base class.
        /// </summary>
        public new IMoveableObject this[int index]
        {
            get { return (IMoveableObject) base[index]; }
            set { base[index] = value; }
        }

        /// <summary>
        /// Lasts the index of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int LastIndexOf(IMoveableObject value)
        {
            // Searches backward from the end; returns -1 when the object is not found.
            return base.LastIndexOf(value);
        }

        /// <summary>
        /// Lasts the index of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>System.Int32.</returns>
        public int LastIndexOf(IMoveableObject value, int startIndex)
        {
            return base.LastIndexOf(value, startIndex);
        }

        /// <summary>
        /// Lasts the index of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="count">The count.</param>
        /// <returns>System.Int32.</returns>
        public int LastIndexOf(IMoveableObject value, int startIndex, int count)
        {
            return base.LastIndexOf(value, startIndex, count);
        }

        /// <summary>
        /// Removes the specified obj.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void Remove(IMoveableObject obj)
        {
            // Removes only the first match; later duplicates stay in the list.
            base.Remove(obj);
        }

        #endregion
    }
}
