/*
 * Declares the COM interface for an axis, whose Format can be read and replaced and whose AxisType
 * can be read and written.
 */
namespace BlockGraphCtls {
    /// <summary>
    /// Axis class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("A09AF03A-9596-4881-9C1D-0064B4F2E421")]
    public interface _Axis {
        [System.Runtime.InteropServices.DispIdAttribute(1745027080)]
        BlockGraphCtls.AxisFormat Format { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        
        /// <summary>
        /// Shares Format's dispatch ID, so late-bound clients see one Format property. The value
        /// goes by reference in both directions, so the caller's variable may hold a different
        /// object afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027080)]
        void set_Format([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.AxisFormat p0);

        BlockGraphCtls.GraphAxisTypeConstants AxisType { get; set; }
    }
}
