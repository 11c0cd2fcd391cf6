using System;
using System.Threading;

namespace RALDAREN.Scripting
{
  /// <summary>
  /// Serves script requests to a handler. Requests are handed to the handler through the
  /// SynchronizationContext of the thread that called Activate (the UI thread of the program),
  /// or on the serving thread where that thread has none.
  /// </summary>
  public abstract class ScriptServerBase
  {
    private IScriptCommandHandler _handler;
    private SynchronizationContext _context;
    private bool _active;

    protected ScriptServerBase(IScriptCommandHandler handler)
    {
      _handler = handler;
    }

    public bool IsActive
    {
      get { return _active; }
    }

    /// <summary>
    /// Starts serving; false when already active or the server cannot start.
    /// </summary>
    public bool Activate()
    {
      if (_active)
        return false;
      _context = SynchronizationContext.Current;
      try
      {
        Start();
      }
      catch (Exception)
      {
        return false;
      }
      _active = true;
      return true;
    }

    /// <summary>
    /// Stops serving and drops the connections; false when not active.
    /// </summary>
    public bool Deactivate()
    {
      if (!_active)
        return false;
      _active = false;
      Stop();
      return true;
    }

    protected abstract void Start();

    protected abstract void Stop();

    protected string HandleCommand(string command)
    {
      if (_context == null)
        return _handler.HandleCommand(command);
      string reply = null;
      _context.Send(delegate { reply = _handler.HandleCommand(command); }, null);
      return reply;
    }
  }
}
