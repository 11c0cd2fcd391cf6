/*
 * Hosts MDI child forms, tool forms that float or dock, and a top button bar, fbTop. A child added
 * through AddChildForm has its closing, closed, deactivate, settings and undo/redo events routed
 * back here and re-raised as the container's own events. While a child is active, its tool buttons
 * sit in fbTop. Tool forms are kept in mToolForms; when docked, they are placed in MDIToolbar
 * panels held in mToolbars, and a side's panel is reused until it reports Full. Undo and Redo move
 * actions between the active child's two stacks, and empty virtual hooks let derived forms update
 * their menus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
    public class MDIContainerForm : Form
    {
        #region Constants
            private const int DEFAULT_TOOL_BUTTON_SIZE = 24;
            /// <summary>
            /// Multiplying before dividing keeps the integer math exact: 24 * 2 / 3 = 48 / 3 = 16
            /// pixels. This is the widest gap between the mouse and a container edge that still
            /// snaps a dock preview to that edge.
            /// </summary>
            private const int ULTIMATE_SNAP_DISTANCE = DEFAULT_TOOL_BUTTON_SIZE * 2 / 3;
        #endregion

        #region Local Variables
            private Rectangle mInnerRect;
            //
            private MDIChildFormAddedEventHandler MDIChildFormAddedEvent;
            /// <summary>
            /// This field and its neighbours back the four public events. Each stays null until a
            /// handler subscribes, so every On... raiser checks for null before invoking.
            /// </summary>
            private MDIChildFormClosedEventHandler MDIChildFormClosedEvent;
            private MDIChildFormClosingEventHandler MDIChildFormClosingEvent;
            private MDIChildFormSettingsChangedEventHandler MDIChildFormSettingsChangedEvent;
            //
            private MDIToolFormsCollection mToolForms;
                //
                // contains references to MDIToolForm objects
            private MDIToolbarsCollection mToolbars;
                //
                // contains references to MDIToolbar objects
            //
            protected internal StatusStrip sbMain;
            /// <summary>
            /// Docked along the top. OnMdiChildActivate adds the active child's tool buttons here,
            /// and ChildForm_Deactivate takes them out again. While the bar is shown, its height is
            /// excluded from the dock preview area.
            /// </summary>
            protected internal FlatBar fbTop;
            /// <summary>
            /// Handed to every MDIToolbar that AddToolbar creates; it is disposed only on an
            /// explicit Dispose, not from the finalizer.
            /// </summary>
            private System.ComponentModel.Container components;
        #endregion

        #region Delegates
            public delegate void MDIChildFormAddedEventHandler(object sender, MDIChildFormEventArgs e);
            /// <summary>
            /// Explicit accessors keep the handlers in the private field so OnMDIChildFormAdded can
            /// invoke it. AddToolForm subscribes each tool form here.
            /// </summary>
            public event MDIChildFormAddedEventHandler MDIChildFormAdded
            {
                add { MDIChildFormAddedEvent += value; }
                remove { MDIChildFormAddedEvent -= value; }
            }
            public delegate void MDIChildFormClosedEventHandler(object sender, MDIChildFormEventArgs e);
            public event MDIChildFormClosedEventHandler MDIChildFormClosed
            {
                add { MDIChildFormClosedEvent += value; }
                remove { MDIChildFormClosedEvent -= value; }
            }
            public delegate void MDIChildFormClosingEventHandler(object sender, MDIChildFormEventArgs e);
            /// <summary>
            /// Raised with an MDIChildFormCancelEventArgs even though the delegate declares the
            /// base type, so a handler that wants to veto must cast e and set Cancel.
            /// </summary>
            public event MDIChildFormClosingEventHandler MDIChildFormClosing
            {
                add { MDIChildFormClosingEvent += value; }
                remove { MDIChildFormClosingEvent -= value; }
            }
            public delegate void MDIChildFormSettingsChangedEventHandler(object sender, MDIChildFormEventArgs e);
            public event MDIChildFormSettingsChangedEventHandler MDIChildFormSettingsChanged
            {
                add { MDIChildFormSettingsChangedEvent += value; }
                remove { MDIChildFormSettingsChangedEvent -= value; }
            }
        #endregion

        #region Construction and Destruction
            public MDIContainerForm()
            {
                InitializeComponent();
                components = new System.ComponentModel.Container();
                //
                // properties
                mToolbars = new MDIToolbarsCollection();
                // Both collections exist before the toolbar events are wired. Every toolbar that
                // AddToolbar later adds therefore passes through Toolbar_Added, and every removal
                // through Toolbar_Removed.
                mToolForms = new MDIToolFormsCollection();
                //
                // event handlers
                mToolbars.ToolbarAdded += this.Toolbar_Added;
                mToolbars.ToolbarRemoved += this.Toolbar_Removed;
            }
        #endregion

            protected override void Dispose(bool disposing)
            {
                if(disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

        #region Windows Forms Designer generated code
            /// <summary>
            /// Do not modify the contents of this method with the code editor.
            /// </summary>
            [System.Diagnostics.DebuggerStepThrough]
            private void InitializeComponent()
            {
                fbTop = new FlatBar();
                sbMain = new StatusStrip();
                this.SuspendLayout();
                //
                // fbTop
                //
                fbTop.Dock = DockStyle.Top;
                fbTop.Location = new System.Drawing.Point(0, 0);
                fbTop.Name = "fbTop";
                fbTop.ShowToolTips = true;
                fbTop.ShowTopBorder = true;
                fbTop.Size = new System.Drawing.Size(720, 32);
                fbTop.TabIndex = 3;
                //
                // sbMain
                //
                sbMain.Location = new System.Drawing.Point(0, 459);
                sbMain.Name = "sbMain";
                sbMain.Size = new System.Drawing.Size(720, 22);
                sbMain.SizingGrip = false;
                sbMain.TabIndex = 1;
                //
                // MDIContainerForm
                //
                AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                ClientSize = new System.Drawing.Size(720, 481);
                Controls.Add(fbTop);
                Controls.Add(sbMain);
                IsMdiContainer = true;
                Name = "MDIContainerForm";
                Text = "(Base Container Form)";
                ResumeLayout(false);
                PerformLayout();
            }

        #endregion

            #region Child Code
                protected MDIChildForm AddChildForm(MDIChildForm frm, FormWindowState WindowState)
                {
                    frm.WindowState = WindowState;
                    return AddChildForm(frm);
                }
                /// <summary>
                /// Sets the MDI parent, wires the child's events, then raises MDIChildFormAdded,
                /// which also reaches each tool form added through AddToolForm. A child given
                /// MdiParent directly gets none of these handlers.
                /// </summary>
                protected MDIChildForm AddChildForm(MDIChildForm frm)
                {
                    frm.MdiParent = this;
                    AddHandlers(frm);
                    // MdiChildren already includes frm at this point. A length of 1 therefore
                    // means the container just went from no children to one.
                    if(MdiChildren.Length == 1)
                    {
                        SetChildMenuEnables(true);
                    }
                    OnMDIChildFormAdded(new MDIChildFormEventArgs(frm));
                    return frm;
                }
                /// <summary>
                /// frm must also implement DataTypes.IUserActionContainer. Otherwise the casts
                /// below throw InvalidCastException after the first three handlers are attached.
                /// </summary>
                private void AddHandlers(MDIChildForm frm)
                {
                    frm.Closed += this.ChildForm_Closed;
                    frm.Closing += this.ChildForm_Closing;
                    frm.Deactivate += this.ChildForm_Deactivate;
                    ((DataTypes.IUserActionContainer)frm).RedoActionAdded += this.ChildForm_RedoActionAdded;
                    ((DataTypes.IUserActionContainer)frm).RedoActionRemoved += this.ChildForm_RedoActionRemoved;
                    frm.SettingsChanged += this.ChildForm_SettingsChanged;
                    ((DataTypes.IUserActionContainer)frm).UndoActionAdded += this.ChildForm_UndoActionAdded;
                    ((DataTypes.IUserActionContainer)frm).UndoActionRemoved += this.ChildForm_UndoActionRemoved;
                }
                protected virtual void OnMDIChildFormAdded(MDIChildFormEventArgs e)
                {
                    if(MDIChildFormAddedEvent != null)
                    {
                        MDIChildFormAddedEvent(this, e);
                    }
                }
                protected virtual void OnMDIChildFormClosed(MDIChildFormEventArgs e)
                {
                    if(MDIChildFormClosedEvent != null)
                    {
                        MDIChildFormClosedEvent(this, e);
                    }
                }
                /// <summary>
                /// All subscribers share one args object, so each can read or overwrite Cancel. The
                /// value left by the last subscriber is what ChildForm_Closing copies back.
                /// </summary>
                protected virtual void OnMDIChildFormClosing(MDIChildFormCancelEventArgs e)
                {
                    if(MDIChildFormClosingEvent != null)
                    {
                        MDIChildFormClosingEvent(this, e);
                    }
                }
                protected virtual void OnMDIChildFormSettingsChanged(MDIChildFormEventArgs e)
                {
                    if(MDIChildFormSettingsChangedEvent != null)
                    {
                        MDIChildFormSettingsChangedEvent(this, e);
                    }
                }
                /// <summary>
                /// Empty hook for derived forms. It is called with true when the first child
                /// arrives, or at load if children exist, and with false when the last child
                /// closes.
                /// </summary>
                protected virtual void SetChildMenuEnables(bool value)
                {
                }
            #endregion
            #region ToolForm Code
                /// <summary>
                /// The overloads chain down to the three-argument form, defaulting first to
                /// floating (DockStyle.None) and then to the form's current Size.
                /// </summary>
                protected MDIToolForm AddToolForm(MDIToolForm frm)
                {
                    return AddToolForm(frm, DockStyle.None);
                }
                protected MDIToolForm AddToolForm(MDIToolForm frm, DockStyle MDIDock)
                {
                    return AddToolForm(frm, MDIDock, frm.Size);
                }
                /// <summary>
                /// The form is stored, owned by this container, and resized before any docking, so
                /// a docked form starts from InitialSize. RemoveToolForm detaches every handler
                /// attached here.
                /// </summary>
                protected MDIToolForm AddToolForm(MDIToolForm frm, DockStyle MDIDock, Size InitialSize)
                {
                    int i = mToolForms.Add(frm);
                    MDIToolForm tool = mToolForms[i];
                    tool.Owner = this;
                    tool.Size = InitialSize;
                    if (MDIDock != DockStyle.None)
                    {
                        // A top-level form cannot be placed inside another control, so TopLevel is
                        // cleared before DockForm puts the form into a toolbar.
                        tool.TopLevel = false;
                        DockForm(mToolForms[i], MDIDock);
                    }
                    //
                    tool.Closed += this.ToolForm_Closed;
                    tool.MDIDockChanged += this.ToolForm_MDIDockChanged;
                    tool.MDIDockChanging += this.ToolForm_MDIDockChanging;
                    tool.MDIDockPreview += this.ToolForm_MDIDockPreview;
                    tool.MDIDockRequest += this.ToolForm_MDIDockRequest;
                    MdiChildActivate += tool.Owner_MdiChildActivate;
                    MDIChildFormAdded += tool.Owner_MdiChildAdded;
                    MDIChildFormClosed += tool.Owner_MdiChildClosed;
                    //
                    return mToolForms[i];
                }
                /// <summary>
                /// Takes the form out of whichever toolbar holds it, then out of mToolForms, then
                /// detaches exactly the handlers AddToolForm attached. ToolForm_Closed calls this
                /// when a tool form closes.
                /// </summary>
                protected void RemoveToolForm(MDIToolForm frm)
                {
                    RemoveForm(frm);
                    mToolForms.Remove(frm);
                    MdiChildActivate -= frm.Owner_MdiChildActivate;
                    MDIChildFormAdded -= frm.Owner_MdiChildAdded;
                    MDIChildFormClosed -= frm.Owner_MdiChildClosed;
                    frm.Closed -= this.ToolForm_Closed;
                    frm.MDIDockChanged -= this.ToolForm_MDIDockChanged;
                    frm.MDIDockChanging -= this.ToolForm_MDIDockChanging;
                    frm.MDIDockPreview -= this.ToolForm_MDIDockPreview;
                    frm.MDIDockRequest -= this.ToolForm_MDIDockRequest;
                }
            #endregion
            #region ToolButton Code
                protected FlatBarButton AddToolButton(FlatBarButton btn)
                {
                    fbTop.Items.Add(btn);
                    return btn;
                }
                protected void RemoveToolButton(FlatBarButton btn)
                {
                    fbTop.Items.Remove(btn);
                }
            #endregion
            #region Overrides
                /// <summary>
                /// Runs before the base OnLoad, so Load handlers already see the child menus
                /// matching whether any children exist.
                /// </summary>
                protected override void OnLoad(EventArgs e)
                {
                    SetChildMenuEnables(MdiChildren.Length != 0);
                    base.OnLoad(e);
                }
                /// <summary>
                /// Children that are not MDIChildForm are ignored. Appending the active child's
                /// buttons here, and removing them on deactivate, keeps only the current child's
                /// buttons on fbTop. The casts require the child to implement
                /// DataTypes.IUserActionContainer.
                /// </summary>
                protected override void OnMdiChildActivate(EventArgs e)
                {
                    if(ActiveMdiChild != null && ActiveMdiChild is MDIChildForm)
                    {
                        FlatBarButton[] btns = ((MDIChildForm)ActiveMdiChild).GetToolButtons();
                        if(btns != null && btns.Length != 0)
                        {
                            fbTop.Items.AddRange(btns);
                        }
                        SetRedoEnabled(true, (DataTypes.IUserActionContainer)ActiveMdiChild);
                        SetUndoEnabled(true, (DataTypes.IUserActionContainer)ActiveMdiChild);
                    }
                    base.OnMdiChildActivate(e);
                }
            #endregion

        #region Event Handling Code
            // ChildForm
            private void ChildForm_Closed(object sender, EventArgs e)
            {
                // A length of 1 is treated as the closing form being the last child, so menus and
                // undo/redo are switched off with a null container. MDIChildFormClosed subscribers
                // run before the form is disposed.
                MDIChildForm frm = (MDIChildForm)sender;
                if(MdiChildren.Length == 1)
                {
                    SetChildMenuEnables(false);
                    SetRedoEnabled(false, null);
                    SetUndoEnabled(false, null);
                }
                OnMDIChildFormClosed(new MDIChildFormEventArgs(frm));
                frm.Dispose();
            }
            /// <summary>
            /// Turns the Windows Forms closing event into MDIChildFormClosing and copies its Cancel
            /// back, so any container subscriber can stop the child from closing.
            /// </summary>
            private void ChildForm_Closing(object sender, CancelEventArgs e)
            {
                MDIChildFormCancelEventArgs args = new MDIChildFormCancelEventArgs((MDIChildForm)sender);
                OnMDIChildFormClosing(args);
                e.Cancel = args.Cancel;
            }
            /// <summary>
            /// Reverses what OnMdiChildActivate added. Removal only matches if GetToolButtons
            /// returns the same button objects each time it is called.
            /// </summary>
            private void ChildForm_Deactivate(object sender, EventArgs e)
            {
                if(sender is MDIChildForm)
                {
                    FlatBarButton[] buttons = ((MDIChildForm)sender).GetToolButtons();
                    if(buttons != null && buttons.Length != 0)
                    {
                        fbTop.Items.RemoveRange(buttons);
                    }
                }
            }
            private void ChildForm_SettingsChanged(object sender, EventArgs e)
            {
                if(sender is MDIChildForm)
                {
                    OnMDIChildFormSettingsChanged(new MDIChildFormEventArgs((MDIChildForm)sender));
                }
            }
            /// <summary>
            /// Changes reported by inactive children are ignored. Adding and removing both pass
            /// true along with the child, so an override can judge from its RedoStack whether redo
            /// applies.
            /// </summary>
            private void ChildForm_RedoActionAdded(object sender, EventArgs e)
            {
                if(sender is MDIChildForm && sender == ActiveMdiChild)
                {
                    SetRedoEnabled(true, (DataTypes.IUserActionContainer)sender);
                }
            }
            private void ChildForm_RedoActionRemoved(object sender, EventArgs e)
            {
                if(sender is MDIChildForm && sender == ActiveMdiChild)
                {
                    SetRedoEnabled(true, (DataTypes.IUserActionContainer)sender);
                }
            }
            /// <summary>
            /// A new undo action ends the redo history: redo is switched off and the child's
            /// RedoStack is emptied.
            /// </summary>
            private void ChildForm_UndoActionAdded(object sender, EventArgs e)
            {
                if(sender is MDIChildForm && sender == ActiveMdiChild)
                {
                    SetUndoEnabled(true, (DataTypes.IUserActionContainer)sender);
                    SetRedoEnabled(false, null);
                    ((DataTypes.IUserActionContainer)sender).RedoStack.Clear();
                }
            }
            private void ChildForm_UndoActionRemoved(object sender, EventArgs e)
            {
                if(sender is MDIChildForm && sender == ActiveMdiChild)
                {
                    SetUndoEnabled(true, (DataTypes.IUserActionContainer)sender);
                }
            }
            //
            // ToolForm
            private void ToolForm_Closed(object sender, EventArgs e)
            {
                MDIToolForm frm = (MDIToolForm)sender;
                RemoveToolForm(frm);
            }
            private void ToolForm_MDIDockChanged(object sender, MDIDockEventArgs e)
            {
            }
            private void ToolForm_MDIDockChanging(object sender, MDIDockCancelEventArgs e)
            {
            }
            /// <summary>
            /// Works out where a dragged tool form would dock and fills e with that edge and the
            /// rectangle to preview. The area r is the client area in screen coordinates, minus the
            /// status strip at the bottom and, while shown, fbTop at the top.
            /// </summary>
            private void ToolForm_MDIDockPreview(object sender, MDIDockPreviewEventArgs e)
            {
                int tbIndex = -1; // toolbar element of mToolbars
                // Starts at 16. Each edge below wins only if it is strictly closer than the best
                // so far, so ties keep the earlier edge in the order Left, Right, Top, Bottom.
                int dist = ULTIMATE_SNAP_DISTANCE;
                // Math.Max keeps the height at zero rather than negative when the client area is
                // shorter than the status strip.
                Rectangle r = new Rectangle(this.PointToScreen(this.ClientRectangle.Location), new Size(ClientRectangle.Width, Math.Max(ClientRectangle.Height - sbMain.Height, 0)));
                if(fbTop.Visible)
                {
                    // Moves the area's top edge down by the top button bar's height while that bar is shown.
                    r.Offset(0, fbTop.Height);
                    // Offset also moved the bottom edge down; shrinking Height by the same amount
                    // puts it back just above the status strip.
                    r.Height = Math.Max(r.Height - fbTop.Height, 0);
                }
                //
                // get dock style
                e.Dock = DockStyle.None;
                // Each test compares one axis only. Take r with Left 100, Right 700, Top 100 and
                // Bottom 500, and the mouse at (110, 105). Left is 10 away and wins, Right (590)
                // fails, Top (5) beats 10 and wins, and Bottom (395) fails, so the result is Top.
                if(Math.Abs(r.Left - e.MousePosition.X) < dist)
                {
                    dist = Math.Abs(r.Left - e.MousePosition.X);
                    e.Dock = DockStyle.Left;
                }
                if(Math.Abs(r.Right - e.MousePosition.X) < dist)
                {
                    dist = Math.Abs(r.Right - e.MousePosition.X);
                    e.Dock = DockStyle.Right;
                }
                if(Math.Abs(r.Top - e.MousePosition.Y) < dist)
                {
                    dist = Math.Abs(r.Top - e.MousePosition.Y);
                    e.Dock = DockStyle.Top;
                }
                if(Math.Abs(r.Bottom - e.MousePosition.Y) < dist)
                {
                    dist = Math.Abs(r.Bottom - e.MousePosition.Y);
                    e.Dock = DockStyle.Bottom;
                }
                //
                if(e.Dock != DockStyle.None)
                {
                    // tbIndex is a toolbar already on that side, or -1. When one exists, its width
                    // or height is reused; otherwise the preview keeps its own e.Width or
                    // e.Height.
                    tbIndex = mToolbars.IndexOf(e.Dock);
                    switch(e.Dock)
                    {
                        case DockStyle.Left:
                            // x = Left
                            // y = Top
                            // width = existing width || preview width
                            // height = available height
                            e.Location = new Point(r.Left, r.Top);
                            if(tbIndex > -1)
                            {
                                e.Size = new Size(mToolbars[tbIndex].Width, r.Height);
                            }
                            else
                            {
                                e.Size = new Size(e.Width, r.Height);
                            }
                            break;
                        case DockStyle.Right:
                            // x = Right - width
                            // y = Top
                            // width = existing width || preview width
                            // height = available height
                            if(tbIndex > -1)
                            {
                                // Right and Bottom anchor at the far edge minus the size. A
                                // 150-pixel toolbar with r.Right at 700 puts the preview at x =
                                // 550.
                                e.Location = new Point(r.Right - mToolbars[tbIndex].Width, r.Top);
                                e.Size = new Size(mToolbars[tbIndex].Width, r.Height);
                            }
                            else
                            {
                                e.Location = new Point(r.Right - e.Width, r.Top);
                                e.Size = new Size(e.Width, r.Height);
                            }
                            break;
                        case DockStyle.Top:
                            // x = Left
                            // y = Top
                            // width = available width
                            // height = existing height || preview height
                            e.Location = new Point(r.Left, r.Top);
                            if(tbIndex > -1)
                            {
                                e.Size = new Size(r.Width, mToolbars[tbIndex].Height);
                            }
                            else
                            {
                                e.Size = new Size(r.Width, e.Height);
                            }
                            break;
                        case DockStyle.Bottom:
                            // x = Left
                            // y = Bottom - height
                            // width = available width
                            // height = existing height || preview height
                            if(tbIndex > -1)
                            {
                                e.Location = new Point(r.Left, r.Bottom - mToolbars[tbIndex].Height);
                                e.Size = new Size(r.Width, mToolbars[tbIndex].Height);
                            }
                            else
                            {
                                e.Location = new Point(r.Left, r.Bottom - e.Height);
                                e.Size = new Size(r.Width, e.Height);
                            }
                            break;
                    }
                }
            }
            /// <summary>
            /// Acts only when the requested side differs from the form's MDIDock. A docked form is
            /// first undocked, told its next side, and removed from its toolbar. It is then docked
            /// on the new side, or made top-level again to float.
            /// </summary>
            private void ToolForm_MDIDockRequest(object sender, MDIDockEventArgs e)
            {
                MDIToolForm frm = (MDIToolForm)sender;
                if(frm.MDIDock != e.Dock)
                {
                    if(frm.MDIDock != DockStyle.None)
                    {
                        UndockForm(frm, e.Dock);
                        RemoveForm(frm);
                    }
                    if(e.Dock != DockStyle.None)
                    {
                        if(frm.TopLevel)
                        {
                            frm.TopLevel = false;
                        }
                        DockForm(frm, e.Dock);
                    }
                    else
                    {
                        if(!frm.TopLevel)
                        {
                            frm.TopLevel = true;
                        }
                    }
                }
            }
        #endregion

        #region Changes in mToolbars
            /// <summary>
            /// The toolbar is sized from InnerRectangle before its Dock is set. Add returns its
            /// index in mToolbars. Toolbar_Added, subscribed to that collection's ToolbarAdded
            /// event, is what places it among the form's controls.
            /// </summary>
            private int AddToolbar(DockStyle Dock)
            {
                MDIToolbar tb = new MDIToolbar(components);
                //
                tb.SetInitialSize(Dock, this.InnerRectangle);
                tb.Dock = Dock;
                //
                return mToolbars.Add(tb);
            }
            private void RemoveToolbar(MDIToolbar tb)
            {
                mToolbars.Remove(tb);
            }
        #endregion

        #region Changes in mToolbars[].Forms
            /// <summary>
            /// These helpers address a toolbar by its index in mToolbars and a form by its index in
            /// that toolbar's Forms. AddForm returns the index the form was given.
            /// </summary>
            private int AddForm(int tbIndex, MDIToolForm value)
            {
                return mToolbars[tbIndex].Forms.Add(value);

            }
            private void DockForm(int tbIndex, int frmIndex)
            {
                mToolbars[tbIndex].DockForm(frmIndex);
            }
            private void DockForm(int tbIndex, MDIToolForm value)
            {
                DockForm(tbIndex, mToolbars[tbIndex].Forms.IndexOf(value));
            }
            /// <summary>
            /// mToolbars.IndexOf(value) finds the toolbar already holding the form. Such a form is
            /// docked there again only when that toolbar's side equals Dock; a hidden toolbar is
            /// shown first.
            /// </summary>
            private void DockForm(MDIToolForm value, DockStyle Dock)
            {
                int index = mToolbars.IndexOf(value);
                if(index > -1) // found
                {
                    if(Dock == mToolbars[index].Dock) // dock matches
                    {
                        if(!mToolbars[index].Visible)
                        {
                            mToolbars[index].Show();
                        }
                        DockForm(index, value);
                        return;
                    }
                }
                else
                {
                    // create a new dock or use another
                    index = mToolbars.IndexOf(Dock);
                    // A new toolbar is made when the side has none or when its toolbar reports
                    // Full, so a second Left toolbar appears once the first is full. A hidden
                    // toolbar that is not full is shown and reused.
                    if(index < 0)
                    {
                        index = AddToolbar(Dock);
                    }
                    else if(mToolbars[index].Full)
                    {
                        index = AddToolbar(Dock);
                    }
                    else if(!mToolbars[index].Visible)
                    {
                        mToolbars[index].Show();
                    }
                    // The form joins the chosen toolbar's Forms and is then docked by the index
                    // that Add returned.
                    DockForm(index, AddForm(index, value));
                }
            }
            /// <summary>
            /// This and ShowForm act on the whole toolbar holding the form, not only the form. A
            /// form in no toolbar is left alone.
            /// </summary>
            private void HideForm(MDIToolForm value)
            {
                int index = mToolbars.IndexOf(value);
                if(index > -1)
                {
                    mToolbars[index].Hide();
                }
            }
            /// <summary>
            /// Does nothing for a form in no toolbar.
            /// </summary>
            private void RemoveForm(MDIToolForm value)
            {
                int index = mToolbars.IndexOf(value);
                if(index > -1)
                {
                    RemoveForm(index, value);
                }
            }
            private void RemoveForm(int tbIndex, MDIToolForm value)
            {
                mToolbars[tbIndex].Forms.Remove(value);
            }
            private void ShowForm(MDIToolForm value)
            {
                int index = mToolbars.IndexOf(value);
                if(index > -1)
                {
                    mToolbars[index].Show();
                }
            }
            /// <summary>
            /// NextMDIDock is passed on, so the toolbar learns which side the form is moving to.
            /// </summary>
            private void UnDockForm(int tbIndex, int frmIndex, DockStyle NextMDIDock)
            {
                mToolbars[tbIndex].UnDockForm(frmIndex, NextMDIDock);
            }
            private void UnDockForm(int tbIndex, MDIToolForm value, DockStyle NextMDIDock)
            {
                UnDockForm(tbIndex, mToolbars[tbIndex].Forms.IndexOf(value), NextMDIDock);
            }
            private void UndockForm(MDIToolForm value, DockStyle NextMDIDock)
            {
                int index = mToolbars.IndexOf(value);
                if(index > -1)
                {
                    UnDockForm(index, value, NextMDIDock);
                }
            }
        #endregion

        #region Event Handling Code
            // Toolbar
            private void Toolbar_Added(object sender, ToolBarsEventArgs e)
            {
                this.SuspendLayout();
                Controls.Add(e.Toolbar.ToolbarSplitter);
                Controls.Add(e.Toolbar);
                e.Toolbar.FormAdded += this.ToolForm_Added;
                e.Toolbar.FormRemoved += this.ToolForm_Removed;
                e.Toolbar.FormDocked += this.ToolForm_Docked;
                e.Toolbar.FormUnDocked += this.ToolForm_UnDocked;
                e.Toolbar.FormVisibleChanged += this.ToolForm_VisibleChanged;
                // Docking runs from the end of Controls backwards. Moving sbMain and fbTop to the
                // end makes them dock first, so they keep the outermost bottom and top edges and
                // the toolbars sit inside them.
                Controls.Remove(sbMain);
                Controls.Add(sbMain);
                Controls.Remove(fbTop);
                Controls.Add(fbTop);
                RefreshMenuStrip();
                this.ResumeLayout(true);
            }
            /// <summary>
            /// Refresh after resuming layout repaints the area the removed toolbar and splitter
            /// covered.
            /// </summary>
            private void Toolbar_Removed(object sender, ToolBarsEventArgs e)
            {
                this.SuspendLayout();
                Controls.Remove(e.Toolbar.ToolbarSplitter);
                Controls.Remove(e.Toolbar);
                this.ResumeLayout(true);
                this.Refresh();
            }
            /// <summary>
            /// Empty hook for derived forms, called after each toolbar is added and the bars are
            /// reordered.
            /// </summary>
            protected virtual void RefreshMenuStrip()
            {
            }
            //
            // ToolForm
            private void ToolForm_Added(object sender, MDIToolFormEventArgs e)
            {
            }
            private void ToolForm_Docked(object sender, MDIToolFormEventArgs e)
            {
                if(e.Form.Visible) e.Form.Select(); // forced re-draw to be safe
            }
            /// <summary>
            /// A toolbar left with no forms is hidden rather than removed; DockForm shows it again
            /// when a form docks on that side.
            /// </summary>
            private void ToolForm_Removed(object sender, MDIToolFormEventArgs e)
            {
                if(sender is MDIToolbar)
                {
                    MDIToolbar tb = (MDIToolbar)sender;
                    if(tb.Forms.Count == 0 && tb.Visible)
                    {
                        tb.Hide();
                    }
                }
            }
            /// <summary>
            /// Hidden once none of its docked forms is visible, even if it still holds forms.
            /// </summary>
            private void ToolForm_UnDocked(object sender, MDIToolFormEventArgs e)
            {
                if(sender is MDIToolbar)
                {
                    MDIToolbar tb = (MDIToolbar)sender;
                    if(tb.Forms.GetVisibleDockCount() == 0)
                    {
                        tb.Hide();
                    }
                }
            }
            /// <summary>
            /// A shown toolbar whose docked forms are all hidden is hidden, and a hidden toolbar
            /// with any docked form is shown. A shown toolbar with no docked forms stays shown.
            /// </summary>
            private void ToolForm_VisibleChanged(object sender, MDIToolFormEventArgs e)
            {
                if(sender is MDIToolbar)
                {
                    MDIToolbar tb = (MDIToolbar)sender;
                    if(tb.Visible)
                    {
                        if(tb.Forms.GetVisibleDockCount() == 0 && tb.Forms.GetDockCount() > 0)
                        {
                            tb.Visible = false;
                        }
                    }
                    else
                    {
                        if(tb.Forms.GetDockCount() > 0)
                        {
                            tb.Visible = true;
                        }
                    }
                    if(e.Form.Visible) e.Form.Select(); // forced re-draw to be safe
                }
            }
        #endregion

        #region Helper Code
            public Rectangle InnerRectangle
            {
                get
                {
                    return CalcInnerRect();
                }
            }
            /// <summary>
            /// Only ToolBar, StatusBar and FlatBar controls narrow the rectangle, and Max and Min
            /// keep the innermost edge when bars stack on one side. Take fbTop at top 0 with height
            /// 32, and a Left bar 150 wide, in a 720 x 481 client area. The result is (150, 32,
            /// 570, 449).
            /// </summary>
            private Rectangle CalcInnerRect()
            {
                int left = 0;
                int right = this.ClientRectangle.Right;
                int top = 0;
                int bottom = this.ClientRectangle.Bottom;
                for(int i = 0; i <= this.Controls.Count - 1; i++)
                {
                    if(this.Controls[i] is ToolBar || this.Controls[i] is StatusBar || this.Controls[i] is FlatBar)
                    {
                        Control c = this.Controls[i];
                        if(c.Dock == DockStyle.Left)
                        {
                            left = Math.Max(left, c.Width + c.Left);
                        }
                        else if(c.Dock == DockStyle.Right)
                        {
                            right = Math.Min(right, c.Left);
                        }
                        else if(c.Dock == DockStyle.Top)
                        {
                            top = Math.Max(top, c.Height + c.Top);
                        }
                        else if(c.Dock == DockStyle.Bottom)
                        {
                            bottom = Math.Min(bottom, c.Top);
                        }
                    }
                }
                return new Rectangle(left, top, right - left, bottom - top);
            }
            /// <summary>
            /// The popped action is redone, and it moves to UndoStack only if Redo() returns true.
            /// ChildForm_UndoActionAdded is detached meanwhile, so a push that raises
            /// UndoActionAdded does not clear the redo history.
            /// </summary>
            protected void Redo()
            {
                if(ActiveMdiChild != null && ActiveMdiChild is MDIChildForm)
                {
                    DataTypes.IUserActionContainer child = (DataTypes.IUserActionContainer)ActiveMdiChild;
                    if(child.RedoStack.Count > 0)
                    {
                        DataTypes.IUserAction redoAction = child.RedoStack.Pop();
                        child.UndoActionAdded -= this.ChildForm_UndoActionAdded;
                        if(redoAction.Redo()) // a failed redo is not put back on stack
                        {
                            child.UndoStack.Push(redoAction); // this reverses the flow, Redo
                        }
                        SetUndoEnabled(true, (DataTypes.IUserActionContainer)ActiveMdiChild);
                        child.UndoActionAdded += this.ChildForm_UndoActionAdded;
                    }
                }
            }
            /// <summary>
            /// Mirror of Redo. ChildForm_RedoActionAdded is detached during the push, since
            /// SetRedoEnabled is called directly right after it.
            /// </summary>
            protected void Undo()
            {
                if(ActiveMdiChild != null && ActiveMdiChild is MDIChildForm)
                {
                    DataTypes.IUserActionContainer child = (DataTypes.IUserActionContainer)ActiveMdiChild;
                    if(child.UndoStack.Count > 0)
                    {
                        DataTypes.IUserAction undoAction = child.UndoStack.Pop();
                        child.RedoActionAdded -= this.ChildForm_RedoActionAdded;
                        if(undoAction.Undo()) // a failed undo is not put back on stack
                        {
                            child.RedoStack.Push(undoAction); // this reverses the flow, Undo
                        }
                        SetRedoEnabled(true, (DataTypes.IUserActionContainer)ActiveMdiChild);
                        child.RedoActionAdded += this.ChildForm_RedoActionAdded;
                    }
                }
            }
            /// <summary>
            /// Empty hooks for derived forms. Every call that passes a container passes true, so an
            /// override decides from that container's stacks. False comes only with null: after the
            /// last child closes or, for redo, when new undo work clears the redo stack.
            /// </summary>
            protected virtual void SetRedoEnabled(bool Enabled, DataTypes.IUserActionContainer obj)
            {
            }
            protected virtual void SetUndoEnabled(bool Enabled, DataTypes.IUserActionContainer obj)
            {
            }
        #endregion
    }
}
