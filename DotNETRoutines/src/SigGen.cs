/*
 * Wraps the native GetSineWave routine from SigGenLib.dll. Each public overload allocates the
 * output array, turns its bool options into 0/1 shorts and passes the first element of each array
 * by reference, so the native code fills the managed buffer in place. The output holds
 * sample_count values, or twice that when ComplexData is set. GeneratorParameters is laid out to
 * match the structure the native routine reads.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.InteropServices;

namespace DotNETRoutines
{
    public class SigGen
    {
        [DllImport("SigGenLib.dll", EntryPoint = "GetSineWave")]
        private static extern int _GetSineWave(ref GeneratorParameters Gen, int gen_count, ref double OutputArray, int sample_count, double fSamp, double amp, short normalize, short complex_data, short res);
        
        /// <summary>
        /// Gen must hold at least one element and sample_count must be at least 1, or indexing
        /// element 0 throws; gen_count is passed on without being checked against Gen.Length.
        /// </summary>
        public static double[] GetSineWave(GeneratorParameters[] Gen, int gen_count, int sample_count, double fSamp, double amp, bool normalize, bool ComplexData, short res)
        {
            double[] src = new double[Convert.ToInt32(Interaction.IIf(ComplexData, sample_count * 2, sample_count))];
            _GetSineWave(ref Gen[0], gen_count, ref src[0], sample_count, fSamp, amp, Convert.ToInt16(normalize ? ((short)1) : ((short)0)), Convert.ToInt16(ComplexData ? ((short)1) : ((short)0)), res);
            return src;
        }

        /// <summary>
        /// Sends a single generator with gen_count 1 and normalize fixed at 0.
        /// </summary>
        public static double[] GetSineWave(GeneratorParameters Gen, int sample_count, double fSamp, double amp, bool ComplexData, short res)
        {
            double[] src = new double[Convert.ToInt32(Interaction.IIf(ComplexData, sample_count * 2, sample_count))];
            _GetSineWave(ref Gen, 1, ref src[0], sample_count, fSamp, amp, Convert.ToInt16((int)0), Convert.ToInt16(ComplexData ? ((short)1) : ((short)0)), res);
            return src;
        }

        /// <summary>
        /// Field order and the 4-byte packing define the memory the native routine reads, so fields
        /// must not be reordered or retyped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct GeneratorParameters
        {
            public double freq;
            public double fund_db;
            public double phase_deg;
            public double noise_db;
            public double idc_db;
            public double qdc_db;
            public double phaseErr_deg;
            public double ampErr_db;
            public double min_db;
            /// <summary>
            /// Fills the remaining fields with -1000 dB noise and DC levels, zero phase and
            /// amplitude error, and -500 for min_db.
            /// </summary>
            public GeneratorParameters(double freq, double fund_db, double phase_deg) : this(freq, fund_db, phase_deg, -1000.0, -1000.0, -1000.0, 0.0, 0.0, -500.0)
            {
            }

            public GeneratorParameters(double freq, double fund_db, double phase_deg, double noise_db, double idc_db, double qdc_db, double phaseErr_deg, double ampErr_db, double min_db)
            {
                this.freq = freq;
                this.fund_db = fund_db;
                this.phase_deg = phase_deg;
                this.noise_db = noise_db;
                this.idc_db = idc_db;
                this.qdc_db = qdc_db;
                this.phaseErr_deg = phaseErr_deg;
                this.ampErr_db = ampErr_db;
                this.min_db = min_db;
            }
        }
    }
}
