using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BlockGraphCtls
{
	/// <summary>
	/// This type is a COM import, so `new AxisFormatClass()` creates the component object through
	/// the GUID above. That GUID must stay equal to the class id registered by the charting
	/// component, or creation fails at run time.
	/// </summary>
#if !NO_COM
	[Guid("7D345E89-8128-4E33-AAE9-5F6EFCC7D864")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class AxisFormatClass : _AxisFormat, AxisFormat
	{
		/// <summary>
		/// An extern with InternalCall has no managed body, and each call is dispatched to the COM
		/// object. The DispId has to match the one in the type library, so renaming this method is
		/// safe but changing the DispId is not.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809371)]
		public virtual extern void Copy([In][MarshalAs(UnmanagedType.Interface)] AxisFormat NewFormat);

		public virtual extern GraphAxisValueFormatConstants ValueFormat { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern double Origin { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern int ValuePrecision { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern string Units { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
	}

#endif

	/// <summary>
	/// Each member takes its integer value from its position, starting at 0. The component receives
	/// only that integer, so reordering or inserting members silently changes the meaning of every
	/// stored or passed value.
	/// </summary>
	[Guid("8F99A697-B357-4935-9180-429AB1274224")]
	public enum GraphAppearanceConstants
	{
		graFlat,
		gra3D
	}

	[Guid("8FDCDFC3-3F14-4E59-906D-33D99BD3B9F2")]
	public enum GraphAxisTypeConstants
	{
		gatLinear,
		gatLog
	}

	[Guid("9B2CA519-8942-4840-A572-3027C8A6265D")]
	public enum GraphAxisValueFormatConstants
	{
		gavNormal,
		gavPrefix,
		gavScientific
	}

#if !NO_COM
	[Guid("727FBDA8-2F2E-43EF-8157-B2D65B974327")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class GraphBoundsClass : _GraphBounds, GraphBounds
	{
		/// <summary>
		/// The parameters are ordered XMin, YMin, XMax, YMax, not X pairs first. Passing them as
		/// (XMin, XMax, ...) compiles but produces different bounds.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809356)]
		public virtual extern void Initialize([In] double XMin, [In] double YMin, [In] double XMax, [In] double YMax);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809357)]
		public virtual extern void Copy([In][MarshalAs(UnmanagedType.Interface)] GraphBounds Bounds);

		public virtual extern double XMin { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern double YMin { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern double XMax { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern double YMax { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
	}

	[Guid("A5AB68F7-4418-4402-88FB-6E8C16ADD01D")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class GraphDataClass : _GraphData, GraphData
	{
		/// <summary>
		/// The getter and setter share one DispId because they are the two halves of one COM
		/// property. Both attributes must change together or neither should.
		/// </summary>
		[DispId(1745027076)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern Axis get_XAxis();

		/// <summary>
		/// The setter takes the axis by ref, so the COM side receives a reference to the caller's
		/// variable. It can replace the object the caller holds after the call returns.
		/// </summary>
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_XAxis([In][Out][MarshalAs(UnmanagedType.Interface)] ref Axis p0);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027075)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern Axis get_YAxis();

		[DispId(1745027075)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_YAxis([In][Out][MarshalAs(UnmanagedType.Interface)] ref Axis p0);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027074)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GraphBounds get_Bounds();

		[DispId(1745027074)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Bounds([In][Out][MarshalAs(UnmanagedType.Interface)] ref GraphBounds p0);

		public virtual extern PanelManager PanelList { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}

#endif

	/// <summary>
	/// The type library fixes these positional values, 0 through 6. Only append new members at the
	/// end, and only if the component defines them.
	/// </summary>
	[Guid("C4828E39-E185-4C11-AE97-4B9641742430")]
	public enum GraphDataTypeConstants
	{
		gdtLine,
		gdtDiscreteLine,
		gdtSymmetricLine,
		gdtDotted,
		gdtImpulse,
		gdtCircle,
		gdtCubicFit
	}

	[Guid("AED7DD83-D3C0-4D9A-AEA2-A869BB273B27")]
	public enum GraphGridStyleConstants
	{
		ggsNone,
		ggsLines,
		ggsNotches
	}

	[Guid("37DDA7C1-9441-4FA7-AD71-2AE118CD35B9")]
	public enum GraphShapeTypeConstants
	{
		gstEllipse,
		gstLine,
		gstPoint,
		gstRectangle
	}

	/// <summary>
	/// The positional values 0 through 3 are what the component compares against. Keep this order
	/// even though the last member breaks the grouping.
	/// </summary>
	[Guid("FAA6AFEB-B816-4282-8706-052930CA11F2")]
	public enum GraphXYItemConstants
	{
		gxyData,
		gxyLabel,
		gxyShape,
		gxyData_Y
	}

	[Guid("7254BFAA-F3E4-43BC-8D96-1D66E1968C9B")]
	public enum GraphZoomConstants
	{
		grzOff,
		grzBox,
		grzLeftRight,
		grzUpDown,
		grzUser
	}

#if !NO_COM
	[Guid("36C513FB-B46C-4269-9D6D-D68240CCCDA0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class PanelDataClass : _PanelData, PanelData
	{
		/// <summary>
		/// NewData is passed by ref, so the caller's variable may be changed by the component. When
		/// Index is omitted, -1 is sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809378)]
		public virtual extern void AddData([In][Out][MarshalAs(UnmanagedType.Interface)] ref XYItem_Data NewData, [In] int Index = -1);

		/// <summary>
		/// X and Y are passed by ref as Array, so they are marshalled as SAFEARRAYs and the
		/// component may replace them. Length is passed separately from the arrays' own sizes.
		/// Color1 and Color2 default to 255, which in the VB colour encoding is pure red. DrawStyle
		/// and DrawMode come from the VB runtime library.
		/// </summary>
		[DispId(1610809379)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern XYItem_Data CreateData([In][Out] ref Array X, [In][Out] ref Array Y, [In] int Length, [In] GraphDataTypeConstants GraphType, [In] int Index = -1, [In][MarshalAs(UnmanagedType.BStr)] string Name = "", [In] bool Enabled = true, [In] int Color1 = 255, [In] bool InterleavedData = false, [In] int Color2 = 255, [In] int DrawWidth = 1, [In] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [In] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);

		/// <summary>
		/// This has the same shape as CreateData, but only Y is supplied as an array. XStart and
		/// XInterval are plain doubles passed by value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809380)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern XYItem_Data CreateIntervalData([In] double XStart, [In] double XInterval, [In][Out] ref Array Y, [In] int Length, [In] GraphDataTypeConstants GraphType, [In] int Index = -1, [In][MarshalAs(UnmanagedType.BStr)] string Name = "", [In] bool Enabled = true, [In] int Color1 = 255, [In] bool InterleavedData = false, [In] int Color2 = 255, [In] int DrawWidth = 1, [In] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [In] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);

		[DispId(1610809381)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddLabel([In][Out][MarshalAs(UnmanagedType.Interface)] ref XYItem_Label NewLabel, [In] int Index = -1);

		/// <summary>
		/// X, Y and Text are all by-ref, so literals cannot be passed directly. The caller must
		/// supply variables, and their contents may change after the call. The label colour
		/// defaults to 0, unlike the 255 used by data and shapes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809382)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern XYItem_Label CreateLabel([In][Out] ref double X, [In][Out] ref double Y, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string Text, [In] int Index = -1, [In][MarshalAs(UnmanagedType.BStr)] string Name = "", [In] int Color = 0, [In] bool Enabled = true);

		[DispId(1610809383)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddShape([In][Out][MarshalAs(UnmanagedType.Interface)] ref XYItem_Shape NewShape, [In] int Index = -1);

		/// <summary>
		/// ShapeType and both corner points are by-ref and need variables, as in CreateLabel. Color
		/// and FillColor both default to 255. Fill defaults to false, so FillColor has no visible
		/// effect unless Fill is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809384)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern XYItem_Shape CreateShape([In][Out] ref GraphShapeTypeConstants ShapeType, [In][Out] ref double X1, [In][Out] ref double Y1, [In][Out] ref double X2, [In][Out] ref double Y2, [In] int Index = -1, [In][MarshalAs(UnmanagedType.BStr)] string Name = "", [In] int Color = 255, [In] bool Fill = false, [In] int FillColor = 255, [In] bool Enabled = true, [In] int DrawWidth = 1, [In] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [In] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);

		/// <summary>
		/// This accepts any _XYItem by value rather than by ref. Data, label and shape items can
		/// all come through here, because each concrete class also implements _XYItem.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809385)]
		public virtual extern void AddItem([In][MarshalAs(UnmanagedType.Interface)] _XYItem NewItem, [In] int Index = -1);

		/// <summary>
		/// Items are addressed only by index. After Move or Remove, any index the caller kept from
		/// before may point at a different item.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809386)]
		public virtual extern void Move([In] int OldIndex, [In] int NewIndex);

		/// <summary>
		/// The DispIds here and below are gapped and run downward. They must be copied from the
		/// type library and not renumbered in sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027099)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern XYItem_Data get_Data([In] int DataIndex);

		[DispId(1745027097)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern XYItem_Label get_Label([In] int LabelIndex);

		[DispId(1745027095)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern XYItem_Shape get_Shape([In] int ShapeIndex);

		[DispId(1610809387)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Remove([In] int Index);

		[DispId(1610809388)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Clear();

		public virtual extern int Count { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern int LabelCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern int ShapeCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		[DispId(0)]
		public virtual extern _XYItem this[int Index] { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}

	[Guid("9138F1CE-AEAA-4E01-96EB-BBC8E68D1D2C")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class PanelManagerClass : _PanelManager, PanelManager
	{
		/// <summary>
		/// Panels are passed by value here, unlike the by-ref Add methods on PanelData. When Index
		/// is omitted, -1 is sent.
		/// </summary>
		[DispId(1610809350)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Add([In][MarshalAs(UnmanagedType.Interface)] PanelData NewPanel, [In] int Index = -1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809351)]
		public virtual extern void Move([In] int OldIndex, [In] int NewIndex);

		[DispId(1610809352)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Remove([In] int Index);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809353)]
		public virtual extern void Clear();

		public virtual extern int Count { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		[DispId(0)]
		public virtual extern PanelData this[int Index] { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}

	[Guid("28EB56CD-1049-401A-AA24-27222926847D")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class XYItem_DataClass : _XYItem_Data, XYItem_Data, _XYItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void _VtblGap7_3();

		/// <summary>
		/// This is an indexed property, where the DispId is shared with set_Y and lIndex selects
		/// the element. Its valid range depends on the length last given to InitArrays, SetArrays
		/// or SetYArray.
		/// </summary>
		[DispId(1745027112)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern double get_Y([In] int lIndex);

		[DispId(1745027112)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Y([In] int lIndex, [In] double p1);

		/// <summary>
		/// NewLength is the only argument, so the arrays are sized without being given content.
		/// </summary>
		[DispId(1610809387)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void InitArrays([In] int NewLength);

		/// <summary>
		/// The arrays and the new length are supplied together. Keep Length consistent with the
		/// arrays passed, since the component receives both.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809388)]
		public virtual extern void SetArrays([In][Out] ref Array X, [In][Out] ref Array Y, [In] int NewLength);

		/// <summary>
		/// Only Y is replaced, and X is left to the component.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809389)]
		public virtual extern void SetYArray([In][Out] ref Array Y, [In] int NewLength);

		public virtual extern int Length { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern bool UseInterval { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern double XStart { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern double XInterval { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern Array XArray { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern Array YArray { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}

	[Guid("E72CEC3A-ADCA-4536-9757-54834920773F")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class XYItem_LabelClass : _XYItem_Label, XYItem_Label, _XYItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void _VtblGap7_3();

		/// <summary>
		/// On label and shape items, every setter takes its value by ref, so callers must pass a
		/// variable rather than a literal or a property result.
		/// </summary>
		[DispId(1745027091)]
		public virtual extern double X { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027091)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_X([In][Out] ref double p0);

		[DispId(1745027090)]
		public virtual extern double Y { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027090)]
		public virtual extern void set_Y([In][Out] ref double p0);

		[DispId(1745027089)]
		public virtual extern int Color { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027089)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Color([In][Out] ref int p0);

		[DispId(1745027088)]
		public virtual extern string Text { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(1745027088)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Text([In][Out][MarshalAs(UnmanagedType.BStr)] ref string p0);

		public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
	}

	[Guid("9DAD65C5-8A89-4546-B6ED-30B83EA84762")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class XYItem_ShapeClass : _XYItem_Shape, XYItem_Shape, _XYItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void _VtblGap7_3();

		[DispId(1745027105)]
		public virtual extern double X1 { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027105)]
		public virtual extern void set_X1([In][Out] ref double p0);

		[DispId(1745027104)]
		public virtual extern double X2 { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027104)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_X2([In][Out] ref double p0);

		[DispId(1745027103)]
		public virtual extern double Y1 { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027103)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Y1([In][Out] ref double p0);

		[DispId(1745027102)]
		public virtual extern double Y2 { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027102)]
		public virtual extern void set_Y2([In][Out] ref double p0);

		[DispId(1745027101)]
		public virtual extern int Color { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027101)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_Color([In][Out] ref int p0);

		[DispId(1745027100)]
		public virtual extern int FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(1745027100)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_FillColor([In][Out] ref int p0);

		[DispId(1745027099)]
		public virtual extern bool Fill { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027099)]
		public virtual extern void set_Fill([In][Out] ref bool p0);

		[DispId(1745027098)]
		public virtual extern GraphShapeTypeConstants ShapeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1745027098)]
		public virtual extern void set_ShapeType([In][Out] ref GraphShapeTypeConstants p0);

		public virtual extern string Name { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern bool Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }
		public virtual extern int DrawWidth { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern VBRUN.DrawStyleConstants DrawStyle { [MethodImpl(MethodImplOptions.InternalCall)] get; }
		public virtual extern VBRUN.DrawModeConstants DrawMode { [MethodImpl(MethodImplOptions.InternalCall)] get; }
	}
#endif
}
