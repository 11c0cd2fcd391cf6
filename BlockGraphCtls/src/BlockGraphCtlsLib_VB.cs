namespace BlockGraphCtls
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


/// <summary>
/// COM coclass for an axis; FCanCreate marks it as creatable, and the runtime routes every extern
/// member to the COM object by DispId.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[Guid("61A118A4-C88A-4255-941E-3F451B37F220")]
[ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
public class AxisClass : _Axis, Axis
{

    // Summary:
    //     Axis formatting
[DispId(1745027080)]
public extern virtual AxisFormat Format { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    // Summary:
    //     Axis formatting
    //
    // Parameters:
    //   format:
    //     The axis format.
[DispId(1745027080)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void set_Format([In, Out, MarshalAs(UnmanagedType.Interface)] ref AxisFormat format);

public extern virtual GraphAxisTypeConstants AxisType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

}

/// <summary>
/// Coclass for the graph control itself; ComSourceInterfaces names __RALDARENGraph as the event
/// interface, and the doubled null ends that list of interface names.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FControl)]
[Guid("00E57C3C-C414-4BC9-9DC0-96FB5D0BC086")]
[ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
	[ComSourceInterfaces("BlockGraphCtls.__RALDARENGraph\0\0")]
public class RALDARENGraphClass : _RALDARENGraph, RALDARENGraph, __RALDARENGraph_Event
{
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void _VtblGap7_482();

public extern virtual event __RALDARENGraph_FrameClickEventHandler FrameClick;
public extern virtual event __RALDARENGraph_FrameMouseDownEventHandler FrameMouseDown;
public extern virtual event __RALDARENGraph_FrameMouseMoveEventHandler FrameMouseMove;
public extern virtual event __RALDARENGraph_FrameMouseUpEventHandler FrameMouseUp;
public extern virtual event __RALDARENGraph_InsideClickEventHandler InsideClick;
public extern virtual event __RALDARENGraph_InsideMouseDownEventHandler InsideMouseDown;
public extern virtual event __RALDARENGraph_InsideMouseMoveEventHandler InsideMouseMove;
public extern virtual event __RALDARENGraph_InsideMouseUpEventHandler InsideMouseUp;

    // Summary:
    //     Clears all overlayed graphs.
    //
    // Parameters:
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809637)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void Clear([In] bool bRefresh = true);

    // Summary:
    //     Overlays a line on the current graph.
    //
    // Parameters:
    //   X1:
    //     The X start.
    //
    //   Y1:
    //     The Y start.
    //
    //   X2:
    //     The X end.
    //
    //   Y2:
    //     The Y end.
    //
    //   Color:
    //     The color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809642)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawLine([In] double X1, [In] double Y1, [In] double X2, [In] double Y2, [In] int Color = 255, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a rectangle on the current graph.
    //
    // Parameters:
    //   X1:
    //     The X starting point.
    //
    //   Y1:
    //     The Y starting point.
    //
    //   X2:
    //     The X ending point.
    //
    //   Y2:
    //     The Y ending point.
    //
    //   Color:
    //     The border color.
    //
    //   Fill:
    //     True to fill.
    //
    //   FillColor:
    //     The fill color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809644)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawRectangle([In] double X1, [In] double Y1, [In] double X2, [In] double Y2, [In] int Color = 255, [In] bool Fill = false, [In] int FillColor = 255, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a point on the current graph.
    //
    // Parameters:
    //   X:
    //     The X position.
    //
    //   Y:
    //     The Y position.
    //
    //   Color:
    //     The color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809646)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawPoint([In] double X, [In] double Y, [In] int Color = 255, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a circle on the current graph.
    //
    // Parameters:
    //   X:
    //     The X position of the circle center.
    //
    //   Y:
    //     The Y position of the circle center.
    //
    //   Radius:
    //     The Radius.
    //
    //   Color:
    //     The border color.
    //
    //   Fill:
    //     True to fill.
    //
    //   FillColor:
    //     The fill color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809648)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawCircle([In] double X, [In] double Y, [In] double Radius, [In] int Color = 255, [In] bool Fill = false, [In] int FillColor = 255, [In] bool bRefresh = true);

    // Summary:
    //     Overlays an ellipse on the current graph.
    //
    // Parameters:
    //   X1:
    //     The minimum X.
    //
    //   Y1:
    //     The minimum Y.
    //
    //   X2:
    //     The maximum X.
    //
    //   Y2:
    //     The maximum Y.
    //
    //   Color:
    //     The border color.
    //
    //   Fill:
    //     True to fill.
    //
    //   FillColor:
    //     The fill color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809649)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawEllipse([In] double X1, [In] double Y1, [In] double X2, [In] double Y2, [In] int Color = 255, [In] bool Fill = false, [In] int FillColor = 255, [In] bool bRefresh = true);

    // Summary:
    //     Draws a text label on the graph.
    //
    // Parameters:
    //   X:
    //     The X position.
    //
    //   Y:
    //     The Y position.
    //
    //   sText:
    //     The text.
    //
    //   Color:
    //     The color.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809651)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawLabel([In] double X, [In] double Y, [In, MarshalAs(UnmanagedType.BStr)] string sText, [In] int Color = 0, [In] bool bRefresh = true);

    // Summary:
    //     Draw a Y only graph
    //
    // Parameters:
    //   GraphType:
    //     The graph type.
    //
    //   XStart:
    //     The starting value for the X axis.
    //
    //   XInterval:
    //     The sampling interval between points.
    //
    //   YArray:
    //     The Y axis data.
    //
    //   NumPoints:
    //     The number of points to draw.
    //
    //   Color:
    //     The drawing color.
    //
    //   Color2:
    //     The second drawing color.
    //
    //   InterleavedData:
    //     True if data is stored in pairs.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809653)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawY([In] GraphDataTypeConstants GraphType, [In] double XStart, [In] double XInterval, [In, Out] ref Array YArray, [In] int NumPoints, [In] int Color = 255, [In] int Color2 = 255, [In] bool InterleavedData = false, [In] bool bRefresh = true);

    // Summary:
    //     Draw an X, Y graph
    //
    // Parameters:
    //   GraphType:
    //     The graph type.
    //
    //   XArray:
    //     The X axis data.
    //
    //   YArray:
    //     The Y axis data.
    //
    //   NumPoints:
    //     The number of points to draw.
    //
    //   Color:
    //     The drawing color.
    //
    //   Color2:
    //     The second drawing color.
    //
    //   InterleavedData:
    //     True if data is stored in pairs.
    //
    //   bRefresh:
    //     True to refresh the drawing.
    [DispId(1610809654)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawXY([In] GraphDataTypeConstants GraphType, [In, Out] ref Array XArray, [In, Out] ref Array YArray, [In] int NumPoints, [In] int Color = 255, [In] int Color2 = 255, [In] bool InterleavedData = false, [In] bool bRefresh = true);

    // Summary:
    //     Sets the graph scale
    //
    // Parameters:
    //   XMin:
    //     The Minimum X value.
    //
    //   YMin:
    //     The Minimum Y value.
    //
    //   XMax:
    //     The Maximum X value.
    //
    //   YMax:
    //     The Maximum Y value.
    [DispId(1610809660)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void SetScale([In] double XMin, [In] double YMin, [In] double XMax, [In] double YMax);

    // Summary:
    //     Enables zoombox zooming.
    [DispId(1610809664)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void ZoomBox();

    // Summary:
    //     Enables horizontal zooming (restricts zoombox to horizontal).
    [DispId(1610809665)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void ZoomHorizontal();

    // Summary:
    //     Disables zooming.
    [DispId(1610809666)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void ZoomOff();

    // Summary:
    //     Enables custom zooming.
    //
    // Parameters:
    //   XMin:
    //     The minimum X value.
    //
    //   YMin:
    //     The minimum Y value.
    //
    //   XMax:
    //     The maximum X value.
    //
    //   YMax:
    //     The maximum Y value.
    [DispId(1610809667)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void ZoomUser([In] double XMin, [In] double YMin, [In] double XMax, [In] double YMax);

    // Summary:
    //     Enables vertical zooming (restricts zoombox to vertical).
    [DispId(1610809668)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void ZoomVertical();

    // Summary:
    //     Redraws the graph.
[DispId(1610809669)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void Redraw();

    // Summary:
    //     Draws the graph.
[DispId(1610809671)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void Refresh();

    // Summary:
    //     Overlays a graph based on the properties in the XYItem_Data properties.
    //
    // Parameters:
    //   XY:
    //     The XYItem_Data to draw.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809672)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromSource([In, MarshalAs(UnmanagedType.Interface)] XYItem_Data XY, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a graph based on the properties in the XYItem_Label.
    //
    // Parameters:
    //   Lbl:
    //     The XYItem_Label to draw.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809674)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromLabel([In, MarshalAs(UnmanagedType.Interface)] XYItem_Label Lbl, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a graph based on the properties in the XYItem_Shape.
    //
    // Parameters:
    //   Shp:
    //     The XYItem_Shape to draw.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809676)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromShape([In, MarshalAs(UnmanagedType.Interface)] XYItem_Shape Shp, [In] bool bRefresh = true);

    // Summary:
    //     Overlays a graph based on the properties in the base XYItem.
    //
    // Parameters:
    //   Item:
    //     The XYItem to draw.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809678)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromItem([In, Out, MarshalAs(UnmanagedType.Interface)] ref _XYItem Item, [In] bool bRefresh = true);

    // Summary:
    //     Draws a full graph based on a PanelData object.
    //
    // Parameters:
    //   Panel:
    //     The PanelData object to draw.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809680)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromPanel([In, Out, MarshalAs(UnmanagedType.Interface)] ref PanelData Panel, [In] bool bRefresh = true);

    // Summary:
    //     Draws a graph based on all the properties in a GraphData object.
    //
    // Parameters:
    //   SourceData:
    //     The GraphData object to draw.
    //
    //   bScaleGraph:
    //     True to scale the graph.
    //
    //   bFormatAxes:
    //     True to format the axes.
    //
    //   bRefresh:
    //     True to refresh the drawing.
[DispId(1610809682)]
[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
public extern virtual void DrawFromSources([In, Out, MarshalAs(UnmanagedType.Interface)] ref GraphData SourceData, [In] bool bScaleGraph = false, [In] bool bFormatAxes = false, [In] bool bRefresh = true);
}
}
