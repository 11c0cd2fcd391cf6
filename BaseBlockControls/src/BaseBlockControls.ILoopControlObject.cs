/*
 * Declares what a loop-control object exposes: start and end signal blocks, search and continue
 * state, a cancellable modify request, and loop-indicator drawing.
 */
using System.Drawing;
using System.ComponentModel;

namespace BaseBlockControls
{
    public interface ILoopControlObject
    {
        event CancelEventHandler RequestLoopModify;

        SignalBlock StartObject { get; set; }
        SignalBlock EndObject { get; set; }

        bool Searching { get; set; }
        bool Continue { get; }

        bool DrawLoopIndicator(Graphics gr);
    }
}
