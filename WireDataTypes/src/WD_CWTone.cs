using System;

namespace WireDataTypes
{
	using BaseBlockControls;
	using static DotNETRoutines.Constants;
	using RALDAREN;
	using static DotNETRoutines.SigGen;

	/// <summary>
	/// WD_CWTone - Wire data object containing tone properties
	/// </summary>
	[DisplayInfo("Tone Data", "Contains properties of a tone (frequency, amplitude, etc...).")]
	public class WD_CWTone : WireData, System.IComparable
	{
		private bool mEnabled;
		/// <summary>
		/// Frequencies are stored in Hz; the public properties convert to and from MHz.
		/// </summary>
		private double mFreq;					// Frequency in Hz
		private double mFS;					// Sample Frequency in Hz
		private double mAmp;					// Amplitude in dB
		private double mPhase;				// Phase in Degrees
		private int mSamples;				// Number of samples
      
		public WD_CWTone()
		{
			// Construct a set of default values
			// Default gives a sample rate of 61.44MHz
			// An fft of 1024 samples, and a 19.5MHz tone.
			this.mFreq = 19.5 * 1e6;
			// With 1024 samples this default gives bins of 60 kHz.
			this.mFS = 61.44 * 1e6;
			this.mAmp = 0;
			this.mPhase = 0;
			this.mSamples = 1024;
			this.mEnabled = true;
		}

		public WD_CWTone(double SampleFreq)
		{
			// Construct tone with a specific SampleFreq 
			// An fft of 1024 samples, and a 19.5MHz tone.
			this.mFreq = 19.5 * 1e6;
			// SampleFreq is given in MHz and stored in Hz.
			this.mFS = SampleFreq * 1e6;
			this.mAmp = 0;
			this.mPhase = 0;
			this.mSamples = 1024;
			this.mEnabled = true;
		}

		public WD_CWTone(double SampleFreq, double Frequency, double Amplitude, double Phase)
		{
			// Set the tone properties for a default 1024 samples
			this.mFreq = Frequency * 1e6;
			this.mFS = SampleFreq * 1e6;
			this.mAmp = Amplitude;
			this.mPhase = Phase;
			this.mSamples = 1024;
			this.mEnabled = true;
		}

		public WD_CWTone(double SampleFreq, double Frequency, double Amplitude, double Phase, int Samples)
		{
			// Set the tone properties
			this.mFreq = Frequency * 1e6;
			this.mFS = SampleFreq * 1e6;
			this.mAmp = Amplitude;
			this.mPhase = Phase;
			this.mSamples = Samples;
			this.mEnabled = true;
		}

		// Properties
		public bool Enabled
		{
			get
			{
				return mEnabled;
			}
			set
			{
				if (mEnabled != value)
				{
					mEnabled = value;
					NotifyDataChange();
				}
			}
		}

		[DisplayInfo("Sample Frequency")]
		public double SampleFreq
		{
			get
			{
				return this.GetSampleFreq(FreqUnits.MHz);	// return MHz
			}
			set
			{
				this.SetSampleFreq(FreqUnits.MHz, value);		// sets a value in MHz
			}
		}

		public double GetSampleFreq(FreqUnits Units)
		{
			// Units is a divisor in Hz per unit, so this returns the rate in that unit.
			return this.mFS / (int)Units;
		}

		public void SetSampleFreq(FreqUnits Units, double Value)
		{
			// Set a new sample freq.  Value comes in specified units and gets converted into Hz
			Value = Value * (int)Units;
			// Zero or negative rates are ignored, which keeps the coherent-frequency divisions
			// valid.
			if (Value > 0 && Value != mFS)
			{
				mFS = Value;
				NotifyDataChange();
			}
		}

		[DisplayInfo("Frequency (MHz)")]
		public double Frequency
		{
			get
			{
				return GetFrequency(FreqUnits.MHz);		// return in MHz
			}
			set
			{
				SetFrequency(FreqUnits.MHz, value);			// sets a value in MHz
			}
		}

