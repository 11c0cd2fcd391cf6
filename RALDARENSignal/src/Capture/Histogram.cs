using System.Collections;
using RALDAREN.Signal.Analysis;

namespace RALDAREN.Signal.Capture
{
	/// <summary>
	/// Builds code histograms of a provider's signals from repeated captures of BufferSize
	/// samples until HistogramSize samples are counted. Each histogram has 2^Alignment bins,
	/// indexed by the raw code.
	/// </summary>
	public class Histogram : ISignalFormatter
	{
		int _hist_size;
		int _buffer_size;

		public Histogram(int histogram_size, int buffer_size)
		{
			_hist_size = histogram_size;
			_buffer_size = buffer_size;
		}

		/// <summary>
		/// Number of samples counted per signal.
		/// </summary>
		public int HistogramSize
		{
			get { return _hist_size; }
			set { _hist_size = value; }
		}

		/// <summary>
		/// Number of samples per capture.
		/// </summary>
		public int BufferSize
		{
			get { return _buffer_size; }
			set { _buffer_size = value; }
		}

		public IList FormatData(ISignalProvider sp)
		{
			IList headers = sp.Headers;
			int[] lengths = new int[headers.Count];
			ArrayList hists = new ArrayList();
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] = ((SignalHeader)headers[i]).Length;
				((SignalHeader)headers[i]).Length = _buffer_size;
			}
			try
			{
				for (int count = 0; count < _hist_size; count += _buffer_size)
				{
					IList data = sp.CaptureSignalData();
					for (int i = 0; i < data.Count; i++)
					{
						DigitalData d = (DigitalData)data[i];
						if (hists.Count <= i)
							hists.Add(new DigitalData(d.Header, new int[1 << d.Alignment], d.Format, d.SampleFrequency, d.Resolution, d.Alignment));
						DigitalData h = (DigitalData)hists[i];
						if (d.DataArray.Length > 0)
							adianalysis.Histogram(ref h.DataArray[0], ref d.DataArray[0], d.DataArray.Length, h.Alignment, 0);
					}
				}
			}
			finally
			{
				for (int i = 0; i < lengths.Length; i++)
					((SignalHeader)headers[i]).Length = lengths[i];
			}
			return hists;
		}
	}
}
