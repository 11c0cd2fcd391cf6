using System;
using System.Collections;

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// Names the source being captured.
	/// </summary>
	public class CaptureEventArgs : EventArgs
	{
		SourceHeader _header;

		public CaptureEventArgs(SourceHeader header)
		{
			_header = header;
		}

		public SourceHeader Header
		{
			get { return _header; }
		}
	}

	/// <summary>
	/// Lists the sources of a capture; each is a SourceHeader holding the signal headers
	/// requested from it.
	/// </summary>
	public class CaptureListEventArgs : EventArgs
	{
		IList _headers;

		public CaptureListEventArgs(IList headers)
		{
			_headers = headers;
		}

		public IList Headers
		{
			get { return _headers; }
		}
	}
}
