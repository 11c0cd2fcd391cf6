/*
 * Declares gdi32 and user32 entry points for drawing, device contexts, GDI objects, mouse capture,
 * timers and window messages. Handles are typed as IntPtr and colors are passed as int. Most
 * members are direct externs; RegisterWindowMessage is the only managed wrapper. Callers own what
 * they create: objects from CreateBitmap, CreateCompatibleBitmap, CreatePen and the brush
 * functions go back through DeleteObject. Contexts from CreateCompatibleDC go back through
 * DeleteDC, and contexts from GetDC go through ReleaseDC with the same window handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DotNETRoutines.WindowsAPI
{
    public class Routines
    {
        [DllImport("gdi32")]
        public static extern int BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);
        [DllImport("gdi32")]
        public static extern IntPtr CreateBitmap(int nWidth, int nHeight, int nPlanes, int nBitCount, IntPtr lpBits);
        [DllImport("gdi32")]
        public static extern IntPtr CreateBrushIndirect(ref Structures.LOGBRUSH lpLogBrush);
        [DllImport("gdi32")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("gdi32")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32")]
        public static extern IntPtr CreatePatternBrush(IntPtr hBitmap);
        [DllImport("gdi32")]
        public static extern IntPtr CreatePen(int nPenStyle, int nWidth, int crColor);
        [DllImport("gdi32")]
        public static extern IntPtr CreateSolidBrush(int crColor);
        [DllImport("gdi32")]
        public static extern int DeleteDC(IntPtr hdc);
        [DllImport("gdi32")]
        public static extern int DeleteObject(IntPtr hObject);
        [DllImport("gdi32")]
        public static extern int ExtFloodFill(IntPtr hdc, int x, int y, int crColor, int wFillType);
        [DllImport("gdi32")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("gdi32")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);
        [DllImport("gdi32")]
        public static extern int LineTo(IntPtr hdc, int x, int y);
        /// <summary>
        /// lpPoint may be IntPtr.Zero when the previous position is not wanted.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int MoveToEx(IntPtr hdc, int x, int y, IntPtr lpPoint);
        [DllImport("gdi32")]
        public static extern int PatBlt(IntPtr hdc, int x, int y, int nWidth, int nHeight, int dwRop);
        [DllImport("gdi32")]
        public static extern int Rectangle(IntPtr hDC, int X1, int Y1, int X2, int Y2);
        /// <summary>
        /// Returns the object that was previously selected, which GDI expects to be selected back
        /// before the context or the new object is deleted.
        /// </summary>
        [DllImport("gdi32")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);
        [DllImport("gdi32")]
        public static extern int SetBkColor(IntPtr hdc, int crColor);
        [DllImport("gdi32")]
        public static extern int SetBkMode(IntPtr hdc, int nBkMode);
        /// <summary>
        /// lppt receives the previous brush origin.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int SetBrushOrgEx(IntPtr hdc, int nXOrg, int nYOrg, ref Point lppt);
        [DllImport("gdi32")]
        public static extern int SetPixel(IntPtr hdc, int x, int y, int crColor);
        [DllImport("gdi32")]
        public static extern int SetROP2(IntPtr hdc, int nDrawMode);
        [DllImport("user32")]
        public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("user32")]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32")]
        public static extern IntPtr GetFocus();
        [DllImport("user32")]
        public static extern int KillTimer(IntPtr hwnd, int nIDEvent);
        /// <summary>
        /// The A entry point takes an ANSI string, which matches the default string marshalling of
        /// DllImport.
        /// </summary>
        [DllImport("user32", EntryPoint = "RegisterWindowMessageA")]
        private static extern uint RegisterWindowMessageNative(string lpString);
        public static long RegisterWindowMessage(string lpString)
        {
            // The unsigned message id widens to long unchanged, so ids above int.MaxValue stay
            // positive; a result of 0 means registration failed.
            return RegisterWindowMessageNative(lpString);
        }
        [DllImport("user32")]
        public static extern int ReleaseCapture();
        [DllImport("user32")]
        public static extern IntPtr ReleaseDC(IntPtr hwnd, IntPtr hdc);
        [DllImport("user32", EntryPoint = "SendMessageA")]
        public static extern long SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32")]
        public static extern IntPtr SetCapture(IntPtr hwnd);
        /// <summary>
        /// Passing IntPtr.Zero for lpTimerFunc makes the timer post WM_TIMER to hWnd instead of
        /// calling back. The timer runs until KillTimer is called with the same hWnd and nIDEvent.
        /// </summary>
        [DllImport("user32")]
        public static extern int SetTimer(IntPtr hWnd, int nIDEvent, int uElapse, IntPtr lpTimerFunc);
        [DllImport("user32")]
        public static extern int SetWindowPos(IntPtr hwnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        /// <summary>
        /// cbSize in the structure must hold its size in bytes, for example from Marshal.SizeOf,
        /// before the call.
        /// </summary>
        [DllImport("user32")]
        public static extern int TrackMouseEvent(ref Structures.TAGTRACKMOUSEEVENT lpEventTrack);
    }
}
