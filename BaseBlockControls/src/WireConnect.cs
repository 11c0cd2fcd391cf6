using System;
using DataTypes;

namespace BaseBlockControls
{
	/// <summary>
	/// Summary description for WireConnect.
	/// </summary>
    public class WireConnect : UserAction
    {
        /// <summary>
        /// The BlockView
        /// </summary>
        private BlockView mBV;

        /// <summary>
        /// The old input port node to connect
        /// </summary>
        private PortNode mOldInNode;

        /// <summary>
        /// The old output port node to connect
        /// </summary>
        private PortNode mOldOutNode;

        /// <summary>
        /// The new input port node to connect
        /// </summary>
        private PortNode mNewInNode;

        /// <summary>
        /// The new output port node to connect
        /// </summary>
        private PortNode mNewOutNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="WireConnect"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="NewInNode">The new in node.</param>
        /// <param name="NewOutNode">The new out node.</param>
        public WireConnect(BlockView BlockView, PortNode NewInNode, PortNode NewOutNode)
        {
            // Null old nodes mark this as a brand-new connection: redo adds the wire and undo
            // removes it, with no move involved.
            this.mBV = BlockView;
            this.mOldInNode = null;
            this.mOldOutNode = null;
            this.mNewInNode = NewInNode;
            this.mNewOutNode = NewOutNode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WireConnect"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="OldInNode">The old in node.</param>
        /// <param name="OldOutNode">The old out node.</param>
        /// <param name="NewInNode">The new in node.</param>
        /// <param name="NewOutNode">The new out node.</param>
        public WireConnect(BlockView BlockView, PortNode OldInNode, PortNode OldOutNode, PortNode NewInNode, PortNode NewOutNode)
        {
            this.mBV = BlockView;
            this.mOldInNode = OldInNode;
            this.mOldOutNode = OldOutNode;
            this.mNewInNode = NewInNode;
            this.mNewOutNode = NewOutNode;
        }
        #region[Protected Functions]

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Wire Connect";
        }

        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            // If either old node is null the action is treated as an add, even when the other old
            // node was given.
            if (mOldInNode == null || mOldOutNode == null)
                return (this.mBV.AddNewWire(this.mNewInNode, this.mNewOutNode, true) && base.OnRedo(e));
            else
                return (this.mBV.MoveWire(this.mOldInNode, this.mOldOutNode, this.mNewInNode, this.mNewOutNode, true) && base.OnRedo(e));
        }

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            // Undo mirrors redo: it removes a wire that was added, or moves it back from the new
            // nodes to the old ones.
            if (mOldInNode == null || mOldOutNode == null)
                return (this.mBV.RemoveWire(this.mNewInNode, this.mNewOutNode, true) && base.OnUndo(e));
            else
                return (this.mBV.MoveWire(this.mNewInNode, this.mNewOutNode, this.mOldInNode, this.mOldOutNode, true) && base.OnUndo(e));
        }
        #endregion[Functions]
    }

    /// <summary>
    /// Summary description for WireAdd.
    /// </summary>
    public class WireAdd : RefreshAction
    {
        /// <summary>
        /// The BlockView
        /// </summary>
        private BlockView mBV;

        /// <summary>
        /// The wire to add
        /// </summary>
        private Wire mWire;

        /// <summary>
        /// The in PortNode
        /// </summary>
        private PortNode mInNode;

        /// <summary>
        /// The out PortNode
        /// </summary>
        private PortNode mOutNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="WireAdd"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="w">The w.</param>
        /// <param name="InNode">The in node.</param>
        /// <param name="OutNode">The out node.</param>
        public WireAdd(BlockView BlockView, Wire w, PortNode InNode, PortNode OutNode)
            : base(true)
        {
            // base(true) sets the RefreshAction flag that is later passed to AddWire and
            // RemoveWire as base.Refresh.
            mBV = BlockView;
            mWire = w;
            mInNode = InNode;
            mOutNode = OutNode;
        }
        #region[Protected Functions]

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Add Wire";
        }

        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            // The stored Wire object itself is re-added, so redo brings back the same instance and
            // its points.
            return (this.mBV.AddWire(this.mWire, this.mInNode, this.mOutNode, base.Refresh) && base.OnRedo(e));
        }

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            // Removal is looked up by the node pair, not by the Wire instance.
            return (this.mBV.RemoveWire(this.mInNode, this.mOutNode, base.Refresh) && base.OnUndo(e));
        }
        #endregion[Functions]
    }

    /// <summary>
    /// Summary description for WireDelete.
    /// </summary>
    public class WireDelete : RefreshAction
    {
        /// <summary>
        /// The BlockView
        /// </summary>
        private BlockView mBV;

        /// <summary>
        /// The wire to delete
        /// </summary>
        private Wire mWire;

        /// <summary>
        /// The PortNode in
        /// </summary>
        private PortNode mInNode;

        /// <summary>
        /// The PortNode out
        /// </summary>
        private PortNode mOutNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="WireDelete"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="w">The w.</param>
        /// <param name="InNode">The in node.</param>
        /// <param name="OutNode">The out node.</param>
        public WireDelete(BlockView BlockView, Wire w, PortNode InNode, PortNode OutNode)
            : base(true)
        {
            mBV = BlockView;
            mWire = w;
            mInNode = InNode;
            mOutNode = OutNode;
        }
        #region[Protected Functions]

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Delete Wire";
        }

        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            // Deletion is the inverse of WireAdd: redo removes by node pair, and undo re-adds the
            // kept Wire instance.
            return (this.mBV.RemoveWire(this.mInNode, this.mOutNode, base.Refresh) &&
                base.OnRedo(e));
        }

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            return (this.mBV.AddWire(this.mWire, this.mInNode, this.mOutNode, base.Refresh) && base.OnUndo(e));
        }
        #endregion[Functions]
    }

    /// <summary>
    /// Summary description for ObjectAdd
    /// </summary>
    public class ObjectAdd : MultipleAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectAdd"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="Actions">The actions.</param>
        public ObjectAdd(BlockView BlockView, UserActionCollection Actions)
            : base(BlockView, Actions)
        { }

        #region[Protected Functions]        

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Add Object(s)";
        }
        #endregion[Functions]
    }

    /// <summary>
    /// Summary description for ObjectDelete.
    /// </summary>
    public class ObjectDelete : MultipleAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectDelete"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="Actions">The actions.</param>
        public ObjectDelete(BlockView BlockView, UserActionCollection Actions)
            : base(BlockView, Actions)
        { }

        #region[Protected Functions]

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "Delete Object(s)";
        }
        #endregion
    }

    /// <summary>
    /// Summary description for MultipleAction.
    /// </summary>
    public abstract class MultipleAction : UserAction
    {
        /// <summary>
        /// DesignView containing the undo stack with the UserActions
        /// </summary>
        private BlockView mBV;

        /// <summary>
        /// UserActionCollection to pass to BlockView
        /// </summary>
        private UserActionCollection mActions;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleAction"/> class.
        /// </summary>
        /// <param name="BlockView">The BlockView.</param>
        /// <param name="Actions">The actions.</param>
        protected MultipleAction(BlockView BlockView, UserActionCollection Actions)
        {
            // The collection is kept by reference, so later changes to it show up in undo and
            // redo.
            this.mBV = BlockView;
            this.mActions = Actions;
        }

        #region[Protected Functions]

        /// <summary>
        /// Called when [redo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnRedo(EventArgs e)
        {
            // Starts false, so an empty collection reports failure and base.OnRedo never runs.
            bool bSuccess = false;
            for (int i = 0; i <= this.mActions.Count - 1; i++)
            {
                // Stops at the first child that fails; children already redone stay applied and
                // are not rolled back.
                bSuccess = this.mActions[i].Redo();
                if (!bSuccess) break;
            }
            // CleanUp runs whether or not every child succeeded, so the view is tidied even after
            // a partial run.
            this.mBV.CleanUp(true);
            return (bSuccess && base.OnRedo(e));
        }        

        /// <summary>
        /// Called when [undo].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected override bool OnUndo(EventArgs e)
        {
            bool bSuccess = false;
            // Undo walks the children in the same forward order as redo, not in reverse, so
            // children must not depend on being undone last-first.
            for (int i = 0; i <= this.mActions.Count - 1; i++)
            {
                bSuccess = this.mActions[i].Undo();
                if (!bSuccess) break;
            }
            // As in redo, CleanUp runs even after a child failure.
            this.mBV.CleanUp(true);
            return (bSuccess && base.OnUndo(e));
        }
        #endregion[Functions]
    }
}
