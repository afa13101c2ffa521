using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Application = System.Windows.Forms.Application;
using Message = MonopolXP.Message;
using General;
using MonopolXP;

/// <summary>
/// A fake game server for one client at a time on 127.0.0.1 (any free port unless given). It frames and decodes
/// messages exactly as CommunicationModule does (a ushort length, then the MessageFactory's coded message).
/// </summary>
internal sealed class LoopbackPeer : IDisposable
{
    private readonly TcpListener m_Listener;
    private readonly MessageFactory m_Factory = new MessageFactory();
    /// <summary>
    /// Filled by the reader thread and drained by Receive on the test thread; the collection makes
    /// that hand-over thread-safe.
    /// </summary>
    private readonly BlockingCollection<Message> m_Received = new BlockingCollection<Message>();
    private readonly ManualResetEvent m_Connected = new ManualResetEvent(false);
    private readonly object m_SendLock = new object();
    private readonly Thread m_Thread;
    private TcpClient m_Client;
    private NetworkStream m_Stream;
    /// <summary>
    /// Volatile so the reader thread sees the flag set by Dispose without a lock.
    /// </summary>
    private volatile bool m_Disposed;

    public LoopbackPeer(int a_Port = 0)
    {
        m_Listener = new TcpListener(IPAddress.Loopback, a_Port);
        m_Listener.Start();
        // With port 0 the system picks a free port, so the port actually bound is read back after
        // Start.
        Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        // A background thread, so a blocked accept or read never keeps the test process alive.
        m_Thread = new Thread(Run) { IsBackground = true, Name = "LoopbackPeer" };
        m_Thread.Start();
    }

    public int Port { get; }

    /// <summary>
    /// The next message of type T that the client sent (messages of other types are skipped), pumping
    /// Application.DoEvents while waiting. Throws TimeoutException when none comes within a_TimeoutMs.
    /// </summary>
    public T Receive<T>(int a_TimeoutMs = 5000) where T : Message
    {
        DateTime l_End = DateTime.UtcNow.AddMilliseconds(a_TimeoutMs);
        while (true)
        {
            Message l_Message;
            // Messages of other types taken here are dropped, not put back, so a later Receive for
            // their type will not see them.
            while (m_Received.TryTake(out l_Message))
            {
                T l_Wanted = l_Message as T;
                if (l_Wanted != null)
                {
                    return l_Wanted;
                }
            }
            if (DateTime.UtcNow > l_End)
            {
                throw new TimeoutException("LoopbackPeer: no " + typeof(T).Name + " from the client within " + a_TimeoutMs + " ms");
            }
            // Pumping lets the form on this thread handle incoming messages while the test waits;
            // a plain blocking wait would stall it.
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>Sends a message to the connected client (waits, pumping, up to 5 s for the client to connect).</summary>
    public void Send(Message a_Message)
    {
        DateTime l_End = DateTime.UtcNow.AddSeconds(5);
        while (!m_Connected.WaitOne(0))
        {
            if (DateTime.UtcNow > l_End)
            {
                throw new TimeoutException("LoopbackPeer: no client connected");
            }
            Application.DoEvents();
            Thread.Sleep(10);
        }

        ByteStream l_Stream = new ByteStream();
        m_Factory.MessageToByteStream(a_Message, l_Stream);
        byte[] l_Bytes = l_Stream.ToArray();
        // Keeps two senders from interleaving their bytes on the stream.
        lock (m_SendLock)
        {
            m_Stream.Write(l_Bytes, 0, l_Bytes.Length);
            m_Stream.Flush();
        }
    }

    /// <summary>Closes the client's connection (the client sees the server drop) but keeps the listener.</summary>
    public void Disconnect()
    {
        if (m_Client != null)
        {
            m_Client.Close();
        }
    }

    private void Run()
    {
        try
        {
            while (!m_Disposed)
            {
                // Accepts again once a connection ends, so the client can reconnect after
                // Disconnect.
                m_Client = m_Listener.AcceptTcpClient();
                m_Client.NoDelay = true;
                m_Stream = m_Client.GetStream();
                m_Connected.Set();
                ReadMessages();
            }
        }
        catch (Exception)
        {
            // the listener was closed
        }
    }

    private void ReadMessages()
    {
        try
        {
            byte[] l_Header = new byte[2];
            while (!m_Disposed)
            {
                if (!ReadExactly(l_Header, 2))
                {
                    return;
                }
                // Little-endian length: header bytes 0x10 0x01 give 16 + 256 = 272 body bytes; at
                // most 65535.
                int l_Size = l_Header[0] | (l_Header[1] << 8);
                byte[] l_Body = new byte[l_Size];
                // A connection that closes mid-frame loses the partial message; Run then goes back
                // to accepting.
                if (!ReadExactly(l_Body, l_Size))
                {
                    return;
                }
                ByteStream l_MessageStream = new ByteStream();
                l_MessageStream.Write(l_Body, 0, l_Size);
                // A frame the factory returns null for is skipped, not queued.
                Message l_Message = m_Factory.ByteStreamToMessage(l_MessageStream);
                if (l_Message != null)
                {
                    m_Received.Add(l_Message);
                }
            }
        }
        catch (Exception)
        {
            // the connection was closed
        }
    }

    private bool ReadExactly(byte[] a_Buffer, int a_Count)
    {
        int l_Read = 0;
        while (l_Read < a_Count)
        {
            int l_Now = m_Stream.Read(a_Buffer, l_Read, a_Count - l_Read);
            // Read returns 0 once the client has closed its end.
            if (l_Now <= 0)
            {
                return false;
            }
            l_Read += l_Now;
        }
        return true;
    }

    public void Dispose()
    {
        m_Disposed = true;
        try
        {
            // Stopping the listener makes a blocked AcceptTcpClient throw, which ends Run.
            m_Listener.Stop();
        }
        catch (Exception)
        {
        }
        if (m_Client != null)
        {
            m_Client.Close();
        }
    }
}
