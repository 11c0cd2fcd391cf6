/*
 * Converts between number codings through a signed intermediate: each subclass decodes its own
 * coding with ToSigned and encodes with FromSigned. Convert and both ConvertHex forms call
 * mDlgFormat. GetFormatDelegate picks that delegate from the target type: identity with no target,
 * ToSigned for Signed, and ToOther otherwise, unless a subclass override returns a direct
 * shortcut.
 */
using System;

namespace NumberFormats {
  public abstract class FormatBase: ConversionBase {
    protected delegate double DlgFormat(double Value);

    protected short mBR;

    protected  double mA;

    protected  long mMask;

    private FormatBase mFC;
        
    private DlgFormat mDlgFormat;

    #region CONVERTERS

    protected abstract double ToSigned(double Value);

    protected abstract double FromSigned(double Value);

    #endregion
        
    #region CONSTRUCTORS

    public FormatBase(short Resolution) {
      SetResolution(Resolution);
      mFC = null;
      SetFormatDelegate(GetFormatDelegate(null));
    }

    public FormatBase(short Resolution,FormatBase FormatConv) {
      SetResolution(Resolution);
      mFC = FormatConv;
      // Links back so the target converts into this type; the setter also reselects the target's
      // delegate.
      mFC.FormatConv = this;
      SetFormatDelegate(GetFormatDelegate(mFC.GetType()));
    }

    public FormatBase(short Resolution,System.Type FormatType) {
      SetResolution(Resolution);
      // The target's constructor links back to this object before returning, so mFC and the
      // delegate are set twice.
      mFC = (FormatBase)Activator.CreateInstance(FormatType,new object[] {Resolution,this});
      SetFormatDelegate(GetFormatDelegate(FormatType));
    }

    #endregion

    #region PROPERTIES

    public short Resolution {
      get {
	return mBR;
      }
      set {
	// Only this object's fields change; mFC keeps its own resolution.
	SetResolution(value);
      }
    }

    public FormatBase FormatConv {
      get {
	return mFC;
      }
      set {
	mFC = value;
	SetFormatDelegate(GetFormatDelegate(mFC.GetType()));
      }
    }
        
    #endregion

    #region PUBLIC METHODS

    public override double Convert(double Value) {
      return mDlgFormat(Value);
    }

    /// <summary>
    /// Keeps the low mBR bits: at resolution 8 a result of -1 becomes "255", written in decimal.
    /// </summary>
    public override string ConvertHex(double Value) {
      return (System.Convert.ToInt64(mDlgFormat(Value))&mMask)+"";
    }

    public override double ConvertHex(string Value) {
      return (double)mDlgFormat(System.Convert.ToDouble(System.Convert.ToInt64(Value,16)));
    }

    #endregion

    #region PROTECTED METHODS

    protected virtual DlgFormat GetFormatDelegate(System.Type FormatType) {
      if (FormatType == null) {
	return new DlgFormat(ToSame);
      } 
	
      if (FormatType == typeof(Signed)) {
	return new DlgFormat(ToSigned);
      } 
      
      return new DlgFormat(ToOther);
    }

    #endregion

    #region PRIVATE METHODS

    private void SetFormatDelegate(DlgFormat DlgFmt)
    {
      mDlgFormat = DlgFmt;
    } 
        
    /// <summary>
    /// Uses this object's mA in ToSigned and the target's mA in FromSigned.
    /// </summary>
    private double ToOther(double Value) {
      return mFC.FromSigned(ToSigned(Value));
    }

    private double ToSame(double Value) {
      return Value;
    }
    
    private void SetResolution(short Resolution) {
      mBR = Resolution;
      mA = Math.Pow(2,mBR-1);
      mMask = System.Convert.ToInt64(Math.Pow(2,mBR)-1);
    }

    #endregion
  }
}
