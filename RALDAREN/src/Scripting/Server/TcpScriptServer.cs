/*
 * Serves script commands over TCP. Start opens the listener and hands it to a background thread,
 * which accepts clients. Each client gets its own background thread that runs Serve and answers
 * every line through HandleCommand from the base. Open clients are tracked in _clients, so Stop
 * can close them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RALDAREN.Scripting
{
  /// <summary>
  /// Listens on address:port; each connection sends requests of one line (UTF-8, ending in a
  /// line feed) and gets one reply line for each, in order.
  /// </summary>
  public class TcpScriptServer : ScriptServerBase
  {
    private IPAddress _address;
    private int _port;
    private TcpListener _listener;
    /// <summary>
    /// Shared by the accept thread, the client threads and Stop, and locked on itself for every
    /// access.
    /// </summary>
    private List<TcpClient> _clients = new List<TcpClient>();

    public TcpScriptServer(string address, int port, IScriptCommandHandler handler)
      : base(handler)
    {
      // An address that does not parse throws here, at construction.
      _address = IPAddress.Parse(address);
      _port = port;
    }

    protected override void Start()
    {
      _listener = new TcpListener(_address, _port);
      _listener.Start();
      Thread thread = new Thread(Listen);
      // Background threads do not keep the process alive.
      thread.IsBackground = true;
      thread.Start(_listener);
    }

    protected override void Stop()
    {
      // Stopping the listener makes the pending AcceptTcpClient throw, which ends Listen.
      _listener.Stop();
      lock (_clients)
      {
        // Closing a client ends its read, and Serve then finishes through its finally block.
        foreach (TcpClient client in _clients)
          client.Close();
        _clients.Clear();
      }
    }

    private void Listen(object listener)
    {
      try
      {
        while (true)
        {
          TcpClient client = ((TcpListener)listener).AcceptTcpClient();
          lock (_clients)
            _clients.Add(client);
          Thread thread = new Thread(Serve);
          thread.IsBackground = true;
          thread.Start(client);
        }
      }
      catch (Exception)
      {
        // The listener was stopped.
      }
    }

    private void Serve(object obj)
    {
      TcpClient client = (TcpClient)obj;
      try
      {
        // No byte order mark is written in front of the replies.
        Encoding utf8 = new UTF8Encoding(false);
        StreamReader reader = new StreamReader(client.GetStream(), utf8);
        StreamWriter writer = new StreamWriter(client.GetStream(), utf8);
        // Replies end in a bare line feed and are flushed as each one is written.
        writer.NewLine = "\n";
        writer.AutoFlush = true;
        string line;
        // Blank lines get no reply.
        while ((line = reader.ReadLine()) != null)
          if (line.Trim().Length > 0)
            writer.WriteLine(HandleCommand(line));
      }
      catch (Exception)
      {
        // The connection was closed.
      }
      finally
      {
        // Runs on every exit from Serve.
        lock (_clients)
          _clients.Remove(client);
        client.Close();
      }
    }
  }
}
