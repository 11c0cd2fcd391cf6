namespace RALDAREN.ADC.Device.Settings
{
    /// <summary>
    /// Settings panel of the AD6676: the standard FPGA data capture controls.
    /// </summary>
    internal class AD6676Control : ADCStandardFPGAControl
    {
        public AD6676Control(bool isInternal) : base(isInternal)
        {
            this.Name = "AD6676Control";
            SetInitializationComplete();
        }

        protected sealed override void SetInitializationComplete()
        {
            InitializationCompleted = true;
        }
    }
}
