/*
 * Keeps a diagram's blocks in an ArrayList subclass, BlockList, which raises internal events when
 * a single block is added or removed, writes and reads the blocks to and from XML, and answers
 * geometric questions about the layout. Loading rebuilds each block by reflection from its saved
 * type and assembly names, places and sizes it, lets it read its own settings, and adds it through
 * Add so the BlockAdded event fires. The geometry helpers share one scheme: a block's rectangle is
 * grown by a margin on every side before overlap tests, and nearness is measured as Euclidean
 * distance between points. Connection queries pick blocks or port nodes whose CheckDataType result
 * is not -1, and use the recursive BlockInList walk to refuse links that would join a block to its
 * own chain. BlockPanel is a double-buffered panel that re-raises its mouse events through
 * ControlMouseEventArgs, with coordinates shifted by the panel's Location.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace BaseBlockControls
{
// Blocklist stored as an array of BaseBlock objects
public class BlockList : ArrayList, IConfigLoad, IConfigSave
{
    internal delegate void BlockAddedEventHandler(object Sender, BlockEventArgs e);

    /// <summary>
    /// Backing delegate for BlockAdded; the accessors below combine or remove handlers here, and
    /// OnBlockAdded invokes it when it is not null.
    /// </summary>
    private BlockAddedEventHandler BlockAddedEvent;

    internal event BlockAddedEventHandler BlockAdded
    {
        add
        {
            BlockAddedEvent = (BlockAddedEventHandler)System.Delegate.Combine(BlockAddedEvent, value);
        }
        remove
        {
            BlockAddedEvent = (BlockAddedEventHandler)System.Delegate.Remove(BlockAddedEvent, value);
        }
    }

    internal delegate void BlockRemovedEventHandler(object Sender, BlockEventArgs e);

    /// <summary>
    /// Backing delegate for BlockRemoved, filled by the accessors below and invoked by
    /// OnBlockRemoved.
    /// </summary>
    private BlockRemovedEventHandler BlockRemovedEvent;

    internal event BlockRemovedEventHandler BlockRemoved
    {
        add
        {
            BlockRemovedEvent = (BlockRemovedEventHandler)System.Delegate.Combine(BlockRemovedEvent, value);
        }
        remove
        {
            BlockRemovedEvent = (BlockRemovedEventHandler)System.Delegate.Remove(BlockRemovedEvent, value);
        }
    }

    // Add a new block to the list
    new public int Add(BaseBlock value)
    {
        // Only this typed Add and the typed Remove raise events; code that holds the list as an
        // ArrayList or IList reaches the base Add and raises none.
        int i = base.Add(value);
        OnBlockAdded(new BlockEventArgs(value));
        return i;
    }
    public int Add(BaseBlock Value, int X, int Y)
    {
        return Add(Value, new Point(X, Y));
    }
    public int Add(BaseBlock Value, Point Location)
    {
        // The location is set before the add, so BlockAdded handlers already see the new position.
        Value.Location = Location;
        return Add(Value);
    }

    public void AddRange(BlockList c)
    {
        // Goes straight to ArrayList, so no BlockAdded event is raised for the added blocks.
        base.AddRange(c);
    }
    public int BinarySearch(int index, int count, BaseBlock value, BlockComparer comparer)
    {
        // As with any binary search, the range must already be sorted with the same comparer for
        // the result to mean anything.
        return base.BinarySearch(index, count, value, comparer);
    }
    public int BinarySearch(BaseBlock value)
    {
        return base.BinarySearch(value);
    }
    public int BinarySearch(BaseBlock value, BlockComparer comparer)
    {
        return base.BinarySearch(value, comparer);
    }
    new public bool Contains(BaseBlock item)
    {
        return base.Contains(item);
    }
    new public int IndexOf(BaseBlock value, int startIndex)
    {
        return base.IndexOf(value, startIndex);
    }
    new public int IndexOf(BaseBlock value, int startIndex, int count)
    {
        return base.IndexOf(value, startIndex, count);
    }
    new public int IndexOf(BaseBlock value)
    {
        return base.IndexOf(value);
    }
    new public void Insert(int index, BaseBlock value)
    {
        // Like AddRange and the indexer setter, this inserts without raising BlockAdded.
        base.Insert(index, value);
    }
    new public BaseBlock this[int index]
    {
        // The cast throws InvalidCastException if something other than a BaseBlock was stored
        // through the untyped base methods.
        get { return (BaseBlock)base[index]; }
        set { base[index] = value; }
    }
    new public int LastIndexOf(BaseBlock value)
    {
        return base.LastIndexOf(value);
    }
    new public int LastIndexOf(BaseBlock value, int startIndex)
    {
        return base.LastIndexOf(value, startIndex);
    }
    new public int LastIndexOf(BaseBlock value, int startIndex, int count)
    {
        return base.LastIndexOf(value, startIndex, count);
    }
    new public void Remove(BaseBlock obj)
    {
        base.Remove(obj);
        // The event is raised whether or not obj was in the list, because ArrayList.Remove does
        // nothing for an absent item.
        OnBlockRemoved(new BlockEventArgs(obj));
    }
    new public void Sort(BlockComparer comparer)
    {
        base.Sort(comparer);
    }
    new public void Sort(int index, int count, BlockComparer comparer)
    {
        base.Sort(index, count, comparer);
    }

    /// <summary>
    /// Expects a Count element and child elements Block_0 to Block_(Count-1), in the layout
    /// SaveConfig writes, and returns false on any exception. Blocks added before the failing entry
    /// stay in the list.
    /// </summary>
    public bool LoadConfig(XmlDocument xmlConfig, XmlElement xmlElem)
    {
        try
        {
            XmlElement xmlChild;
            xmlChild = xmlElem["Count"];
            int n = Convert.ToInt32(xmlChild.FirstChild.Value);
            for (int i = 0; i <= n - 1; i++)
            {
                // Each entry is a missing element if the saved Count is larger than the number of
                // entries, and the null dereference that follows is caught below as a load
                // failure.
                xmlChild = xmlElem["Block_" + i.ToString()];

                string strType = xmlChild["Type"].FirstChild.Value;
                string strAssembly = xmlChild["Assembly"].FirstChild.Value;

                // Convert name for older block types
                if (strType.IndexOf("RB_DACPatternCard") > -1)
                {
                    // Each rename is a substring test on the full type name, so a saved name is
                    // rewritten in place before the assembly is loaded, and the assembly name is
                    // replaced by the short name given here.
                    strType = strType.Replace("ResultsBlockControls", "EvalDAC.Blocks");
                    strAssembly = "EvalDAC.Blocks";
                }
                if (strType.IndexOf("SB_VectorGenerator") > -1)
                {
                    strType = strType.Replace("SourceBlockControls", "DortaTor.Vector.Blocks");
                    strAssembly = "DortaTor.Vector.Blocks";
                }
                if (strType.IndexOf("RB_Stop") > -1)
                {
                    strType = strType.Replace("DotNETPython.Blocks", "ResultsBlockControls");
                    strAssembly = "ResultsBlockControls";
                }
                if (strType.IndexOf("PB_FFTAnalysis") > -1)
                {
                    strType = strType.Replace("EvalADC.Blocks", "DataAnalysis.Blocks");
                    strAssembly = "DataAnalysis.Blocks";
                }
                if (strType.IndexOf("PB_LogicAnalysis") > -1)
                {
                    strType = strType.Replace("EvalADC.Blocks", "DataAnalysis.Blocks");
                    strAssembly = "DataAnalysis.Blocks";
                }
                if (strType.IndexOf("PB_IvsQ") > -1)
                {
                    strType = strType.Replace("ProcessBlockControls", "DataAnalysis.Blocks");
                    // This entry renames the class as well as its namespace, so both Replace calls
                    // are needed for GetType to find it.
                    strType = strType.Replace("PB_IvsQ", "PB_IQAnalysis");
                    strAssembly = "DataAnalysis.Blocks";
                }

                // Create the block
                BaseBlock NewBlock;
                // GetType is called with throwOnError true, so an unknown type name raises an
                // exception that ends the whole load with false instead of yielding null.
                Type blockType = System.Reflection.Assembly.Load(strAssembly).GetType(strType, true);
                if (!typeof(BaseBlock).IsAssignableFrom(blockType))
                {
                    throw new InvalidCastException(strType);
                }
                // CreateInstance needs a public parameterless constructor on the block type.
                NewBlock = (BaseBlock)(System.Activator.CreateInstance(blockType));

                // Get the location/size and set the block's
                XmlElement xmlLoc;
                Size sz;
                xmlLoc = xmlChild["Location"];
                NewBlock.Location = new Point(Convert.ToInt32(xmlLoc["X"].FirstChild.Value), Convert.ToInt32(xmlLoc["Y"].FirstChild.Value));
                // Size is read only for resizable blocks; other blocks keep the size their
                // constructor gave them, even though SaveConfig always writes a Size element.
                if (NewBlock.AllowResize)
                {
                    xmlLoc = xmlChild["Size"];
                    sz = new Size(Convert.ToInt32(xmlLoc["Width"].FirstChild.Value), Convert.ToInt32(xmlLoc["Height"].FirstChild.Value));
                    // The saved size is clamped up to MinSize, one axis at a time: a saved 20x30
                    // with MinSize 40x25 becomes 40x30.
                    NewBlock.Size = new Size(System.Math.Max(NewBlock.MinSize.Width, sz.Width), System.Math.Max(NewBlock.MinSize.Height, sz.Height));
                }

                // Perform block specific loading
                NewBlock.LoadConfig(xmlConfig, xmlChild);

                // Add it to the list
                Add(NewBlock);
            }
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Writes the layout LoadConfig reads: Count, then one Block_i element per block in list order,
    /// so reloading rebuilds the same order. Always returns true; exceptions from a block's
    /// SaveConfig propagate.
    /// </summary>
    public bool SaveConfig(XmlDocument xmlConfig, XmlElement xmlElem)
    {
        // Save the number of objects
        XmlElement xmlChild;
        xmlChild = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Count"));
        xmlChild.AppendChild(xmlConfig.CreateTextNode(Count.ToString()));

        // Save the list of objects
        for (int i = 0; i <= Count - 1; i++)
        {
            xmlChild = (XmlElement)xmlElem.AppendChild(xmlConfig.CreateElement("Block_" + i.ToString()));

            // Save the object type/assembly
            xmlChild.AppendChild(xmlConfig.CreateElement("Type")).AppendChild(xmlConfig.CreateTextNode(this[i].GetType().FullName));
            // The assembly's full display name is stored, and Assembly.Load in LoadConfig accepts
            // it as written.
            xmlChild.AppendChild(xmlConfig.CreateElement("Assembly")).AppendChild(xmlConfig.CreateTextNode(this[i].GetType().Assembly.FullName));

            // Save the size/location
            XmlElement xmlLocation;
            xmlLocation = (XmlElement)xmlChild.AppendChild(xmlConfig.CreateElement("Location"));
            xmlLocation.AppendChild(xmlConfig.CreateElement("X")).AppendChild(xmlConfig.CreateTextNode(this[i].Location.X.ToString()));
            xmlLocation.AppendChild(xmlConfig.CreateElement("Y")).AppendChild(xmlConfig.CreateTextNode(this[i].Location.Y.ToString()));
            XmlElement xmlSize;
            xmlSize = (XmlElement)xmlChild.AppendChild(xmlConfig.CreateElement("Size"));
            xmlSize.AppendChild(xmlConfig.CreateElement("Width")).AppendChild(xmlConfig.CreateTextNode(this[i].Size.Width.ToString()));
            xmlSize.AppendChild(xmlConfig.CreateElement("Height")).AppendChild(xmlConfig.CreateTextNode(this[i].Size.Height.ToString()));

            // Save object specific data
            this[i].SaveConfig(xmlConfig, xmlChild);
        }
        return true;
    }

    protected virtual void OnBlockAdded(BlockEventArgs e)
    {
        if (BlockAddedEvent != null)
        {
            BlockAddedEvent(this, e);
        }
    }
    protected virtual void OnBlockRemoved(BlockEventArgs e)
    {
        if (BlockRemovedEvent != null)
        {
            BlockRemovedEvent(this, e);
        }
    }


    public BaseBlock ClosestBlock(BaseBlock Block)
    {
        // Measures from the given block's centre; the block itself is in the list at distance zero
        // from that point if it belongs to it.
        return ClosestBlock(CenterPoint(Block));
    }
    /// <summary>
    /// Linear scan over block centres that returns null for an empty list. Because the test is a
    /// strict less-than, ties keep the earlier block: distances 5, 3, 3 give the block at index 1.
    /// </summary>
    public BaseBlock ClosestBlock(Point Pt)
    {
        // Initial values
        if (base.Count > 0)
        {
            double D = PointDistance(Pt, CenterPoint(this[0]));
            double D2;
            int j = 0;

            // Loop through each block
            for (int i = 1; i <= Count - 1; i++)
            {
                D2 = PointDistance(Pt, CenterPoint(this[i]));
                if (D2 < D)
                {
                    D = D2;
                    j = i;
                }
            }

            // Closest block found
            return this[j];
        }
        else
        {
            return null;
        }
    }
    public BaseBlock ClosestBlock(Point Pt, PortNode Node)
    {
        // Any node that is not an OutputPortNode is cast to InputPortNode, so another PortNode
        // subclass would throw InvalidCastException here.
        if (Node is OutputPortNode)
        {
            return ClosestBlock(Pt, (OutputPortNode)Node);
        }
        else
        {
            return ClosestBlock(Pt, (InputPortNode)Node);
        }
    }
    /// <summary>
    /// Finds the nearest block that can accept the output node: an IBlockInput whose CheckDataType
    /// gives an index other than -1. Returns null if the list is empty or no block fits.
    /// </summary>
    private BaseBlock ClosestBlock(Point Pt, OutputPortNode Node)
    {
        // Initial values
        if (Count > 0)
        {
            double D = 0.0;
            double D2;
            int j;
            int k = -1;

            // Find a block to start with
            for (j = 0; j <= Count - 1; j++)
            {
                if (this[j] is IBlockInput)
                {
                    if (((IBlockInput)this[j]).CheckDataType(Node) > -1)
                    {
                        D = PointDistance(Pt, CenterPoint(this[j]));
                        k = j;
                        break;
                    }
                }
            }

            if (k > -1)
            {
                // Loop through each block
                for (j = k + 1; j <= Count - 1; j++)
                {
                    if (this[j] is IBlockInput)
                    {
                        if (((IBlockInput)this[j]).CheckDataType(Node) > -1)
                        {
                            D2 = PointDistance(Pt, CenterPoint(this[j]));
                            if (D2 < D)
                            {
                                D = D2;
                                k = j;
                            }
                        }
                    }
                }

                // Closest block found 
                return this[k];
            }
        }
        return null;
    }
    /// <summary>
    /// Mirror of the overload above, for an input node: candidates are IBlockOutput blocks with a
    /// compatible output, measured from their centres, with ties kept by list order.
    /// </summary>
    private BaseBlock ClosestBlock(Point Pt, InputPortNode Node)
    {
        // Initial values
        if (Count > 0)
        {
            double D = 0.0;
            double D2;
            int j;
            int k = -1;

            // Find a block to start with
            for (j = 0; j <= Count - 1; j++)
            {
                if (this[j] is IBlockOutput)
                {
                    if (((IBlockOutput)this[j]).CheckDataType(Node) > -1)
                    {
                        D = PointDistance(Pt, CenterPoint(this[j]));
                        k = j;
                        break;
                    }
                }
            }

            // Loop through each block
            if (k > -1)
            {
                for (j = k + 1; j <= Count - 1; j++)
                {
                    if (this[j] is IBlockOutput)
                    {
                        if (((IBlockOutput)this[j]).CheckDataType(Node) > -1)
                        {
                            D2 = PointDistance(Pt, CenterPoint(this[j]));
                            if (D2 < D)
                            {
                                D = D2;
                                k = j;
                            }
                        }
                    }
                }

                // Closest block found
                return this[k];
            }
        }
        return null;
    }
    public BaseBlock ClosestBlock(int x, int y)
    {
        return ClosestBlock(new Point(x, y));
    }

    /// <summary>
    /// Returns null unless the node belongs to the given block and the pairing is an input block
    /// with an input node or an output block with an output node; otherwise returns a new list,
    /// which may be empty.
    /// </summary>
    public BlockList GetValidBlocks(BaseBlock Block, PortNode Node)
    {
        // Confirm
        if (Node.ParentBlock == Block)
        {
            // Test for matching block/node types
            if (Block is IBlockInput && Node is InputPortNode)
            {
                return GetValidBlocks((IBlockInput)Block, (InputPortNode)Node);
            }
            else if (Block is IBlockOutput && Node is OutputPortNode)
            {
                return GetValidBlocks((IBlockOutput)Block, (OutputPortNode)Node);
            }
        }
        return null;
    }
    /// <summary>
    /// Gathers output blocks that have a node compatible with this input node and that are not the
    /// block itself and not fed by it, as BlockInList checks. The new list's BlockAdded has no
    /// subscribers, so Add raises nothing observable.
    /// </summary>
    private BlockList GetValidBlocks(IBlockInput Block, InputPortNode Node)
    {
        long i = 0;
        BlockList lstList = new BlockList();

        // Add matching blocks to the list
        for (i = 0; i <= Count - 1; i++)
        {
            if (this[System.Convert.ToInt32(i)] is IBlockOutput)
            {
                if (((IBlockOutput)this[System.Convert.ToInt32(i)]).CheckDataType(Node) > -1 && !BlockInList(Block, (IBlockOutput)this[System.Convert.ToInt32(i)]))
                {
                    lstList.Add(this[System.Convert.ToInt32(i)]);
                }
            }
        }
        return lstList;
    }
    /// <summary>
    /// Mirror of the overload above: gathers input blocks compatible with the output node that are
    /// not the block itself and that do not already feed it.
    /// </summary>
    private BlockList GetValidBlocks(IBlockOutput Block, OutputPortNode Node)
    {
        long i = 0;
        BlockList lstList = new BlockList();

        // Add matching blocks to the list
        for (i = 0; i <= Count - 1; i++)
        {
            if (this[System.Convert.ToInt32(i)] is IBlockInput)
            {
                if (((IBlockInput)this[System.Convert.ToInt32(i)]).CheckDataType(Node) > -1 && !BlockInList(Block, (IBlockInput)this[System.Convert.ToInt32(i)]))
                {
                    lstList.Add(this[System.Convert.ToInt32(i)]);
                }
            }
        }
        return lstList;
    }

    /// <summary>
    /// Tests a candidate location for a block against every other block, with both rectangles grown
    /// by BoundSize on each side. With a margin of 5, a block at X 0 width 10 spans -5 to 15, so a
    /// neighbour at X 20 (15 to 35) only touches and passes, while one at X 19 overlaps.
    /// </summary>
    public bool LocationOK(BaseBlock Block, Point Location, Size BoundSize)
    {
        Rectangle R;
        R = BoundingRectangle(Location, Block.Size, BoundSize);
        for (int i = 0; i <= Count - 1; i++)
        {
            // Check Intersection with all blocks but source block
            if (this[i] != Block)
            {
                if (R.IntersectsWith(BoundingRectangle(this[i], BoundSize)))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Same margin test for a bare rectangle, with no block excluded, such as an area a new block
    /// would occupy.
    /// </summary>
    public bool LocationOK(Rectangle Rect, Size BoundSize)
    {
        Rect = BoundingRectangle(Rect, BoundSize);
        for (int i = 0; i <= Count - 1; i++)
        {
            // Check Intersection with all blocks
            if (Rect.IntersectsWith(BoundingRectangle(this[i], BoundSize)))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Each block's rectangle is grown by BoundSize, and the wire decides overlap through its own
    /// IntersectsWith with the extra true argument.
    /// </summary>
    public bool LocationOK(Wire w, Size BoundSize)
    {
        // Loop through block list
        for (int i = 0; i <= Count - 1; i++)
        {
            // Check Intersection with all blocks
            if (w.IntersectsWith(BoundingRectangle(this[i], BoundSize), true))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Checks the blocks being moved, shifted by Offset, against each block that is not in the move
    /// set, so moved blocks are never tested against each other.
    /// </summary>
    public bool LocationOK(MoveList MoveItems, Point Offset, Size BoundSize)
    {
        // Loop through block list
        for (int i = 0; i <= Count - 1; i++)
        {
            if (!MoveItems.Contains(this[i]))
            {
                // Grab twice the bounds
                Rectangle R = BoundingRectangle(this[i], new Size(BoundSize.Width * 2, BoundSize.Height * 2));

                // Loop through the move items
                for (int j = 0; j <= MoveItems.Count - 1; j++)
                {
                    // Check Intersection with all blocks
                    if (MoveItems[j].IntersectsWith(R, Offset))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Tests the block at its current location with a proposed size, so only growth to the right
    /// and downward can cause new overlaps.
    /// </summary>
    public bool SizeOK(BaseBlock Block, Size NewSize, Size BoundSize)
    {
        Rectangle R;
        R = BoundingRectangle(Block.Location, NewSize, BoundSize);
        for (long i = 0; i <= Count - 1; i++)
        {
            // Check Intersection with all blocks but source block
            if (this[System.Convert.ToInt32(i)] != Block)
            {
                if (R.IntersectsWith(BoundingRectangle(this[System.Convert.ToInt32(i)], BoundSize)))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// The comparison is by reference, so the resize item is skipped only if it is one of the
    /// listed blocks itself.
    /// </summary>
    public bool SizeOK(IResizeableObject ResizeItem, Size NewSize, Size BoundSize)
    {
        for (long i = 0; i <= Count - 1; i++)
        {
            // Check Intersection with all blocks but source block
            if (this[System.Convert.ToInt32(i)] != ResizeItem)
            {
                // As in the move check, each other block is grown by twice BoundSize and the item
                // tests its own proposed size against it.
                if (ResizeItem.IntersectsWith(BoundingRectangle(this[System.Convert.ToInt32(i)], new Size(BoundSize.Width * 2, BoundSize.Height * 2)), NewSize))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Walks upstream from TestBlock: true if it is SrcBlock, or if any connected input of
    /// TestBlock leads, through the block on the other end, to a chain that reaches SrcBlock. A
    /// true result means linking TestBlock's output to SrcBlock would join a block to its own
    /// chain.
    /// </summary>
    private bool BlockInList(IBlockInput SrcBlock, IBlockOutput TestBlock)
    {
        // Test if the blocks are equal
        if ((object)TestBlock == SrcBlock)
        {
            return true;
        }

        // Test if the block is an input type
        if (TestBlock is IBlockInput)
        {
            long i;
            IBlockInput Block = (IBlockInput)TestBlock;

            // Loop through each connected input
            for (i = 0; i <= Block.NodeCount - 1; i++)
            {
                // Only connected nodes are followed, so a block with no wired inputs ends the walk
                // with false.
                if (Block.Node(System.Convert.ToInt32(i)).Connected)
                {
                    // Test if the blocks match
                    if (BlockInList(SrcBlock, Block.Node(System.Convert.ToInt32(i)).TargetNode.Parent))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Mirror walk downstream: follows TestBlock's connected outputs to the blocks they feed and
    /// returns true if SrcBlock is reached.
    /// </summary>
    private bool BlockInList(IBlockOutput SrcBlock, IBlockInput TestBlock)
    {
        // Test if the blocks are equal
        if ((object)TestBlock == SrcBlock)
        {
            return true;
        }

        // Test if the block is an output type
        if (TestBlock is IBlockOutput)
        {
            long i;
            IBlockOutput Block = (IBlockOutput)TestBlock;

            // Loop through each connected input
            for (i = 0; i <= Block.NodeCount - 1; i++)
            {
                if (Block.Node(System.Convert.ToInt32(i)).Connected)
                {
                    // Test if the blocks match
                    if (BlockInList(SrcBlock, Block.Node(System.Convert.ToInt32(i)).TargetNode.Parent))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Linear minimum under the comparer, null for an empty list. A strict less-than keeps the
    /// first of equal blocks.
    /// </summary>
    public BaseBlock ReturnLeast(BlockComparer comparer)
    {
        BaseBlock Result = null;

        if (Count > 0)
        {
            Result = this[0];
            if (Count > 1)
            {
                for (int i = 1; i <= Count - 1; i++)
                {
                   if (comparer.Compare(this[i], Result) < 0)
                   {
                      Result = this[i];
                   }
                }
            }
        }
        return Result;
    }
    /// <summary>
    /// Linear maximum under the comparer, null for an empty list, keeping the first of equal
    /// blocks.
    /// </summary>
    public BaseBlock ReturnMost(BlockComparer comparer)
    {
        BaseBlock Result = null;

        if (Count > 0)
        {
            Result = this[0];
            if (Count > 1)
            {
                for (int i = 1; i <= Count - 1; i++)
                {
                   if (comparer.Compare(this[i], Result) > 0)
                   {
                      Result = this[i];
                   }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Grows the rectangle by BoundSize on all four sides: Location (10,20), Size 30x40 and
    /// BoundSize 5x5 give X 5, Y 15, width 40, height 50.
    /// </summary>
    internal static Rectangle BoundingRectangle(Point Location, Size Size, Size BoundSize)
    {
        return new Rectangle(Location.X - BoundSize.Width,
            Location.Y - BoundSize.Height,
            Size.Width + (BoundSize.Width * 2),
            Size.Height + (BoundSize.Height * 2));
    }
    internal static Rectangle BoundingRectangle(Rectangle Rect, Size BoundSize)
    {
        return BoundingRectangle(Rect.Location, Rect.Size, BoundSize);
    }
    internal static Rectangle BoundingRectangle(BaseBlock Block, Size BoundSize)
    {
        return BoundingRectangle(Block.Location, Block.Size, BoundSize);
    }
    internal static Point CenterPoint(BaseBlock Block)
    {
        // Integer division: a block at X 10 with width 15 has its centre X at 10 + 7 = 17.
        return new Point(Block.Location.X + (Block.Width / 2), Block.Location.Y + (Block.Height / 2));
    }

    /// <summary>
    /// Pairs an input block with an output node or an output block with an input node; any other
    /// pairing returns null.
    /// </summary>
    internal static PortNode ClosestValidNode(BaseBlock Block, PortNode Node, Point Pt)
    {
        if (Block is IBlockInput && Node is OutputPortNode)
        {
            return ClosestValidNode((IBlockInput)Block, (OutputPortNode)Node, Pt);
        }
        else if (Block is IBlockOutput && Node is InputPortNode)
        {
            return ClosestValidNode((IBlockOutput)Block, (InputPortNode)Node, Pt);
        }
        return null;
    }
    /// <summary>
    /// Returns the block's compatible input node whose connect point is nearest Pt, or null if the
    /// block has no compatible node.
    /// </summary>
    internal static InputPortNode ClosestValidNode(IBlockInput Block, OutputPortNode Node, Point Pt)
    {
        // Initial values
        if (Block.NodeCount > 0)
        {
            double D, D2;
            int i, j;
            Point p, p2;

            // Pt is turned into block-local coordinates because connect points are compared in
            // that frame. This cast requires the IBlockInput to also be a BaseBlock. A block at
            // (100,50) and Pt (110,60) give p (10,10).
            p2 = ((BaseBlock)Block).Location;
            p = new Point(Pt.X - p2.X, Pt.Y - p2.Y);

            i = Block.CheckDataType(Node);
            if (i > -1)
            {
                D = PointDistance(p, Block.Node(i).ConnectPoint);
                j = i;
                while (j > -1)
                {
                    // CheckDataType with a start index returns the next compatible node from that
                    // index or -1, and -1 ends the loop. The strict less-than keeps the earlier of
                    // two equally close nodes.
                    j = Block.CheckDataType(Node, j + 1);
                    if (j > -1)
                    {
                        D2 = PointDistance(p, Block.Node(j).ConnectPoint);
                        if (D2 < D)
                        {
                            D = D2;
                            i = j;
                        }
                    }
                }
                return Block.Node(i);
            }
        }
        return null;
    }
    /// <summary>
    /// Mirror of the input version: picks the nearest compatible output node, with the same
    /// block-local conversion and the same node-by-node scan.
    /// </summary>
    internal static OutputPortNode ClosestValidNode(IBlockOutput Block, InputPortNode Node, Point Pt)
    {
        // Initial values
        if (Block.NodeCount > 0)
        {
            double D, D2;
            int i, j;
            Point p, p2;

            p2 = ((BaseBlock)Block).Location;
            p = new Point(Pt.X - p2.X, Pt.Y - p2.Y);

            i = Block.CheckDataType(Node);
            if (i > -1)
            {
                D = PointDistance(p, Block.Node(i).ConnectPoint);
                j = i;
                while (j > -1)
                {
                    j = Block.CheckDataType(Node, j + 1);
                    if (j > -1)
                    {
                        D2 = PointDistance(p, Block.Node(j).ConnectPoint);
                        if (D2 < D)
                        {
                            D = D2;
                            i = j;
                        }
                    }
                }
                return Block.Node(i);
            }
        }
        return null;
    }

    internal static double PointDistance(int x, int y)
    {
        // Euclidean length of the vector (x, y): (3,4) gives 5. Math.Pow works in double, so
        // squaring large coordinates does not overflow int.
        return System.Math.Sqrt(System.Convert.ToDouble(System.Math.Pow(x, 2) + System.Math.Pow(y, 2)));
    }
    internal static double PointDistance(Point Pt1)
    {
        return PointDistance(Pt1.X, Pt1.Y);
    }
    internal static double PointDistance(int x1, int y1, int x2, int y2)
    {
        return PointDistance(x1 - x2, y1 - y2);
    }
    internal static double PointDistance(Point Pt1, Point Pt2)
    {
        return PointDistance(Pt1.X - Pt2.X, Pt1.Y - Pt2.Y);
    }
    internal static bool Intersects(BaseBlock Block, Wire w)
    {
        // Zero margin, so this tests the wire against the block's exact bounds.
        return w.IntersectsWith(BoundingRectangle(Block, new Size(0, 0)));
    }

    #region " BlockComparer Classes "

    /// <summary>
    /// Adapts IComparer's object signature to a typed comparison, so ArrayList.Sort and
    /// BinarySearch can use these classes. Elements that are not BaseBlock make the cast throw
    /// InvalidCastException.
    /// </summary>
    public abstract class BlockComparer : IComparer
    {
        abstract protected int Compare(BaseBlock a, BaseBlock b);
        public int Compare(object a, object b)
        {
            return Compare((BaseBlock)a, (BaseBlock)b);
        }
    }

    public class BlockXYComparer : BlockComparer
    {
        private Point mRefPt;
        public BlockXYComparer()
        {
            mRefPt = new Point(0, 0);
        }
        public BlockXYComparer(Point RefPt)
        {
            mRefPt = RefPt;
        }
        public BlockXYComparer(int x, int y) : this(new Point(x, y))
        {
        }
        /// <summary>
        /// Orders blocks by the distance of their top-left corner from the reference point, which
        /// is the origin for the parameterless constructor.
        /// </summary>
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            // The two distances are compared directly, so fractional differences still order the blocks.
            return BlockList.PointDistance(a.Location, mRefPt).CompareTo(BlockList.PointDistance(b.Location, mRefPt));
        }
    }
    public class BlockXComparer : BlockComparer
    {
        private int miRefX;
        public BlockXComparer()
        {
            miRefX = 0;
        }
        public BlockXComparer(int RefX)
        {
            miRefX = RefX;
        }
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            // Compares horizontal distance of each left edge from the reference X: with reference
            // 100, Lefts of 90 and 130 give 10 - 30 = -20, so the first block sorts earlier.
            return System.Math.Abs(a.Left - miRefX) - System.Math.Abs(b.Left - miRefX);
        }
    }
    public class BlockYComparer : BlockComparer
    {
        private int miRefY;
        public BlockYComparer()
        {
            miRefY = 0;
        }
        public BlockYComparer(int RefY)
        {
            miRefY = RefY;
        }
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            // Vertical counterpart of BlockXComparer, using top edges and the reference Y.
            return System.Math.Abs(a.Top - miRefY) - System.Math.Abs(b.Top - miRefY);
        }
    }
    public class BlockXBoundsComparer : BlockComparer
    {
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            // Orders by the absolute value of each right edge, so for non-negative coordinates
            // ReturnMost gives the block reaching furthest right.
            return System.Math.Abs(a.Right) - System.Math.Abs(b.Right);
        }
    }
    public class BlockYBoundsComparer : BlockComparer
    {
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            // Orders by the absolute value of each bottom edge, so for non-negative coordinates
            // ReturnMost gives the lowest block.
            return System.Math.Abs(a.Bottom) - System.Math.Abs(b.Bottom);
        }
    }
    public class BlockPerimeterComparer : BlockComparer
    {
        private Point mRefPt;
        public BlockPerimeterComparer()
        {
            mRefPt = new Point(0, 0);
        }
        public BlockPerimeterComparer(Point RefPt)
        {
            mRefPt = RefPt;
        }
        public BlockPerimeterComparer(int x, int y) : this(new Point(x, y))
        {
        }
        /// <summary>
        /// Clamps the reference point into each block's rectangle to get the block's nearest point,
        /// then compares those distances. A block at Left 10, Top 10, 20x20 with reference (0,15)
        /// gives p (10,15) and distance 10; a reference inside the block gives 0.
        /// </summary>
        protected override int Compare(BaseBlock a, BaseBlock b)
        {
            Point p, p2;
            p = new Point(
                System.Math.Min(System.Math.Max(a.Left, mRefPt.X), a.Left + a.Width),
                System.Math.Min(System.Math.Max(a.Top, mRefPt.Y), a.Top + a.Height)
                );
            p2 = new Point(
                System.Math.Min(System.Math.Max(b.Left, mRefPt.X), b.Left + b.Width),
                System.Math.Min(System.Math.Max(b.Top, mRefPt.Y), b.Top + b.Height)
                );
            return BlockList.PointDistance(p, mRefPt).CompareTo(BlockList.PointDistance(p2, mRefPt));
        }
    }

    #endregion

}

// Panel that fires off events for consistency when clicking
public class BlockPanel : System.Windows.Forms.Panel
{
    public delegate void BlockMouseDownEventHandler(object Sender, System.Windows.Forms.MouseEventArgs e);
    private BlockMouseDownEventHandler BlockMouseDownEvent;

    /// <summary>
    /// Public events with custom accessors over private delegates. The OnMouse overrides raise them
    /// with coordinates already translated into the panel's parent frame.
    /// </summary>
    public event BlockMouseDownEventHandler BlockMouseDown
    {
        add
        {
            BlockMouseDownEvent = (BlockMouseDownEventHandler)System.Delegate.Combine(BlockMouseDownEvent, value);
        }
        remove
        {
            BlockMouseDownEvent = (BlockMouseDownEventHandler)System.Delegate.Remove(BlockMouseDownEvent, value);
        }
    }

    public delegate void BlockMouseMoveEventHandler(object Sender, System.Windows.Forms.MouseEventArgs e);
    private BlockMouseMoveEventHandler BlockMouseMoveEvent;

    public event BlockMouseMoveEventHandler BlockMouseMove
    {
        add
        {
            BlockMouseMoveEvent = (BlockMouseMoveEventHandler)System.Delegate.Combine(BlockMouseMoveEvent, value);
        }
        remove
        {
            BlockMouseMoveEvent = (BlockMouseMoveEventHandler)System.Delegate.Remove(BlockMouseMoveEvent, value);
        }
    }

    public delegate void BlockMouseUpEventHandler(object Sender, System.Windows.Forms.MouseEventArgs e);
    private BlockMouseUpEventHandler BlockMouseUpEvent;

    public event BlockMouseUpEventHandler BlockMouseUp
    {
        add
        {
            BlockMouseUpEvent = (BlockMouseUpEventHandler)System.Delegate.Combine(BlockMouseUpEvent, value);
        }
        remove
        {
            BlockMouseUpEvent = (BlockMouseUpEventHandler)System.Delegate.Remove(BlockMouseUpEvent, value);
        }
    }

#region " Windows Form Designer generated code "

    /// <summary>
    /// Outline rectangle, sized one pixel less than the panel so the border's right and bottom
    /// lines stay inside; OnPaint recomputes it on every paint.
    /// </summary>
    protected System.Drawing.Rectangle mRect;
    private System.ComponentModel.Container components;

    /// <summary>
    /// Registers the panel with the given container, which then handles its disposal.
    /// </summary>
    protected internal BlockPanel(System.ComponentModel.IContainer Container) : this()
    {
        Container.Add(this);
    }
    protected internal BlockPanel()
    {
        this.InitializeComponent();
        // Set after InitializeComponent so the outline matches the initial size before the first
        // paint.
        this.mRect = new System.Drawing.Rectangle(0, 0, this.Width - 1, this.Height - 1);
        // UserPaint with AllPaintingInWmPaint and DoubleBuffer has OnPaint draw everything into a
        // buffer without flicker; ResizeRedraw repaints the whole panel on resize so the outline
        // follows the new size.
        this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.Selectable | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
    }

    //BlockPanel overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
        
    // NOTE: The following procedure is required by the Component Designer
    // It can be modified using the Component Designer.  
    // Do not modify it using the code editor.
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

#endregion

#region " Event Firing "

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        if (BlockMouseDownEvent != null)
        {
            // The block event is raised before the base call, so its handlers run before ordinary
            // MouseDown subscribers, and both receive the same click.
            BlockMouseDownEvent(this, new ControlMouseEventArgs(e, this.Location));
        }
        base.OnMouseDown(e);
    }
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        if (BlockMouseMoveEvent != null)
        {
            BlockMouseMoveEvent(this, new ControlMouseEventArgs(e, this.Location));
        }
        base.OnMouseMove(e);
    }
    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        if (BlockMouseUpEvent != null)
        {
            BlockMouseUpEvent(this, new ControlMouseEventArgs(e, this.Location));
        }
        base.OnMouseUp(e);
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Pen p = new System.Drawing.Pen(this.ForeColor);
        System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(this.BackColor);

        // Draw the outer rectangle
        this.mRect = new Rectangle(new Point(0, 0), new Size(this.Width - 1, this.Height - 1));
        // Fill first and border second, so the fill does not cover the border line.
        e.Graphics.FillRectangle(b, this.mRect);
        e.Graphics.DrawRectangle(p, this.mRect);

        // Dispose of objects
        p.Dispose();
        b.Dispose();

        base.OnPaint(e);
    }

#endregion

}

// MouseEvent class that returns the true absolute location on the block
public class ControlMouseEventArgs : System.Windows.Forms.MouseEventArgs
{
    /// <summary>
    /// Adds the control's Location to the mouse position, turning panel-local coordinates into the
    /// parent's: (5,7) in a panel at (100,40) becomes (105,47).
    /// </summary>
    public ControlMouseEventArgs(System.Windows.Forms.MouseButtons button, int clicks, System.Drawing.Point ControlLocation, int x, int y, int delta) : base(button, clicks, x + ControlLocation.X, y + ControlLocation.Y, delta) 
    {
    }
    /// <summary>
    /// Copies button, click count and wheel delta from the original event, so only X and Y change.
    /// </summary>
    public ControlMouseEventArgs(System.Windows.Forms.MouseEventArgs e, System.Drawing.Point ControlLocation) : this(e.Button, e.Clicks, ControlLocation, e.X, e.Y, e.Delta) 
    {
    }
}

}
