/*
 * Describes, through COM interop, how an axis shows its values: a value format, an origin, a
 * precision, units and a name, plus a Copy method that reads from another AxisFormat. An axis
 * hands out and accepts such objects through its Format property.
 */
namespace BlockGraphCtls {
    /// <summary>
    /// AxisFormat class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("87D4515A-6BE7-4E27-A1F2-AD089B5EFA6B")]
    public interface _AxisFormat {
        
        /// <summary>
        /// Copy takes the source format as its argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809371)]
        void Copy([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.AxisFormat NewFormat);

        /// <summary>
        /// The value format is a GraphAxisValueFormatConstants enum value, not a free-form string.
        /// </summary>
        BlockGraphCtls.GraphAxisValueFormatConstants ValueFormat { get; set; }
        double Origin { get; set; }
        int ValuePrecision { get; set; }
        string Units { get; set; }
        string Name { get; set; }
    }
}
