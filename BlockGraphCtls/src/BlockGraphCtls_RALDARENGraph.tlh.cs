/*
 * Drives a graph control directly. It draws lines, rectangles, points, circles, ellipses, labels
 * and Y or XY series, sets the scale and zoom modes, redraws and refreshes, and draws from stored
 * items, panels or a whole GraphData. Clear and every Draw and DrawFrom method end with a bRefresh
 * flag that is true unless passed. The declared members begin after a gap placeholder, so each
 * member must stay in its position for early-bound calls to reach the right native method.
 */
namespace BlockGraphCtls {
    using System;
    
    
    /// <summary>
    /// RALDARENGraph class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("91DE3046-F564-4636-80B5-E2CF14824007")]
    public interface _RALDARENGraph {
        /// <summary>
        /// Reserves the native slots ahead of Clear without exposing them. Removing it, or adding
        /// members above it, would shift every later call onto the wrong native method.
        /// </summary>
        void _VtblGap7_482();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809637)]
        void Clear([System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// Color defaults to 255 on every drawing call here except DrawLabel, where it defaults to
        /// 0.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809642)]
        void DrawLine([System.Runtime.InteropServices.In()] double X1, [System.Runtime.InteropServices.In()] double Y1, [System.Runtime.InteropServices.In()] double X2, [System.Runtime.InteropServices.In()] double Y2, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// Given by two points, X1,Y1 and X2,Y2, like DrawEllipse. Fill defaults to false while
        /// FillColor is still sent as 255.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809644)]
        void DrawRectangle([System.Runtime.InteropServices.In()] double X1, [System.Runtime.InteropServices.In()] double Y1, [System.Runtime.InteropServices.In()] double X2, [System.Runtime.InteropServices.In()] double Y2, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool Fill = false, [System.Runtime.InteropServices.In()] int FillColor = 255, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809646)]
        void DrawPoint([System.Runtime.InteropServices.In()] double X, [System.Runtime.InteropServices.In()] double Y, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// The only shape call taking a Radius instead of a second point.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809648)]
        void DrawCircle([System.Runtime.InteropServices.In()] double X, [System.Runtime.InteropServices.In()] double Y, [System.Runtime.InteropServices.In()] double Radius, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool Fill = false, [System.Runtime.InteropServices.In()] int FillColor = 255, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809649)]
        void DrawEllipse([System.Runtime.InteropServices.In()] double X1, [System.Runtime.InteropServices.In()] double Y1, [System.Runtime.InteropServices.In()] double X2, [System.Runtime.InteropServices.In()] double Y2, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool Fill = false, [System.Runtime.InteropServices.In()] int FillColor = 255, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809651)]
        void DrawLabel([System.Runtime.InteropServices.In()] double X, [System.Runtime.InteropServices.In()] double Y, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sText, [System.Runtime.InteropServices.In()] int Color = 0, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// Has no X array: positions come from XStart and XInterval, the same pair
        /// CreateIntervalData takes. NumPoints travels apart from YArray. YArray is ref, so callers
        /// need an Array variable, and it may be replaced on return.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809653)]
        void DrawY([System.Runtime.InteropServices.In()] BlockGraphCtls.GraphDataTypeConstants GraphType, [System.Runtime.InteropServices.In()] double XStart, [System.Runtime.InteropServices.In()] double XInterval, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array YArray, [System.Runtime.InteropServices.In()] int NumPoints, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] int Color2 = 255, [System.Runtime.InteropServices.In()] bool InterleavedData = false, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// Like DrawY, but with X and Y arrays, both by ref.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809654)]
        void DrawXY([System.Runtime.InteropServices.In()] BlockGraphCtls.GraphDataTypeConstants GraphType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array XArray, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array YArray, [System.Runtime.InteropServices.In()] int NumPoints, [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] int Color2 = 255, [System.Runtime.InteropServices.In()] bool InterleavedData = false, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// Uses the same argument order as GraphBounds.Initialize and ZoomUser: XMin, YMin, XMax,
        /// YMax.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809660)]
        void SetScale([System.Runtime.InteropServices.In()] double XMin, [System.Runtime.InteropServices.In()] double YMin, [System.Runtime.InteropServices.In()] double XMax, [System.Runtime.InteropServices.In()] double YMax);
        
        /// <summary>
        /// ZoomBox, ZoomHorizontal, ZoomOff and ZoomVertical take no arguments; only ZoomUser takes
        /// explicit limits.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809664)]
        void ZoomBox();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809665)]
        void ZoomHorizontal();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809666)]
        void ZoomOff();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809667)]
        void ZoomUser([System.Runtime.InteropServices.In()] double XMin, [System.Runtime.InteropServices.In()] double YMin, [System.Runtime.InteropServices.In()] double XMax, [System.Runtime.InteropServices.In()] double YMax);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809668)]
        void ZoomVertical();
        
        /// <summary>
        /// Redraw and Refresh are separate methods with separate dispatch IDs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809669)]
        void Redraw();
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809671)]
        void Refresh();
        
        /// <summary>
        /// DrawFromSource, DrawFromLabel and DrawFromShape take their item by value. DrawFromItem,
        /// DrawFromPanel and DrawFromSources take theirs by ref, so those three need a variable,
        /// and it may be replaced.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809672)]
        void DrawFromSource([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.XYItem_Data XY, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809674)]
        void DrawFromLabel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.XYItem_Label Lbl, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809676)]
        void DrawFromShape([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.XYItem_Shape Shp, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809678)]
        void DrawFromItem([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls._XYItem Item, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809680)]
        void DrawFromPanel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.PanelData Panel, [System.Runtime.InteropServices.In()] bool bRefresh = true);
        
        /// <summary>
        /// bScaleGraph and bFormatAxes default to false and bRefresh to true, so a call passing
        /// only SourceData sends false, false, true.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809682)]
        void DrawFromSources([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.GraphData SourceData, [System.Runtime.InteropServices.In()] bool bScaleGraph = false, [System.Runtime.InteropServices.In()] bool bFormatAxes = false, [System.Runtime.InteropServices.In()] bool bRefresh = true);
    }
}
