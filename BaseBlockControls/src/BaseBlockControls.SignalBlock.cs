/*
 * Declares a handler signature that takes a sender and plain EventArgs.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CustomDrawing;

namespace BaseBlockControls
{
    public delegate void UsbEventHandler(object sender, EventArgs e);
}
