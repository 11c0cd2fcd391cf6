/*
 * Exposes one data series: single Y values by index, bulk loading of X and Y arrays or of Y alone,
 * and reads of its length, arrays and interval settings. InitArrays takes only a new length, while
 * SetArrays and SetYArray take a length with the arrays.
 */
namespace BlockGraphCtls {
    using System;
    
    
    /// <summary>
    /// XYItem_Data class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("D8115A2E-2A38-42FC-9CC1-DEBB29D6E93A")]
    public interface _XYItem_Data {
        /// <summary>
        /// Reserves the native slots before get_Y. Members must not be moved above it or reordered,
        /// or calls would land on the wrong native method.
        /// </summary>
        void _VtblGap7_3();
        
        /// <summary>
        /// get_Y and set_Y share one dispatch ID, forming a single indexed Y property. They are
        /// written as methods because C# cannot declare named indexed properties.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027112)]
        double get_Y([System.Runtime.InteropServices.In()] int lIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027112)]
        void set_Y([System.Runtime.InteropServices.In()] int lIndex, [System.Runtime.InteropServices.In()] double p1);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809387)]
        void InitArrays([System.Runtime.InteropServices.In()] int NewLength);
        
        /// <summary>
        /// X and Y are ref, so C# callers need Array variables, and the native side may replace
        /// them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809388)]
        void SetArrays([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array X, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array Y, [System.Runtime.InteropServices.In()] int NewLength);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809389)]
        void SetYArray([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array Y, [System.Runtime.InteropServices.In()] int NewLength);

        /// <summary>
        /// With UseInterval the X values are XStart + i * XInterval and XArray is not used.
        /// </summary>
        int Length { get; }
        bool UseInterval { get; }
        double XStart { get; }
        double XInterval { get; }
        System.Array XArray { get; }
        System.Array YArray { get; }
    }
}
