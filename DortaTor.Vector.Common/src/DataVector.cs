namespace DortaTor.Vector.Common
{
    /// <summary>
    /// One vector of samples (one column of a vector data file) at the sample rate of its file.
    /// </summary>
    public class DataVector
    {
        private double[] _data;
        private string _displayName;
        private double _sampleRate;

        public DataVector(string displayName, double[] data, double sampleRate)
        {
            _displayName = displayName;
            _data = data;
            _sampleRate = sampleRate;
        }

        public double[] Data { get { return _data; } }

        public string DisplayName { get { return _displayName; } }

        /// <summary>Sample rate in Hz.</summary>
        public double SampleRate { get { return _sampleRate; } }
    }
}
