/*
 * Checks the CustomForms MDI pieces through small subclasses that expose protected members.
 * LoggedAction records each undo and redo in a shared list, Host exposes adding child and tool
 * forms and Undo/Redo, and Tool raises a dock request as its own UI would. The forms are shown for
 * real because activation and layout need window handles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CustomForms;
using DataTypes;
using Xunit;

namespace VisualAnalog.Tests
{
    // 009 CustomForms: undo/redo of a document, the flat toolbar and tool form docking.
    public class CustomFormsTests
    {
        /// <summary>
        /// Returning true from OnUndo and OnRedo reports success, so the stacks move the action
        /// across.
        /// </summary>
        private class LoggedAction : UserAction
        {
            private readonly string _name;
            private readonly List<string> _log;
            public LoggedAction(string name, List<string> log) { _name = name; _log = log; }
            protected override string GetName() { return _name; }
            protected override bool OnUndo(EventArgs e) { _log.Add("undo " + _name); return true; }
            protected override bool OnRedo(EventArgs e) { _log.Add("redo " + _name); return true; }
        }

        private class Host : MDIContainerForm
        {
            /// <summary>
            /// AddChildForm returns the form it adds, which is shown straight away.
            /// </summary>
            public void Add(MDIChildForm frm) { AddChildForm(frm).Show(); }
            /// <summary>
            /// The 150 × 120 size is why a strip docked left is 150 wide.
            /// </summary>
            public MDIToolForm Dock(MDIToolForm frm, DockStyle dock) { return AddToolForm(frm, dock, new Size(150, 120)); }
            public void DoUndo() { Undo(); }
            public void DoRedo() { Redo(); }
        }

        private class Tool : MDIToolForm
        {
            public void Request(DockStyle dock) { OnMDIDockRequest(new MDIDockEventArgs(dock)); }
        }

        [Fact]
        public void UndoAndRedoMoveActionsBetweenTheActiveDocumentsStacks()
        {
            List<string> log = new List<string>();
            using (Host host = new Host())
            {
                host.Show();
                MDIChildForm doc = new MDIChildForm();
                host.Add(doc);
                // DoEvents lets the MDI activation messages run so that doc becomes
                // ActiveMdiChild, which Undo and Redo act on.
                Application.DoEvents();
                Assert.Same(doc, host.ActiveMdiChild);
                doc.UndoStack.Push(new LoggedAction("a", log));
                doc.UndoStack.Push(new LoggedAction("b", log));
                Assert.True(doc.StateChanged);

                // The undo stack is LIFO: b is undone first, then a; redo then replays a.
                host.DoUndo();
                host.DoUndo();
                host.DoRedo();
                Assert.Equal(new[] { "undo b", "undo a", "redo a" }, log);
                // Redoing does not empty the redo stack; a new action does.
                Assert.Equal(1, doc.UndoStack.Count);
                Assert.Equal(1, doc.RedoStack.Count);
                doc.UndoStack.Push(new LoggedAction("c", log));
                // A new push clears whatever the redo stack held.
                Assert.Equal(0, doc.RedoStack.Count);

                // A document keeps the last five actions.
                for (int i = 0; i < 6; i++)
                    doc.UndoStack.Push(new LoggedAction("x" + i, log));
                // Pushing six onto a stack that holds a and c drops the oldest entries, so five
                // remain with x5 on top.
                Assert.Equal(5, doc.UndoStack.Count);
                Assert.Equal("x5", doc.UndoStack.Peek().Name);
            }
        }

        [Fact]
        public void FlatBarLaysOutVisibleButtonsWithGroupGaps()
        {
            using (Form form = new Form())
            {
                FlatBar bar = new FlatBar();
                bar.ShowTopBorder = true;
                bar.Bounds = new Rectangle(0, 0, 200, 28);
                form.Controls.Add(bar);
                form.Show();
                FlatBarButton[] btns = new FlatBarButton[3];
                for (int i = 0; i < 3; i++)
                    btns[i] = new FlatBarButton { Size = new Size(24, 24) };
                btns[2].BeginGroup = true;
                bar.Items.AddRange(btns);
                // The hidden button takes no space in the layout.
                btns[1].Visible = false;
                bar.PerformLayout();

                Assert.Equal(new Point(4, 3), btns[0].Location);
                // With btns[1] hidden, btns[2] follows btns[0] directly: 36 = 4 + 24 + a group gap
                // of 8 from BeginGroup.
                Assert.Equal(new Point(36, 3), btns[2].Location);
                bar.Items.RemoveRange(new[] { btns[0] });
                // RemoveRange also detaches the control from the bar.
                Assert.Null(btns[0].Parent);
                // Hidden items still keep their place in Items, so after the removal btns[2] is at
                // index 1.
                Assert.Equal(1, bar.Items.IndexOf(btns[2]));
            }
        }

        [Fact]
        public void ToolFormDocksToTheRequestedSideAndFloatsOnRequest()
        {
            using (Host host = new Host())
            {
                host.Show();
                Tool tool = new Tool();
                // Docking wraps the tool in an MDIToolbar strip docked to the requested side.
                host.Dock(tool, DockStyle.Left).Show();
                Control strip = tool.Parent;
                Assert.IsType<MDIToolbar>(strip);
                Assert.Equal(DockStyle.Left, strip.Dock);
                Assert.Equal(150, strip.Width);
                Assert.Equal(DockStyle.Left, tool.MDIDock);

                // DockStyle.None floats the tool as a top-level form, and the strip it left is
                // hidden.
                tool.Request(DockStyle.None);
                Assert.Null(tool.Parent);
                Assert.True(tool.TopLevel);
                Assert.Equal(DockStyle.None, tool.MDIDock);
                Assert.False(strip.Visible);

                // A floating tool can dock again, this time into a bottom strip.
                tool.Request(DockStyle.Bottom);
                Assert.Equal(DockStyle.Bottom, tool.Parent.Dock);
                Assert.Equal(DockStyle.Bottom, tool.MDIDock);
            }
        }
    }
}
