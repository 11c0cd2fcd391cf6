using System;
using System.Collections;
using System.Collections.Generic;
using HadBoardApi;

/// <summary>ADC package.</summary>
namespace RALDAREN.ADC.Device
{
    /// <summary>This class provides control of the evaluation Rev. A.</summary>
    public class ADCEvalA : ADCEvalBase
    {
        #region PUBLIC_METHODS
        /// <summary>
        /// Create a new evaluation board control.
        /// </summary>
        /// <param name="device_index">The index of the evaluation board.</param>
        public ADCEvalA(Int16 device_index)
            : base(EvalBoardType.A, device_index)
        { }

        /// <summary>
        /// This method always returns -1 since this board is not connected by SPI
        /// </summary>
        /// <returns>Returns -1 no matter what.</returns>
        public override int FindConnected(IList sp_list)
        {
            // Board A does no SPI search, so it never reports a connected ADC.
            return -1;
        }
        #endregion // PUBLIC_METHODS

        #region PROTECTED_METHODS
        /// <summary>
        /// This method always returns false since this board is not connected by SPI
        /// </summary>
        /// <param name="chip_select">This argument is ignored.</param>
        /// <param name="device_id">This argument is ignored.</param>
        /// <returns>Returns False no matter what.</returns>
        protected override bool CheckDeviceID(SPIChipSelect chip_select, int device_id)
        {
            // Always false, so IsConnected always returns false for board A.
            return false;
        }
        /// <summary>
        /// This method always returns false since this board is not connected by SPI.
        /// </summary>
        /// <param name="adc">This argument is ignored.</param>
        /// <returns>Returns False no matter what.</returns>
        protected override bool ReadTest(ADCBase adc)
        {
            // Always false; the base test's register writes are never made on board A.
            return false;
        }
        #endregion // PRIVATE_METHODS
    }
}
