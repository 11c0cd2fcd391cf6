using System.Runtime.InteropServices;

namespace RALDAREN.WinAPI.APIStructures
{
  [StructLayout(LayoutKind.Sequential)]
  public struct RECT
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
  }

  /// <summary>
  /// Win32 world transform: x' = x*eM11 + y*eM21 + eDx, y' = x*eM12 + y*eM22 + eDy.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct XFORM
  {
    public float eM11;
    public float eM12;
    public float eM21;
    public float eM22;
    public float eDx;
    public float eDy;
  }
}
