/*
 * Base for outlines drawn onto a device context by a subclass's Draw, which must be its own
 * inverse: drawing the same shape twice restores the original pixels. To erase a visible outline
 * at its old width or offset, the width and offset setters call Draw, update the field, then call
 * Draw again to paint at the new values. Show, Hide and Visible each toggle the outline with a
 * single Draw call. The parameterless constructor takes the screen DC with GetDC(0), and the
 * finalizer releases it.
 */
using System;
using System.Drawing;
using WindowsAPI = DotNETRoutines.WindowsAPI;

namespace CustomDrawing
{
    public abstract class OutlineBase
    {
        // Fields
        private IntPtr mhDC;
        /// <summary>
        /// Records whether the outline is currently painted, so setters know whether an
        /// erase-and-redraw pair is needed.
        /// </summary>
        private bool mVisible;
        private int mBorderWidth;
        private Point mOffset;
        /// <summary>
        /// Set only by the parameterless constructor; it tells the finalizer that this instance
        /// obtained the DC and must release it.
        /// </summary>
        private bool mUseDesktop;

        // Constructors
        protected OutlineBase(IntPtr hDC)
        {
            // Provide an HDC to view the hidden "drawing target" 
            mhDC = hDC;
            mVisible = false;
            mOffset = new Point(0, 0);
            mBorderWidth = 1;
        }

        /// <summary>
        /// A zero window handle passed to GetDC yields the whole-screen DC, so the outline is drawn
        /// over everything on the desktop.
        /// </summary>
        protected OutlineBase()
            : this(WindowsAPI.Routines.GetDC((IntPtr)0))
        {
            mUseDesktop = true;
        }

        /// <summary>
        /// Releases only a DC this instance acquired; a DC passed in by the caller remains the
        /// caller's to release.
        /// </summary>
        ~OutlineBase()
        {
            if (mUseDesktop)
            {
                WindowsAPI.Routines.ReleaseDC((IntPtr)0, mhDC);
            }
        }

        // Properties

        public int BorderWidth
        {
            // Get or set outline width in pixels
            get
            {
                return mBorderWidth;
            }
            set
            {
                if (mBorderWidth != value)
                {
                    // The first Draw uses the old width and cancels the visible outline; the
                    // second paints it again at the new width.
                    if (mVisible)
                    {
                        Draw();
                        mBorderWidth = value;
                        Draw();
                    }
                    else
                    {
                        mBorderWidth = value;
                    }
                }
            }
        }
        /// <summary>
        /// Subclasses add this offset to their own coordinates when drawing and when computing
        /// bounds.
        /// </summary>
        public Point Offset
        {
            // Fixed x,y coordinates relative to hDC for move and size operations
            get
            {
                return mOffset;
            }
            set
            {
                if (!mOffset.Equals(value))
                {
                    if (Visible)
                    {
                        Draw();
                        mOffset = value;
                        Draw();
                    }
                    else
                    {
                        mOffset = value;
                    }
                }
            }
        }
        public bool Visible
        {
            get
            {
                return mVisible;
            }
            set
            {
                // One Draw toggles the pixels: it paints when the outline becomes visible and
                // erases when it becomes hidden.
                if (mVisible != value)
                {
                    Draw();
                    mVisible = value;
                }
            }
        }
        public IntPtr hDC
        {
            get
            {
                return mhDC;
            }
        }

        // Public methods
        public bool Show()
        {
            // The guard matters because a second Draw while visible would erase the outline
            // instead of showing it.
            if (!mVisible)
            {
                Draw();
                mVisible = true;
            }

            return false;
        }
        public bool Hide()
        {
            if (mVisible)
            {
                Draw();
                mVisible = false;
            }

            return false;
        }
        /// <summary>
        /// Delegates to the subclass with the current width and offset, so the result matches what
        /// Draw would cover.
        /// </summary>
        public Rectangle GetBounds()
        {
            return GetBounds(mBorderWidth, mOffset);
        }

        // Protected methods
        protected void Draw()
        {
            Draw(mhDC, mBorderWidth, mOffset);
        }

        // This is purely overridable
        protected abstract void Draw(IntPtr hDC, int BorderWidth, Point Offset);
        protected abstract Rectangle GetBounds(int BorderWidth, Point Offset);
    }
}
