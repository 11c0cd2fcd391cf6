/*
 * Groups what a graph draws from in one object: an X axis, a Y axis, bounds and a list of panels.
 * DrawFromSources on the graph takes this type. Axes and bounds appear as get_/set_ method pairs,
 * not C# properties, because each setter takes its value by ref, which a C# property setter cannot
 * do.
 */
namespace BlockGraphCtls {
    /// <summary>
    /// GraphData class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("CCA3CAEE-BE41-43E1-9D51-7E7022CACC12")]
    public interface _GraphData {
        /// <summary>
        /// get_XAxis and set_XAxis share one dispatch ID, so late-bound clients see a single XAxis
        /// property.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027076)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.Axis get_XAxis();
        
        /// <summary>
        /// The axis is marshalled in and back out, so after the call the caller's variable holds
        /// whatever reference the native side left in it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027076)]
        void set_XAxis([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.Axis p0);
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027075)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.Axis get_YAxis();
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027075)]
        void set_YAxis([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.Axis p0);
        
        /// <summary>
        /// Pairs with set_Bounds through the shared dispatch ID; the setter is by ref, as for the
        /// axes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027074)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.GraphBounds get_Bounds();
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027074)]
        void set_Bounds([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.GraphBounds p0);

        /// <summary>
        /// The panels drawn, indexed from 1.
        /// </summary>
        BlockGraphCtls.PanelManager PanelList { get; }
    }
}
