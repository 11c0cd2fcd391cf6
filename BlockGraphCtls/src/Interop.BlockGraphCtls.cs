/*
 * Declares managed views of a COM control library's objects so .NET code can call into them and
 * receive their events. The interfaces marked ComImport bind to existing COM objects by their
 * GUIDs; the runtime, not managed code, supplies every method body. `_XYItem_Label` and
 * `_XYItem_Shape` describe graph items, and `__RALDARENGraph` describes the control's outgoing
 * events. The delegates at the end mirror those events one-to-one, so handlers receive the same
 * by-reference arguments.
 */
namespace BlockGraphCtls
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Dual and dispatchable means the interface can be called either through its vtable or
    /// late-bound through IDispatch; hidden and non-extensible are type-library flags that the
    /// runtime reads from this attribute.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("E425FE32-9893-4FC1-897D-927CDA692458")]
    [ComImport()]
    public interface _XYItem_Label {
        
        /// <summary>
        /// In a ComImport interface, each declared member takes the next vtable slot in source
        /// order, so this entry fills space and shifts every later member to its matching slot;
        /// reordering, removing or inserting members here would call the wrong native slot.
        /// </summary>
        void _VtblGap7_3();
        
        /// <summary>
        /// Each property is exposed read-only, and its write side is the separate `set_X` method
        /// below, which shares the same DispId so late-bound callers see one property.
        /// </summary>
        [DispId(1745027091)]
        double X { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        /// <summary>
        /// The value is passed by reference with In and Out, so it is marshaled to the object and
        /// any change the object makes is copied back into the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027091)]
        void set_X([In(), Out()] ref double p0);
        
        [DispId(1745027090)]
        double Y { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027090)]
        void set_Y([In(), Out()] ref double p0);
        
        [DispId(1745027089)]
        int Color { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027089)]
        void set_Color([In(), Out()] ref int p0);
        
        /// <summary>
        /// The getter returns a BSTR that the interop layer converts to a managed string.
        /// </summary>
        [DispId(1745027088)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        /// <summary>
        /// The string is marshaled as a BSTR in both directions because the parameter is by
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027088)]
        void set_Text([In(), Out(), MarshalAs(UnmanagedType.BStr)] ref string p0);

        /// <summary>
        /// These members carry no DispId or MethodImpl attributes, yet they still take vtable slots
        /// after the ones above, purely by their position.
        /// </summary>
        string Name { get; }
        bool Enabled { get; set; }
    }
    
    /// <summary>
    /// Same layout scheme as the label interface: properties read through getters, written through
    /// same-DispId `set_` methods taking by-reference arguments.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("CAB8DF7C-8E72-4814-B15C-CB58A15896E6")]
    [ComImport()]
    public interface _XYItem_Shape {
        
        /// <summary>
        /// Fills vtable space exactly as in the label interface, so the coordinate members start at
        /// the same slot offset.
        /// </summary>
        void _VtblGap7_3();
        
        [DispId(1745027105)]
        double X1 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027105)]
        void set_X1([In(), Out()] ref double p0);
        
        [DispId(1745027104)]
        double X2 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027104)]
        void set_X2([In(), Out()] ref double p0);
        
        [DispId(1745027103)]
        double Y1 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027103)]
        void set_Y1([In(), Out()] ref double p0);
        
        [DispId(1745027102)]
        double Y2 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027102)]
        void set_Y2([In(), Out()] ref double p0);
        
        [DispId(1745027101)]
        int Color { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027101)]
        void set_Color([In(), Out()] ref int p0);
        
        [DispId(1745027100)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027100)]
        void set_FillColor([In(), Out()] ref int p0);
        
        /// <summary>
        /// A bool in a COM interface method defaults to VARIANT_BOOL marshaling, where true is -1,
        /// not 1.
        /// </summary>
        [DispId(1745027099)]
        bool Fill { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027099)]
        void set_Fill([In(), Out()] ref bool p0);
        
        /// <summary>
        /// `GraphShapeTypeConstants` is an enum from this library, marshaled as its underlying
        /// integer.
        /// </summary>
        [DispId(1745027098)]
        GraphShapeTypeConstants ShapeType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1745027098)]
        void set_ShapeType([In(), Out()] ref GraphShapeTypeConstants p0);

        string Name { get; }
        bool Enabled { get; set; }
        int DrawWidth { get; }
        /// <summary>
        /// `VBRUN` is a separate referenced type library, and this enum comes from it rather than
        /// from this namespace.
        /// </summary>
        VBRUN.DrawStyleConstants DrawStyle { get; }
        VBRUN.DrawModeConstants DrawMode { get; }
    }
    
    /// <summary>
    /// Declared as pure IDispatch, so the control calls these members by DispId through Invoke, not
    /// by vtable position; the DispIds 1 to 8, not the declaration order, identify each event.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("47F7BE01-717B-4DBA-AA25-B1298A868129")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface __RALDARENGraph {
        
        /// <summary>
        /// PreserveSig stops the runtime from turning a returned HRESULT into a managed exception
        /// for these calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        void FrameClick();
        
        /// <summary>
        /// Button and Shift are 16-bit integers and X and Y are doubles; all four are by reference,
        /// so a handler's changes can travel back to the control that raised the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(2)]
        void FrameMouseDown([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FrameMouseMove([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FrameMouseUp([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(5)]
        void InsideClick();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(6)]
        void InsideMouseDown([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InsideMouseMove([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InsideMouseUp([In(), Out()] ref short Button, [In(), Out()] ref short Shift, [In(), Out()] ref double X, [In(), Out()] ref double Y);
    }

    /// <summary>
    /// Each delegate has the same parameters as the event with the matching name in the interface
    /// above, so a handler written against it can be bound to that event; ComVisible(false) keeps
    /// the delegate out of COM-exported type information.
    /// </summary>
    [ComVisible(false)]
    public delegate void __RALDARENGraph_FrameClickEventHandler();
    
    [ComVisible(false)]
    public delegate void __RALDARENGraph_FrameMouseDownEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);
    
    [ComVisible(false)]
    public delegate void __RALDARENGraph_FrameMouseMoveEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);

    [ComVisible(false)]
    public delegate void __RALDARENGraph_FrameMouseUpEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);

    [ComVisible(false)]
    public delegate void __RALDARENGraph_InsideClickEventHandler();

    /// <summary>
    /// The Inside events carry the same four by-reference arguments as the Frame events, but they
    /// are separate members with their own DispIds 5 to 8.
    /// </summary>
    [ComVisible(false)]
    public delegate void __RALDARENGraph_InsideMouseDownEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);
    
    [ComVisible(false)]
    public delegate void __RALDARENGraph_InsideMouseMoveEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);

    /// <summary>
    /// As with the other mouse delegates, the parameters are by reference with In and Out, matching
    /// the event interface exactly.
    /// </summary>
    [ComVisible(false)]
    public delegate void __RALDARENGraph_InsideMouseUpEventHandler([In()] [Out()] ref short Button, [In()] [Out()] ref short Shift, [In()] [Out()] ref double X, [In()] [Out()] ref double Y);
}
