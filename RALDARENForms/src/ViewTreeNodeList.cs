using System;
using System.Collections;
using System.Windows.Forms;
using RALDAREN.Forms.Content;


namespace RALDAREN.Forms {
	/// <summary>
	/// Collection class of ContentNodes.
	/// </summary>
	public class ContentNodeList : IEnumerable{
		/// <summary>
		/// Collection of items.
		/// </summary>
		private ArrayList _list;


		/// <summary>
		/// Internal constructor.
		/// </summary>
		internal ContentNodeList () {
			_list = new ArrayList();
		}

		/// <summary>
		/// Count of items in collection.
		/// </summary>
		public int Count{
			get{
				return _list.Count;
			}
		}
		/// <summary>
		/// Indexer to collection.
		/// </summary>
		public ContentNode this[ int index ]{
			get{
				// The cast throws if the stored item is not a ContentNode; Insert and Add only
				// accept ContentNode.
				return (ContentNode) _list[index];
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
		internal void Insert( int index, ContentNode value ){
			_list.Insert( index, value );
		}
		/// <summary>
		/// Removes an item.
		/// </summary>
		/// <param name="value">Item to remove.</param>
		internal void Remove( ContentNode value ){
			// Removing an item not in the list does nothing; with duplicates only the first is
			// removed.
			_list.Remove( value );
		}
		/// <summary>
		/// Indicates if an item is in the collection.
		/// </summary>
		/// <param name="value">Item to check for.</param>
		/// <returns>True if item is in collection.</returns>
		public bool Contains( ContentNode value ){
			return _list.Contains( value );
		}
		/// <summary>
		/// Returns the index of the given item.
		/// </summary>
		/// <param name="value">Item to get index of.</param>
		/// <returns>Index of item, -1 if item is not in collection.</returns>
		public int IndexOf( ContentNode value ){
			return _list.IndexOf( value );
		}
		/// <summary>
		/// Adds an item.
		/// </summary>
		/// <param name="value">Item to add.</param>
		/// <returns>Index of added item.</returns>
		internal int Add( ContentNode value ){
			return _list.Add( value );
		}

		/// <summary>
		/// Gets an enumerator for this collection.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator GetEnumerator() {
			// Each call returns a new enumerator starting before the first item.
			return new ContentNodeEnumerator( this );
		}
	}

	/// <summary>
	/// Enumeration class for ContentNodeList collection.
	/// </summary>
	internal class ContentNodeEnumerator : System.Collections.IEnumerator {
		/// <summary>
		/// List to enumerate.
		/// </summary>
		private ContentNodeList _list;
		/// <summary>
		/// Current index.
		/// </summary>
		private int _index;
	 

		/// <summary>
		/// Public constructor, accepts a list to enumerate over.
		/// </summary>
		/// <param name="list">List to enumerate.</param>
		public ContentNodeEnumerator( ContentNodeList list ) {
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
				// Current indexes the list directly, so reading it outside a successful MoveNext
				// throws.
				return _list[_index];
			}
		}
		/// <summary>
		/// Signals move to next item of enumeration.
		/// </summary>
		/// <returns></returns>
		public bool MoveNext() {
			_index += 1;
			// The enumerator reads the live list, so items added or removed meanwhile change what
			// is visited.
			return _index < _list.Count;
		}
	}
}
