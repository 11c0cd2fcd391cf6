using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


namespace RALDAREN.Forms {
	/// <summary>
	/// Structure that defines a region that contains docked items.
	/// </summary>
	public sealed class DockRegion {
		/// <summary>
		/// Content bounds of region.
		/// </summary>
		private Rectangle _content_bounds;
		/// <summary>
		/// Track bounds of region.
		/// </summary>
		private Rectangle _track_bounds;
		/// <summary>
		/// Sequence of docked items in region.
		/// </summary>
		private DockSequence _sequence;


		/// <summary>
		/// Creates a new dock region structure instance.
		/// </summary>
		/// <param name="content_bounds">Content bounds of region.</param>
		/// <param name="track_bounds">Track bounds of region.</param>
		/// <param name="sequence">Dock sequence in region.</param>
		public DockRegion(Rectangle content_bounds, Rectangle track_bounds, DockSequence sequence) {
			// The sequence object is kept by reference, so later changes to it show through this
			// region.
			_content_bounds = content_bounds;
			_track_bounds = track_bounds;
			_sequence = sequence;
		}


		/// <summary>
		/// The content bounds of this region.
		/// </summary>
		public Rectangle ContentBounds {
			get {
				return _content_bounds;
			}
			set {
				_content_bounds = value;
			}
		}
		/// <summary>
		/// The track bounds of this region.
		/// </summary>
		public Rectangle TrackBounds {
			get {
				return _track_bounds;
			}
			set {
				_track_bounds = value;
			}
		}

		/// <summary>
		/// The dock sequence of this region.
		/// </summary>
		public DockSequence Sequence {
			// The sequence has no setter; a region keeps the same sequence for its lifetime,
			// though its items may change.
			get {
				return _sequence;
			}
		}
	}

	/// <summary>
	/// Collection class of DockRegions.
	/// </summary>
	public class DockRegionList : IEnumerable {
		/// <summary>
		/// Collection of items.
		/// </summary>
		private ArrayList _list;

		
		/// <summary>
		/// Internal constructor.
		/// </summary>
		internal DockRegionList () {
			// Only this assembly can create or modify the list; outside code can read and
			// enumerate it.
			_list = new ArrayList();
		}

		/// <summary>
		/// Count of items in collection.
		/// </summary>
		public int Count {
			get {
				return _list.Count;
			}
		}
		/// <summary>
		/// Indexer to collection.
		/// </summary>
		public DockRegion this[ int index ] {
			get {
				return (DockRegion) _list[index];
			}
		}


		/// <summary>
		/// Clears the collection.
		/// </summary>
		internal void Clear(){
			_list.Clear();
		}
		/// <summary>
		/// Adds an item at a given index.
		/// </summary>
		/// <param name="index">Index to add item at.</param>
		/// <param name="value">Item to add.</param>
		internal void Insert(int index, DockRegion value) {
			_list.Insert(index, value);
		}
		/// <summary>
		/// Removes an item.
		/// </summary>
		/// <param name="value">Item to remove.</param>
		internal void Remove(DockRegion value) {
			_list.Remove(value);
		}
		/// <summary>
		/// Indicates if an item is in the collection.
		/// </summary>
		/// <param name="value">Item to check for.</param>
		/// <returns>True if item is in collection.</returns>
		public bool Contains(DockRegion value) {
			return _list.Contains(value);
		}
		/// <summary>
		/// Returns the index of the given item.
		/// </summary>
		/// <param name="value">Item to get index of.</param>
		/// <returns>Index of item, -1 if item is not in collection.</returns>
		public int IndexOf(DockRegion value) {
			return _list.IndexOf(value);
		}
		/// <summary>
		/// Adds an item.
		/// </summary>
		/// <param name="value">Item to add.</param>
		/// <returns>Index of added item.</returns>
		internal int Add(DockRegion value) {
			return _list.Add(value);
		}

		/// <summary>
		/// Gets an enumerator for this collection.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator() {
			return new DockRegionEnumerator(this);
		}
	}

	/// <summary>
	/// Enumeration class for DockRegionList collection.
	/// </summary>
	internal class DockRegionEnumerator : System.Collections.IEnumerator {
		/// <summary>
		/// List to enumerate.
		/// </summary>
		private DockRegionList _list;
		/// <summary>
		/// Current index.
		/// </summary>
		private int _index;
	 

		/// <summary>
		/// Public constructor, accepts a list to enumerate over.
		/// </summary>
		/// <param name="list">List to enumerate.</param>
		public DockRegionEnumerator( DockRegionList list ) {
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
				// Reading Current before MoveNext or after the end hits the list indexer with an
				// out-of-range index and throws.
				return _list[_index];
			}
		}
		/// <summary>
		/// Signals move to next item of enumeration.
		/// </summary>
		/// <returns></returns>
		public bool MoveNext() {
			// The enumerator keeps no snapshot; changes to the list during enumeration are seen
			// directly.
			_index += 1;
			return _index < _list.Count;
		}
	}
}
