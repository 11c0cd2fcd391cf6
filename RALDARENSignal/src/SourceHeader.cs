namespace RALDAREN.Signal 
{
	/// <summary>
	/// Signal source identification.
	/// </summary>
	public sealed class SourceHeader
	{
		private int _source_id;
		private System.Collections.IList _header_list;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source_id">Source data object key.</param>
		public SourceHeader(int source_id)
		{
			_source_id = source_id;
		}

		/// <summary>
		/// Source data object key.
		/// </summary>
		public int SourceID
		{
			get 
			{
				return _source_id;
			} // get
		} // SourceID

		/// <summary>
		/// List of signal headers corresponding to source_id. Each element is a RALDAREN.Signal.SignalHeader.
		/// </summary>
		public System.Collections.IList SignalHeaders
		{
			// Returns the stored list itself. Callers that add or remove items change this
			// source's contents.
			get
			{
				return _header_list;
			} // get

			set
			{
				_header_list = value;
			} // set
		} // SignalHeaders
	} // SourceHeader
} // RALDAREN.Signal
