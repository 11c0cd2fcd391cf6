using System;
using System.Collections;
using System.Windows.Forms;


namespace RALDAREN.Forms {
	/// <summary>
	/// Collection of dock styles used to define a dock sequence in a region.
	/// </summary>
	public class DockSequence : IEnumerable {
		/// <summary>
		/// Collection of dock style items.
		/// </summary>
		private ArrayList _list;


		/// <summary>
		/// Public empty constructor.
		/// </summary>
		public DockSequence() {
			_list = new ArrayList();
		}
		/// <summary>
		/// Public constructor, accepts an array of dock styles.
		/// </summary>
		/// <param name="styles">Array of dock styles.</param>
		public DockSequence(DockStyle[] styles) {
			_list = new ArrayList();
			// Styles are copied into the sequence in array order, duplicates included; a null
			// array throws.
			for (int i = 0; i < styles.Length; i++)
				_list.Add(styles[i]);
		}

		/// <summary>
		/// Gets the number of dock sequences in the dock sequence.
		/// </summary>
		public int Count {
			get {
				return _list.Count;
			}
		}
		/// <summary>
		/// Gets the dock style at the given index.
		/// </summary>
		public DockStyle this[int index] {
			get {
				return (DockStyle) _list[index];
			}
		}


		/// <summary>
		/// Clears the collection.
		/// </summary>
		internal void Clear() {
			_list.Clear();
		}
		/// <summary>
		/// Adds an item at a given index.
		/// </summary>
		/// <param name="index">Index to add item at.</param>
		/// <param name="value">Item to add.</param>
		internal void Insert(int index, DockStyle value) {
			_list.Insert(index, value);
		}
		/// <summary>
		/// Removes an item.
		/// </summary>
		/// <param name="value">Item to remove.</param>
		internal void Remove(DockStyle value) {
			// Only the first matching style is removed when a style appears more than once.
			_list.Remove(value);
		}
		/// <summary>
		/// Removes an item at a given index.
		/// </summary>
		/// <param name="index">Index to remove item at.</param>
		internal void RemoveAt(int index) {
			_list.RemoveAt(index);
		}
		/// <summary>
		/// Indicates whether the dock sequence contains the specified DockStyle.
		/// </summary>
		/// <param name="value">The DockStyle to check for.</param>
		/// <returns><b>True</b> if the dock squence contains the specified DockStyle,
		/// <b>False</b> if not.</returns>
		public bool Contains(DockStyle value) {
			return _list.Contains(value);
		}
		/// <summary>
		/// Indicates the index in the dock sequence of the given style.
		/// </summary>
		/// <param name="value">Style of whose index is requested.</param>
		/// <returns>Index of the given style, -1 if not found.</returns>
		public int IndexOf(DockStyle value) {
			return _list.IndexOf(value);
		}
		/// <summary>
		/// Appends an item to the dock sequence.
		/// </summary>
		/// <param name="value">Item to append.</param>
		/// <returns>Integer index of appended item.</returns>
		internal int Add(DockStyle value) {
			return _list.Add(value);
		}

		/// <summary>
		/// Returns a string representation of the dock sequence.
		/// </summary>
		/// <returns>String representation of the dock sequence.</returns>
		public override string ToString() {
			// Each style is followed by a comma, and the last separator is removed. Left then Top
			// gives "{ Left, Top }"; an empty sequence gives "{  }".
			string s =
				"{ ";
			foreach (DockStyle ds in this)
				s +=
					ds.ToString() + ", ";
			int last =
				s.LastIndexOf(", ");
			if (last >= 0)
				s =
					s.Remove(last, 2);
			return s + " }";
		}

		/// <summary>
		/// Gets an enumerator for this collection.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator() {
			return new DockSequenceEnumerator(this);
		}
	}

	/// <summary>
	/// Enumeration class for DockRegion collection.
	/// </summary>
	internal class DockSequenceEnumerator : System.Collections.IEnumerator {
		/// <summary>
		/// List to enumerate.
		/// </summary>
		private DockSequence _list;
		/// <summary>
		/// Current index.
		/// </summary>
		private int _index;
	 

		/// <summary>
		/// Public constructor, accepts a list to enumerate over.
		/// </summary>
		/// <param name="list">List to enumerate.</param>
		public DockSequenceEnumerator(DockSequence list) {
			_list = list;
			_index = -1;
		}
 
 
		/// <summary>
		/// Resets enumerator.
		/// </summary>
		public void Reset() {
			_index = -1;
		}
	 
		/// <summary>
		/// Current index of enumeration.
		/// </summary>
		public object Current {
			get {
				return _list[_index];
			}
		}
		/// <summary>
		/// Signals move to next item of enumeration.
		/// </summary>
		/// <returns></returns>
		public bool MoveNext() {
			_index += 1;
			return _index < _list.Count;
		}
	}
}
