// Stand-in for the VB6 runtime type library (VBRUN): the pen style and draw mode constants the graph callers name.
namespace VBRUN
{
	public enum DrawStyleConstants
	{
		vbSolid = 0,
		vbDot = 2
	}

	public enum DrawModeConstants
	{
		vbMaskPen = 9,
		vbCopyPen = 13
	}
}
