/*
 * Keeps an ordered list of PanelData objects. Add inserts a panel, Move and Remove act on
 * positions, Clear takes no arguments, and Count and the default indexer read the list back.
 */
namespace BlockGraphCtls {
    using System;
    
    
    /// <summary>
    /// PanelManager class.<br />
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4304)))]
    [System.Runtime.InteropServices.GuidAttribute("6B392A63-96F4-468D-97E8-0C380CFB32C2")]
    public interface _PanelManager {
        
        /// <summary>
        /// NewPanel goes by value, so the caller's reference is unchanged. Omitting Index sends -1.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809350)]
        void Add([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] BlockGraphCtls.PanelData NewPanel, [System.Runtime.InteropServices.In()] int Index = -1);
        
        /// <summary>
        /// Both indexes use the numbering of the indexer below.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809351)]
        void Move([System.Runtime.InteropServices.In()] int OldIndex, [System.Runtime.InteropServices.In()] int NewIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809352)]
        void Remove([System.Runtime.InteropServices.In()] int Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(1610809353)]
        void Clear();

        int Count { get; }

        /// <summary>
        /// Indexed from 1, as Add, Move and Remove count.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        BlockGraphCtls.PanelData this[int Index] { get; }
    }
}
