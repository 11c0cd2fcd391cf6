namespace BlockGraphCtls
{
    using System.Runtime.InteropServices;

    // Coclass interfaces: each carries the GUID of its default interface and names the class that `new` creates.
    [ComImport, Guid("A09AF03A-9596-4881-9C1D-0064B4F2E421"), CoClass(typeof(AxisClass))]
    public interface Axis : _Axis { }

    [ComImport, Guid("87D4515A-6BE7-4E27-A1F2-AD089B5EFA6B"), CoClass(typeof(AxisFormatClass))]
    public interface AxisFormat : _AxisFormat { }

    [ComImport, Guid("DE0AF249-9800-462E-946E-034F22215937"), CoClass(typeof(GraphBoundsClass))]
    public interface GraphBounds : _GraphBounds { }

    [ComImport, Guid("CCA3CAEE-BE41-43E1-9D51-7E7022CACC12"), CoClass(typeof(GraphDataClass))]
    public interface GraphData : _GraphData { }

    [ComImport, Guid("033D1FC8-F9FE-4CE6-8958-2A4C7842E15E"), CoClass(typeof(PanelDataClass))]
    public interface PanelData : _PanelData { }

    [ComImport, Guid("6B392A63-96F4-468D-97E8-0C380CFB32C2"), CoClass(typeof(PanelManagerClass))]
    public interface PanelManager : _PanelManager { }

    [ComImport, Guid("D8115A2E-2A38-42FC-9CC1-DEBB29D6E93A"), CoClass(typeof(XYItem_DataClass))]
    public interface XYItem_Data : _XYItem_Data { }

    [ComImport, Guid("E425FE32-9893-4FC1-897D-927CDA692458"), CoClass(typeof(XYItem_LabelClass))]
    public interface XYItem_Label : _XYItem_Label { }

    [ComImport, Guid("CAB8DF7C-8E72-4814-B15C-CB58A15896E6"), CoClass(typeof(XYItem_ShapeClass))]
    public interface XYItem_Shape : _XYItem_Shape { }

    /// <summary>
    /// The item interface every XYItem_* class implements, so PanelData.AddItem takes any of them. Its
    /// members and GUID are not in these sources.
    /// </summary>
    public interface _XYItem { }

    /// <summary>
    /// Source interface of the graph's events; the provider connects handlers to the control's connection point.
    /// </summary>
    [ComEventInterface(typeof(__RALDARENGraph), typeof(__RALDARENGraph_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface __RALDARENGraph_Event
    {
        event __RALDARENGraph_FrameClickEventHandler FrameClick;
        event __RALDARENGraph_FrameMouseDownEventHandler FrameMouseDown;
        event __RALDARENGraph_FrameMouseMoveEventHandler FrameMouseMove;
        event __RALDARENGraph_FrameMouseUpEventHandler FrameMouseUp;
        event __RALDARENGraph_InsideClickEventHandler InsideClick;
        event __RALDARENGraph_InsideMouseDownEventHandler InsideMouseDown;
        event __RALDARENGraph_InsideMouseMoveEventHandler InsideMouseMove;
        event __RALDARENGraph_InsideMouseUpEventHandler InsideMouseUp;
    }
}
