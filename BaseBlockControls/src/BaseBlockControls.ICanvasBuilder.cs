namespace BaseBlockControls
{
    public interface ICanvasBuilder
    {
        /// <summary>
        /// Read-only flag that callers can query before BuildCanvas.
        /// </summary>
        bool AllowAutoConfig { get;}
        // Summary:
        //     This method draws interface on the canvas which is not a block.
        //
        // Parameters:
        //   canvas:
        //     The blockview to draw the interface on.
        //
        // Returns:
        //     Success or failure of the drawing of all interface.
        bool BuildCanvas(BlockView canvas);
    }
}
