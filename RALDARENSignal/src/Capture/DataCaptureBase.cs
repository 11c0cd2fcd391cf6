using System;
using System.Collections;
using System.Collections.Generic;

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// A signal provider whose signals come from sources. A capture takes the requested headers
	/// (Headers), groups them by the source whose keys include them, raises OnStartCapture once,
	/// then OnCapturing, Capture and OnCaptured for each source, and OnFinishCapture.
	/// </summary>
	public abstract class DataCaptureBase : ISignalProvider
	{
		ArrayList _headers = new ArrayList();
		List<SourceHeader> _sources = new List<SourceHeader>();
		IFormatProvider _key_formatter;
		OperationModeID _op_mode_id = OperationModeID.Normal;
		OpModeBase _op_mode;

		/// <summary>
		/// The signal headers to capture.
		/// </summary>
		public IList Headers
		{
			get { return _headers; }
		}

		/// <summary>
		/// The sources the signals are captured from.
		/// </summary>
		public List<SourceHeader> SourceList
		{
			get { return _sources; }
		}

		public IFormatProvider KeyFormatter
		{
			get { return _key_formatter; }
			set { _key_formatter = value; }
		}

		public OperationModeID OpModeID
		{
			get { return _op_mode_id; }
			set
			{
				_op_mode_id = value;
				_op_mode = GetOpMode(value);
			}
		}

		/// <summary>
		/// The operation mode object of OpModeID, or null if the mode has none.
		/// </summary>
		public OpModeBase OpMode
		{
			get { return _op_mode; }
		}

		/// <summary>
		/// Powers of two from 2^min_pow to 2^max_pow.
		/// </summary>
		public static int[] GetLengthArray(int min_pow, int max_pow)
		{
			int[] lengths = new int[max_pow - min_pow + 1];
			for (int i = 0; i < lengths.Length; i++)
				lengths[i] = 1 << (min_pow + i);
			return lengths;
		}

		public abstract int[] GetKeys();

		public abstract SignalHeader GetHeader(int key);

		public abstract int[] GetLengths(int key);

		public abstract Type GetSignalType(int key);

		public virtual bool SupportsOpModeID(OperationModeID op_mode_id)
		{
			return (op_mode_id == OperationModeID.Normal) || (op_mode_id == OperationModeID.Histogram);
		}

		public virtual ISettingsProvider GetDataSettings(int key)
		{
			return null;
		}

		/// <summary>
		/// Captures the signals of Headers, in their order. The operation mode captures them if it
		/// returns a list.
		/// </summary>
		public virtual IList CaptureSignalData()
		{
			if (_op_mode != null)
			{
				IList mode_data = _op_mode.CaptureData(this);
				if (mode_data != null)
					return mode_data;
			}

			foreach (SignalHeader header in _headers)
				if (!CheckHeader(header))
					throw new SignalException(string.Format(_key_formatter, "Signal {0} can not be captured.", header.Key));

			ArrayList sources = new ArrayList();
			foreach (SourceHeader source in _sources)
			{
				int[] keys = GetKeys(source);
				ArrayList signals = new ArrayList();
				foreach (SignalHeader header in _headers)
					if (Array.IndexOf(keys, header.Key) > -1)
						signals.Add(header);
				if (signals.Count > 0)
				{
					source.SignalHeaders = signals;
					sources.Add(source);
				}
			}

			ArrayList result = new ArrayList();
			CaptureListEventArgs list_args = new CaptureListEventArgs(sources);
			OnStartCapture(list_args);
			foreach (SourceHeader source in sources)
			{
				CaptureEventArgs args = new CaptureEventArgs(source);
				OnCapturing(args);
				result.AddRange(Capture(source, source.SignalHeaders));
				OnCaptured(args);
			}
			OnFinishCapture(list_args);

			// Signals come back in the order of their headers in Headers.
			object[] items = result.ToArray();
			int[] order = new int[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				ISignalData signal = items[i] as ISignalData;
				order[i] = (signal == null) ? -1 : _headers.IndexOf(signal.Header);
				if (order[i] < 0)
					order[i] = _headers.Count + i;
			}
			Array.Sort(order, items);
			return new ArrayList(items);
		}

		/// <summary>
		/// The keys of the signals the source provides.
		/// </summary>
		protected virtual int[] GetKeys(SourceHeader source_header)
		{
			return GetKeys();
		}

		protected virtual bool CheckHeader(SignalHeader header)
		{
			return Array.IndexOf(GetKeys(), header.Key) > -1;
		}

		/// <summary>
		/// Captures the signals of signal_header_list from the source; returns one ISignalData per
		/// header, in the same order.
		/// </summary>
		protected abstract IList Capture(SourceHeader source_header, IList signal_header_list);

		protected virtual OpModeBase GetOpMode(OperationModeID op_mode_id)
		{
			return null;
		}

		protected virtual void OnStartCapture(CaptureListEventArgs e)
		{
		}

		protected virtual void OnCapturing(CaptureEventArgs e)
		{
		}

		protected virtual void OnCaptured(CaptureEventArgs e)
		{
		}

		protected virtual void OnFinishCapture(CaptureListEventArgs e)
		{
		}
	}
}
