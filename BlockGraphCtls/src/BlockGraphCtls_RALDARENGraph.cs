namespace BlockGraphCtls
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the graph control: its methods and its events.
    /// </summary>
    [ComImport, Guid("91DE3046-F564-4636-80B5-E2CF14824007"), CoClass(typeof(RALDARENGraphClass))]
    public interface RALDARENGraph : _RALDARENGraph, __RALDARENGraph_Event { }
}
