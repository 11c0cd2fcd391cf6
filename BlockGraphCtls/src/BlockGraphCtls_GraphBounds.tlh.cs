/*
 * Declares the COM interface for a rectangle of graph limits, which can be set all at once, copied
 * from another bounds object, or set one edge at a time through the four properties.
 */
namespace BlockGraphCtls {
    /// <summary>
    /// GraphBounds class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("DE0AF249-9800-462E-946E-034F22215937")]
    public interface _GraphBounds {
        
        /// <summary>
        /// Arguments come in XMin, YMin, XMax, YMax order, the same order SetScale and ZoomUser use
        /// on the graph.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809356)]
        void Initialize([System.Runtime.InteropServices.In()] double XMin, [System.Runtime.InteropServices.In()] double YMin, [System.Runtime.InteropServices.In()] double XMax, [System.Runtime.InteropServices.In()] double YMax);
        
        /// <summary>
        /// Bounds goes by value, so the caller's reference is never replaced.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809357)]
        void Copy([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.GraphBounds Bounds);

        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
    }
}
