namespace RALDAREN.Signal 
{
	/// <summary>
	/// Signal identification.
	/// </summary>
	public sealed class  SignalHeader
	{
		string _name="";
		int _key;
		int _length;

		/// <summary>
		/// Construct header for signal with given key.
		/// </summary>
		/// <param name="name">Display name.</param>
		/// <param name="key">Unique key.</param>
		public SignalHeader(string name, int key)
		{
			_name = name;
			_key = key;
		}
		
		/// <summary>
		/// Construct header for signal with given key and length
		/// </summary>
		/// <param name="name">Display name</param>
		/// <param name="key">Unique key</param>
		/// <param name="length">Length of data array</param>
		public SignalHeader(string name, 
			int key, 
			int length) :
			this(name, key)
		{
			_length = length;
		}
		
		/// <summary>
		/// Signal display name.
		/// </summary>
		public string Name 
		{
			get { return _name; }
		}

		/// <summary>
		/// Signal internal key.
		/// </summary>
		public int Key 
		{
			get { return _key; }
		}

		/// <summary>
		/// Length of data array.
		/// </summary>
		public int Length 
		{
			get { return _length; }
			set { _length = value; }
		}

		/// <summary>
		/// Compares key and length with another SignalHeader.
		/// </summary>
		/// <param name="obj">The object to compare</param>
		/// <returns>true if equal, false otherwise</returns>
		public override bool Equals(object obj)
		{
			// The cast throws for any other type, and the catch turns that into false. A null
			// argument casts without error, and reading its _key throws, which is also caught, so
			// null also yields false.
			try
			{
				SignalHeader eq_obj = (SignalHeader)obj;
				// Name is ignored, so headers with different names but the same key and length
				// compare equal.
				return (this._key == eq_obj._key && this._length == eq_obj._length);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// This implementation returns a hash code computed
		/// from key and length.
		/// </summary>
		/// <returns>Hash code of key and length.</returns>
		public override int GetHashCode()
		{
			// Like Equals, this uses only key and length, so equal headers hash the same.
			return unchecked((_key * 397) ^ _length);
		}
	} // SignalHeader
} // RALDAREN.Signal
