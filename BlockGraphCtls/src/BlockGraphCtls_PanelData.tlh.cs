/*
 * Holds one panel's items, which are data series, labels and shapes. Callers can build items with
 * the Create methods, insert ready-made items with the Add methods, and reorder, remove or clear
 * them by position. Every Create and Add method has an Index parameter that sends -1 when omitted.
 * Items are read back by kind through get_Data, get_Label and get_Shape, or across all kinds
 * through the default indexer. Count, LabelCount and ShapeCount give the sizes for those lookups.
 */
namespace BlockGraphCtls {
    using System;
    
    
    /// <summary>
    /// PanelData class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("033D1FC8-F9FE-4CE6-8958-2A4C7842E15E")]
    public interface _PanelData {
        
        /// <summary>
        /// NewData goes by ref in both directions, so the caller's variable may point to another
        /// object after the call. Omitting Index sends -1.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809378)]
        void AddData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.XYItem_Data NewData, [System.Runtime.InteropServices.In()] int Index = -1);
        
        /// <summary>
        /// X and Y travel with a separate Length rather than being sized from the arrays. Both are
        /// ref, so C# callers must pass Array variables, and either array may be replaced. A bare
        /// call needs only X, Y, Length and GraphType. The rest default to an empty Name, enabled,
        /// 255 for both colors, width 1, vbSolid, vbCopyPen and non-interleaved.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809379)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Data CreateData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array X, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array Y, [System.Runtime.InteropServices.In()] int Length, [System.Runtime.InteropServices.In()] BlockGraphCtls.GraphDataTypeConstants GraphType, [System.Runtime.InteropServices.In()] int Index = -1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name = "", [System.Runtime.InteropServices.In()] bool Enabled = true, [System.Runtime.InteropServices.In()] int Color1 = 255, [System.Runtime.InteropServices.In()] bool InterleavedData = false, [System.Runtime.InteropServices.In()] int Color2 = 255, [System.Runtime.InteropServices.In()] int DrawWidth = 1, [System.Runtime.InteropServices.In()] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [System.Runtime.InteropServices.In()] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);
        
        /// <summary>
        /// Same parameters as CreateData, except the X array is replaced by XStart and XInterval.
        /// These match the XStart and XInterval that XYItem_Data exposes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809380)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Data CreateIntervalData([System.Runtime.InteropServices.In()] double XStart, [System.Runtime.InteropServices.In()] double XInterval, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref System.Array Y, [System.Runtime.InteropServices.In()] int Length, [System.Runtime.InteropServices.In()] BlockGraphCtls.GraphDataTypeConstants GraphType, [System.Runtime.InteropServices.In()] int Index = -1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name = "", [System.Runtime.InteropServices.In()] bool Enabled = true, [System.Runtime.InteropServices.In()] int Color1 = 255, [System.Runtime.InteropServices.In()] bool InterleavedData = false, [System.Runtime.InteropServices.In()] int Color2 = 255, [System.Runtime.InteropServices.In()] int DrawWidth = 1, [System.Runtime.InteropServices.In()] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [System.Runtime.InteropServices.In()] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);
        
        /// <summary>
        /// Same pattern as AddData: NewLabel is by ref and Index sends -1 when omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809381)]
        void AddLabel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.XYItem_Label NewLabel, [System.Runtime.InteropServices.In()] int Index = -1);
        
        /// <summary>
        /// X, Y and Text are ref, so each must be an assignable variable in C#, not a literal.
        /// Color defaults to 0 here, while the data and shape methods default to 255.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809382)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Label CreateLabel([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double X, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double Y, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] ref string Text, [System.Runtime.InteropServices.In()] int Index = -1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name = "", [System.Runtime.InteropServices.In()] int Color = 0, [System.Runtime.InteropServices.In()] bool Enabled = true);
        
        /// <summary>
        /// Same pattern as AddData and AddLabel, for shapes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809383)]
        void AddShape([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ref BlockGraphCtls.XYItem_Shape NewShape, [System.Runtime.InteropServices.In()] int Index = -1);
        
        /// <summary>
        /// ShapeType and the two points X1,Y1 and X2,Y2 are all ref, so a C# call needs five local
        /// variables. Fill defaults to false while FillColor still defaults to 255.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809384)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Shape CreateShape([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref BlockGraphCtls.GraphShapeTypeConstants ShapeType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double X1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double Y1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double X2, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref double Y2, [System.Runtime.InteropServices.In()] int Index = -1, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name = "", [System.Runtime.InteropServices.In()] int Color = 255, [System.Runtime.InteropServices.In()] bool Fill = false, [System.Runtime.InteropServices.In()] int FillColor = 255, [System.Runtime.InteropServices.In()] bool Enabled = true, [System.Runtime.InteropServices.In()] int DrawWidth = 1, [System.Runtime.InteropServices.In()] VBRUN.DrawStyleConstants DrawStyle = VBRUN.DrawStyleConstants.vbSolid, [System.Runtime.InteropServices.In()] VBRUN.DrawModeConstants DrawMode = VBRUN.DrawModeConstants.vbCopyPen);
        
        /// <summary>
        /// Takes the base _XYItem by value rather than a specific kind by ref. Any item kind can be
        /// passed, and the caller's reference is left as it was.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809385)]
        void AddItem([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls._XYItem NewItem, [System.Runtime.InteropServices.In()] int Index = -1);
        
        /// <summary>
        /// Works on positions, not items, so a caller holding an item must first find its index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809386)]
        void Move([System.Runtime.InteropServices.In()] int OldIndex, [System.Runtime.InteropServices.In()] int NewIndex);
        
        /// <summary>
        /// Declared as a method taking an index because a C# interface can have only one indexer,
        /// and that indexer is the default member below.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1745027099)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Data get_Data([System.Runtime.InteropServices.In()] int DataIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027097)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Label get_Label([System.Runtime.InteropServices.In()] int LabelIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(1745027095)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        BlockGraphCtls.XYItem_Shape get_Shape([System.Runtime.InteropServices.In()] int ShapeIndex);
        
        /// <summary>
        /// Removes by position only; no member here takes the item itself.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809387)]
        void Remove([System.Runtime.InteropServices.In()] int Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809388)]
        void Clear();

        /// <summary>
        /// Count covers every item; the item indexer, like Data, Label and Shape, counts from 1.
        /// </summary>
        int Count { get; }
        int LabelCount { get; }
        int ShapeCount { get; }

        /// <summary>
        /// Dispatch ID 0 makes this the default member, so late-bound clients can index the panel
        /// directly. It returns the base _XYItem, so callers cast to the specific item interface to
        /// reach kind-specific members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        BlockGraphCtls._XYItem this[int Index] { get; }
    }
}
