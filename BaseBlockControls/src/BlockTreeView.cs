/*
 * Fills a tree view with block types found in the DLLs of one folder, grouped under category
 * nodes, and sorts the tree with a pluggable comparer. LoadFromPath first loads the folder's
 * assemblies through GetAssemblies, reads an optional minimum revision level from the INI
 * configuration, then walks each assembly's modules and types. Types that derive from BaseBlock,
 * carry a DisplayInfoAttribute with a category and meet the revision level are added as leaves
 * under the category path that FindOrAdd builds. Five events report progress in order: loading and
 * loaded for each file, parsing for each assembly, then loading and loaded for each component.
 * ImageList must be set before loading, because each leaf appends its toolbox image to it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
namespace BaseBlockControls
{
    public class BlockTreeView : TreeView
    {
        /// <summary>
        /// Raised with the file name before a DLL is loaded, so a listener can show which file is
        /// being read.
        /// </summary>
        public delegate void AssemblyLoadingEventHandler(object sender, StringEventArgs e);
        /// <summary>
        /// Backing field for the custom add/remove accessors; it stays null while nothing is
        /// subscribed, which is why every raise checks it first.
        /// </summary>
        private AssemblyLoadingEventHandler AssemblyLoadingEvent;
        public event AssemblyLoadingEventHandler AssemblyLoading
        {
            add
            {
                AssemblyLoadingEvent += value;
            }
            remove
            {
                AssemblyLoadingEvent -= value;
            }
        }
        /// <summary>
        /// Raised only after a DLL loads; a file that fails to load gets the loading event but
        /// never this one.
        /// </summary>
        public delegate void AssemblyLoadedEventHandler(object sender, System.AssemblyLoadEventArgs e);
        private AssemblyLoadedEventHandler AssemblyLoadedEvent;
        public event AssemblyLoadedEventHandler AssemblyLoaded
        {
            add
            {
                AssemblyLoadedEvent += value;
            }
            remove
            {
                AssemblyLoadedEvent -= value;
            }
        }
        /// <summary>
        /// Raised once per loaded assembly just before its modules are scanned, in the order the
        /// assemblies were loaded.
        /// </summary>
        public delegate void AssemblyParsingEventHandler(object sender, System.AssemblyLoadEventArgs e);
        private AssemblyParsingEventHandler AssemblyParsingEvent;
        public event AssemblyParsingEventHandler AssemblyParsing
        {
            add
            {
                AssemblyParsingEvent += value;
            }
            remove
            {
                AssemblyParsingEvent -= value;
            }
        }
        /// <summary>
        /// Raised with the block's display info just before its node is built; ComponentLoaded
        /// follows only if building the node did not throw.
        /// </summary>
        public delegate void ComponentLoadingEventHandler(object sender, ComponentInfoEventArgs e);
        private ComponentLoadingEventHandler ComponentLoadingEvent;
        public event ComponentLoadingEventHandler ComponentLoading
        {
            add
            {
                ComponentLoadingEvent += value;
            }
            remove
            {
                ComponentLoadingEvent -= value;
            }
        }
        public delegate void ComponentLoadedEventHandler(object sender, ComponentInfoEventArgs e);
        private ComponentLoadedEventHandler ComponentLoadedEvent;
        public event ComponentLoadedEventHandler ComponentLoaded
        {
            add
            {
                ComponentLoadedEvent += value;
            }
            remove
            {
                ComponentLoadedEvent -= value;
            }
        }
#region " Windows Form Designer generated code "
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Adding itself to the container ties the control's disposal to the container's.
        /// </summary>
        public BlockTreeView(System.ComponentModel.IContainer Container) : this()
        {
            // Required for Windows.Forms Class Composition Designer support
            Container.Add(this);
        }
        public BlockTreeView() : base()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
#endregion
        /// <summary>
        /// Precondition: ImageList must be assigned; when it is null, no DLL is opened, no event
        /// fires and no node is added.
        /// </summary>
        public bool LoadFromPath(string Path)
        {
            if (ImageList != null)
            {
                Module[] Modules;
                Type[] Types;
                BlockTreeNode Node;
                Assembly[] Assemblies;
                // GetFiles throws for a missing folder, and nothing here catches it, so the
                // exception reaches the caller.
                Assemblies = GetAssemblies(new System.IO.DirectoryInfo(Path));

                // Release is the minimum level unless the configuration names another one.
                RALDAREN.RevisionLevel RevLevel = RALDAREN.RevisionLevel.Release;
                if (RALDAREN.App.Ini.Loaded)
                {
                    RALDAREN.App.IniObjectList RevLevelList = RALDAREN.App.Ini.Config.ConfigObjectList("component_list");
                    if ((RevLevelList != null))
                    {
                        if (((RALDAREN.App.IniElement)RevLevelList).SourceElement.HasAttribute("rev_level"))
                        {
                            // Enum.Parse matches member names case-sensitively and throws for an
                            // unknown name; this sits outside any catch, so a bad rev_level aborts
                            // the whole load.
                            RevLevel = (RALDAREN.RevisionLevel)Enum.Parse(typeof(RALDAREN.RevisionLevel), ((RALDAREN.App.IniElement)RevLevelList).SourceElement.GetAttribute("rev_level"));
                        }
                    }
                }

                for (long i = 0; i <= Assemblies.Length - 1; i++)
                {
                    if (AssemblyParsingEvent != null)
                    {
                        AssemblyParsingEvent(this, new AssemblyLoadEventArgs(Assemblies[Convert.ToInt32(i)]));
                    }
                    // A failure from GetModules skips just this assembly; events already raised
                    // for it stay raised.
                    try
                    {
                        Modules = Assemblies[Convert.ToInt32(i)].GetModules();
                        for (long j = 0; j <= Modules.Length - 1; j++)
                        {
                            // Any exception while scanning a module, including one thrown while
                            // building a node, drops the rest of that module's types but keeps the
                            // nodes already added.
                            try
                            {
                                Types = Modules[Convert.ToInt32(j)].GetTypes();
                                for (long k = 0; k <= Types.Length - 1; k++)
                                {
                                    // IsSubclassOf is false for BaseBlock itself, so only derived
                                    // types qualify; the non-short-circuit & evaluates the
                                    // attribute check for every type.
                                    if ((Types[Convert.ToInt32(k)].IsSubclassOf(typeof(BaseBlock)))
                                        & Attribute.IsDefined(Types[Convert.ToInt32(k)], typeof(RALDAREN.DisplayInfoAttribute)))
                                    {
                                        bool ToLoad;
                                        ToLoad = true;
                                        // Only the first DisplayInfo attribute supplies the name,
                                        // description and category.
                                        RALDAREN.DisplayInfoAttribute[] DisplayInfo = (RALDAREN.DisplayInfoAttribute[])System.Attribute.GetCustomAttributes(Types[Convert.ToInt32(k)], typeof(RALDAREN.DisplayInfoAttribute));
                                        // A block with a null Category gets no node and raises no
                                        // component events.
                                        if (!(DisplayInfo[0].Category == null))
                                        {
                                            RALDAREN.RevisionAttribute RevAttr = (RALDAREN.RevisionAttribute)System.Attribute.GetCustomAttribute(Types[Convert.ToInt32(k)], typeof(RALDAREN.RevisionAttribute));
                                            if (RevAttr != null)
                                            {
                                                // A block whose RevisionLevel value is below the
                                                // configured level is skipped; a block without a
                                                // RevisionAttribute keeps ToLoad true and is always
                                                // shown.
                                                ToLoad = RevAttr.RevisionLevel >= RevLevel;
                                            }

                                            if (ToLoad)
                                            {
                                                if (ComponentLoadingEvent != null)
                                                {
                                                    ComponentLoadingEvent(this, new ComponentInfoEventArgs(DisplayInfo[0]));
                                                }
                                                Node = new BlockTreeNode();
                                                // Category may be a nested path, e.g. "Math\Trig"
                                                // with the default backslash separator, which reuses
                                                // or creates a Math node and a Trig node under it.
                                                var tNode = FindOrAdd(Nodes, DisplayInfo[0].Category);
                                                var ToolboxBitmap = new ToolboxBitmapAttribute(Types[Convert.ToInt32(k)]);
                                                // Each node gets its own appended image, so
                                                // ImageIndex is the last index just after the Add.
                                                // The list grows by one image per loaded block and
                                                // is never cleared here.
                                                // Mono has no default toolbox image and throws for a block
                                                // without one; a blank image stands in for it.
                                                Image ToolboxImage;
                                                // Only ArgumentNullException is handled here; any
                                                // other failure falls to the module's catch and ends
                                                // that module's scan.
                                                try { ToolboxImage = ToolboxBitmap.GetImage(Types[Convert.ToInt32(k)], true); }
                                                catch (ArgumentNullException) { ToolboxImage = new Bitmap(32, 32); }
                                                ImageList.Images.Add(ToolboxImage);
                                                Node.ImageIndex = ImageList.Images.Count - 1;
                                                Node.SelectedImageIndex = Node.ImageIndex;
                                                Node.Text = DisplayInfo[0].Name;
                                                Node.ToolTipText = DisplayInfo[0].Description;
                                                // The full assembly and type names let the node by
                                                // itself identify which block type it stands for.
                                                Node.AssemblyName = Assemblies[Convert.ToInt32(i)].FullName;
                                                Node.TypeName = Types[Convert.ToInt32(k)].FullName;
                                                tNode.Nodes.Add(Node);
                                                if (ComponentLoadedEvent != null)
                                                {
                                                    ComponentLoadedEvent(this, new ComponentInfoEventArgs(DisplayInfo[0]));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the assemblies that loaded, in file order; a file that fails to load is skipped
        /// without a trace, and a folder with no DLLs gives an empty array.
        /// </summary>
        private Assembly[] GetAssemblies(DirectoryInfo DirInfo)
        {
            FileInfo[] FileList;
            Assembly Assembly;
            Assembly[] Assemblies;

            FileList = DirInfo.GetFiles("*.dll");
            // Starting empty and growing by one per successful load means failed files leave no
            // null gaps.
            Assemblies = (Assembly[])Array.CreateInstance(typeof(Assembly), 0);
            if ((FileList.Length != 0))
            {
                for (int i = 0; i <= FileList.Length - 1; i++)
                {
                    try
                    {
                        // The control's own DLL is excluded by a case-insensitive name match, so
                        // its types are never scanned.
                        if (FileList[i].Name.ToUpper() != "BASEBLOCKCONTROLS.DLL")
                        {
                            if (AssemblyLoadingEvent != null)
                            {
                                AssemblyLoadingEvent(this, new StringEventArgs(FileList[i].Name));
                            }
                            Assembly = System.Reflection.Assembly.LoadFrom(FileList[i].FullName);
                            if (AssemblyLoadedEvent != null)
                            {
                                AssemblyLoadedEvent(this, new AssemblyLoadEventArgs(Assembly));
                            }
                            Array.Resize(ref Assemblies, Assemblies.Length + 1);
                            Assemblies[Assemblies.Length - 1] = Assembly;
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                }
            }
            return Assemblies;
        }
        /// <summary>
        /// Walks or builds the chain of nodes named by a separator-delimited path, one level per
        /// recursive call, and returns the deepest node.
        /// </summary>
        private TreeNode FindOrAdd(TreeNodeCollection Nodes, string Path)
        {
            string[] paths;
            TreeNode Node = null;

            // Convert.ToChar requires PathSeparator to be exactly one character and throws
            // otherwise.
            paths = Path.Split(Convert.ToChar(PathSeparator));
            if ((paths.Length != 0))
            {
                foreach (TreeNode _Node in Nodes)
                {
                    // Names match case-insensitively, so "math" reuses an existing "Math" node and
                    // the node keeps its original text.
                    if ((_Node.Text.ToUpper() == paths[0].ToUpper()))
                    {
                        Node = _Node;
                        break;
                    }
                }
                if ((Node == null))
                {
                    Node = Nodes.Add(paths[0]);
                }
                if ((paths.Length > 1))
                {
                    // Example: "A\B\C" finds or adds A here, then recurses with "B\C" into A's
                    // children, and so on down to C.
                    return FindOrAdd(Node.Nodes, string.Join(PathSeparator, paths, 1, paths.Length - 1));
                }
                else
                {
                    return Node;
                }
            }
            return new TreeNode();
        }
        /// <summary>
        /// Sorts the top-level nodes as one range; deeper levels are sorted by the recursion.
        /// </summary>
        public void Sort(NodeComparer comparer)
        {
            Sort(this.Nodes, 0, GetNodeCount(false) - 1, comparer);
        }
        /// <summary>
        /// Recursive quicksort over Nodes[StartPos..EndPos]: the pivot starts at StartPos, and i
        /// holds the pivot's current index as swaps move it toward its final slot.
        /// </summary>
        public void Sort(TreeNodeCollection Nodes, int StartPos, int EndPos, NodeComparer comparer)
        {
            if (EndPos - StartPos > 0)
            {
                int i, j, start;
                TreeNode Node;
                TreeNode NextNode;
                i = StartPos;
                j = EndPos;
                start = i + 1;
                do
                {
                    // Scan from the right for a node that sorts before the pivot, then swap it
                    // with the pivot.
                    while (j > i)
                    {
                        if (comparer.Compare(Nodes[j], Nodes[i]) < 0)
                        {
                            Node = Nodes[j];
                            NextNode = Nodes[i];
                            // Swap by removal and reinsertion: the higher index j is removed first
                            // so i stays valid, and inserting at i before j restores both
                            // positions. Example: [A,B,C] with i=0, j=2 becomes [A,B], then [B],
                            // then [C,B], then [C,B,A].
                            Nodes.RemoveAt(j);
                            Nodes.RemoveAt(i);
                            Nodes.Insert(i, Node);
                            Nodes.Insert(j, NextNode);
                            i = j;
                            break;
                        }
                        else
                        {
                            j = j - 1;
                        }
                    }
                    // Then scan from the left for a node that sorts after the pivot and swap the
                    // two, moving the pivot left.
                    while (i > start)
                    {
                        if (comparer.Compare(Nodes[start], Nodes[i]) > 0)
                        {
                            Node = Nodes[i];
                            NextNode = Nodes[start];
                            Nodes.RemoveAt(i);
                            Nodes.RemoveAt(start);
                            Nodes.Insert(start, Node);
                            Nodes.Insert(i, NextNode);
                            i = start;
                            break;
                        }
                        else
                        {
                            start = start + 1;
                        }
                    }
                } while (j > start);
                // Recurse on each side of the pivot, then sort the pivot's own children.
                Sort(Nodes, StartPos, i - 1, comparer);
                Sort(Nodes, i + 1, EndPos, comparer);
                if (Nodes[i].GetNodeCount(false) > 1)
                {
                    Sort(Nodes[i].Nodes, 0, Nodes[i].GetNodeCount(false) - 1, comparer);
                }
            }
            else
            {
                // A range of one node or none: only that node's children are sorted. When an empty
                // range has StartPos past the end, the index exception is swallowed.
                try
                {
                    if ((Nodes[StartPos].GetNodeCount(false) > 1))
                    {
                        Sort(Nodes[StartPos].Nodes, 0, Nodes[StartPos].GetNodeCount(false) - 1, comparer);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