		public double GetFrequency(FreqUnits Units)
		{
			return this.mFreq / (int)Units;
		}

		public void SetFrequency(FreqUnits Units, double Value)
		{
			// Set a new frequency.  Value comes in specified units and gets converted into Hz.
			Value = Value * (int)Units;
			if (Value != mFreq)
			{
				mFreq = Value;
				NotifyDataChange();
			}
		}

		[DisplayInfo("Actual (MHz)")]
		public double CoherentFrequency
		{
			get
			{
				return GetCoherentFrequency(FreqUnits.MHz);
			}

		}

		public double GetCoherentFrequency(FreqUnits Units)
		{
			return GetCoherentFrequency(Units, false);
		}

		public double GetCoherentFrequency(FreqUnits Units, bool allow_even)
		{
			double temp;
			double tsamples = mSamples;

			// Rounds to a whole number of cycles in the sample record, e.g. 1024 * 19.5e6 /
			// 61.44e6 = 325.
			temp = Math.Round((tsamples * mFreq) / mFS);
			// An even cycle count is bumped up to the next odd one unless even counts are allowed.
			if (allow_even == false && temp % 2 == 0) ++temp;

			// Back to frequency: 61.44e6 * 325 / 1024 = 19.5e6 Hz, or 19.5 MHz.
			return (mFS * temp) / tsamples / (int)Units;
		}

		[DisplayInfo("Amplitude (dB)")]
		public double Amplitude
		{
			get
			{
				return mAmp;
			}
			set
			{
				if (value != mAmp)
				{
					mAmp = value;
					NotifyDataChange();
				}
			}
		}

		[DisplayInfo("Phase (\x00b0)")]
		public double Phase
		{
			get
			{
				return mPhase;
			}
			set
			{
				if (value != mPhase)
				{
					mPhase = value;
					NotifyDataChange();
				}
			}
		}

		public int Samples
		{
			get
			{
				return mSamples;
			}
			set
			{
				// Zero or negative sample counts are ignored.
				if (value > 0 && value != mSamples)
				{
					mSamples = value;
					NotifyDataChange();
				}
			}
		}
      
		public DotNETRoutines.SigGen.GeneratorParameters Parameters
		{
			get
			{
				return new DotNETRoutines.SigGen.GeneratorParameters(mFreq, mAmp, mPhase);
			}
		}

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// The difference in Hz is rounded to an int, so frequencies within half a hertz
			// compare equal and gaps over about 2.1 GHz overflow.
			return Convert.ToInt32(this.mFreq - ((WD_CWTone)obj).mFreq);
		}

		#endregion

		protected override void CopyTo(WireData Value, bool shallow)
		{
			base.CopyTo(Value, shallow);
			if (Value is WD_CWTone)
			{
				WD_CWTone val = (WD_CWTone)Value;
				val.Amplitude = Amplitude;
				val.Enabled = Enabled;
				// Copies through the MHz properties, so values round trip through unit conversion.
				val.Frequency = Frequency;
				val.Phase = Phase;
				val.SampleFreq = SampleFreq;
				val.Samples = Samples;
			}
		}

		public override string getToolTip()
		{
			DisplayInfoAttribute attribute = new DisplayInfoAttribute("Undefined");
			if (Attribute.IsDefined(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute)))
			{
				attribute = (DisplayInfoAttribute)Attribute.GetCustomAttribute(Type.GetType(this.ToString()), typeof(DisplayInfoAttribute));
			}

			return attribute.Name + "\n" +
				"Amplitude : " + this.mAmp.ToString() + "\n" +
				"Frequency : " + this.mFreq.ToString() + "\n" +
				"Sample Frequency : " + this.mFS.ToString() + "\n" +
				"Phase : " + this.mPhase.ToString() + "\n" +
				"Number of Samples : " + this.mSamples.ToString() + "\n" +
				"Data:\n";
		}

		protected override WireData CreateNewCopy(bool shallow)
		{
			WD_CWTone ret = new WD_CWTone();
			this.CopyTo(ret, shallow);
			return ret;
		}
	}
}
