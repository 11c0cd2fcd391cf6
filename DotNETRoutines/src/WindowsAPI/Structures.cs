/*
 * Managed versions of Win32 structures that are passed to the calls in Routines or received with
 * window messages. As C# structs they use sequential layout, so the field order is the native
 * order and must not change.
 */
using System;

namespace DotNETRoutines.WindowsAPI
{
    public class Structures
    {
        public struct LOGBRUSH
        {
            public int lbStyle;
            public int lbColor;
            public int lbHatch;
        }

        public struct NCCALCSIZE_PARAMS
        {
            public Structures.RECT NewBounds;
            public Structures.RECT OldBounds;
            public Structures.RECT OldClient;
            /// <summary>
            /// Points to a native WINDOWPOS, which can be read into the WINDOWPOS declared below
            /// with Marshal.PtrToStructure.
            /// </summary>
            public IntPtr lppos;
        }

        public struct NMHDR
        {
            public int hwndFrom;
            public int idfrom;
            public int code;
        }

        public struct POINTS
        {
            public short x;
            public short y;
        }

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public struct TAGTRACKMOUSEEVENT
        {
            /// <summary>
            /// Must be set to the structure's size before TrackMouseEvent is called.
            /// </summary>
            public int cbSize;
            public int dwFlags;
            public IntPtr hwndTrack;
            public int dwHoverTime;
        }

        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hWndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }
    }
}
