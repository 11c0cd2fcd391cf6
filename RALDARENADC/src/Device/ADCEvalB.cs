using System;
using HadBoardApi;

/// <summary>ADC package.</summary>
namespace RALDAREN.ADC.Device
{
    /// <summary>This class provides control of the evaluation Rev. B.</summary>
    public class ADCEvalB : ADCEvalBase
    {
        #region ENUMERATIONS
        /// <summary>
        /// Values are sent to the board as a short, so the order sets the width codes 0 and 1.
        /// </summary>
        public enum FIFOOutputWidth : int { _16Bit, _18Bit }
        #endregion // ENUMERATIONS

        #region PRIVATE_VARIABLES
        private FIFOOutputWidth _output_width;
        #endregion // PRIVATE_VARIABLES

        #region CONSTRUCTORS
        /// <summary>
        /// Create a new evaluation board control.
        /// </summary>
        /// <param name="device_index">The index of the evaluation board.</param>
        public ADCEvalB(Int16 device_index)
            : base(EvalBoardType.B, device_index)
        {
            _output_width = FIFOOutputWidth._16Bit;
        }
        #endregion // CONSTRUCTORS

        #region PUBLIC_METHODS
        /// <summary>
        /// Gets or sets the width of the FIFO.
        /// This must be set BEFORE a fill is started.
        /// </summary>
        public FIFOOutputWidth OutputWidth
        {
            get { return _output_width; }
            set { _output_width = value; }
        }
        /// <summary>
        /// The output width is sent before every fill, because the board must already use it when
        /// the fill starts.
        /// </summary>
        public override void StartFill(int fillLength)
        {
            HadBoard.SelectBoard(DeviceIndex);
            HadBoard.Board.SelectOutputWidth((short)_output_width);
            base.StartFill(fillLength);
        }
        #endregion // PUBLIC_METHODS
    }
}
