/*
 * Holds the current X and Y stage numbers and a minimum and maximum for each axis, all freely
 * settable; no code here checks that current values lie within those limits.
 */
namespace RALDAREN.Signal 
{
	// XYStage class
	public class XYStage 
	{
		public XYStage(uint CurrXStage, uint CurrYStage, double XStageMax, double XStageMin, double YStageMax, double YStageMin) 
		{
			dCurrXStage = CurrXStage;
			dCurrYStage = CurrYStage;
			dXStageMax = XStageMax;
			dXStageMin = XStageMin;
			dYStageMax = YStageMax;
			dYStageMin = YStageMin;
		}
		public uint CurrXStage 
		{
			get { return dCurrXStage; }
			set { dCurrXStage = value; }
		} // CurrXStage
		public uint CurrYStage 
		{
			get { return dCurrYStage; }
			set { dCurrYStage = value; }
		} // CurrYStage
		public double XStageMax 
		{
			get { return dXStageMax; }
			set { dXStageMax = value; }
		} // XStageMax
		public double XStageMin 
		{
			get { return dXStageMin; }
			set { dXStageMin = value; }
		} // XStageMin
		public double YStageMax 
		{
			get { return dYStageMax; }
			set { dYStageMax = value; }
		} // YStageMax
		public double YStageMin 
		{
			get { return dYStageMin; }
			set { dYStageMin = value; }
		} // YStageMin
		/// <summary>
		/// Builds a new XYStage from the same six values; all fields are value types, so later
		/// changes to the copy leave the original unchanged. The result is typed object, so callers
		/// must cast it.
		/// </summary>
		public object Clone() 
		{
			return new XYStage(dCurrXStage, dCurrYStage, dXStageMax, dXStageMin, dYStageMax, dYStageMin);
		} // Clone

		uint dCurrXStage;
		uint dCurrYStage;
		double dXStageMax;
		double dXStageMin;
		double dYStageMax;
		double dYStageMin;
	} // XYStage Class
} // RALDAREN.Signal
