/*
 * Declares the handler signature for events that carry LogEventArgs.
 */
namespace BaseBlockControls
{
    public delegate void LogEventHandler(object sender, LogEventArgs e);
}
