/*
 * Tests the message wire format, the TCP exchange of CommunicationModule over loopback, and the
 * serialization of GameTables. ToWire and FromWire encode and decode through MessageFactory, and a
 * frame is a two-byte little-endian length followed by the body. The socket test plays the server
 * with a TcpListener: it reads frames with ReadExactly and answers with ToWire frames. IndexOf is
 * a plain byte search used to show that chat text is not written as UTF-16.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using General;
using GameTable;
using MonopolXP;
using Xunit;

namespace MoneyPolyTests.Core;

public class NetworkTests
{
    /// <summary>
    /// Returns the whole frame, length bytes included.
    /// </summary>
    private static byte[] ToWire(Message a_Message)
    {
        ByteStream stream = new ByteStream();
        new MessageFactory().MessageToByteStream(a_Message, stream);
        return stream.ToArray();
    }

    // What CommunicationModule does with the bytes that follow the length.
    private static Message FromWire(byte[] a_Wire)
    {
        ByteStream stream = new ByteStream();
        // Only the bytes after the two length bytes are handed to the factory, so a_Wire must hold
        // at least those two bytes.
        stream.Write(a_Wire, 2, a_Wire.Length - 2);
        return new MessageFactory().ByteStreamToMessage(stream);
    }

    [Fact]
    public void MessageFactoryCodesAMessageBothWays()
    {
        ChatMessage chat = new ChatMessage(false, 7, "hello");
        chat.UserID = 5;
        byte[] wire = ToWire(chat);

        // Because << binds tighter than |, this reads the low byte first: bytes 0x2A, 0x00 give a
        // body of 42 bytes.
        Assert.Equal(wire.Length - 2, wire[0] | wire[1] << 8);
        // "hel" as UTF-16LE bytes must not appear anywhere in the frame.
        Assert.Equal(-1, IndexOf(wire, new byte[] { (byte)'h', 0, (byte)'e', 0, (byte)'l', 0 }));
        ChatMessage back = Assert.IsType<ChatMessage>(FromWire(wire));
        Assert.Equal(5, back.UserID);
        Assert.False(back.IsForEveryBody);
        Assert.Equal(7, back.ToUserID);
        Assert.Equal("hello", back.MessageText);

        // Flipping one bit in a middle byte must make decoding give null instead of a wrong
        // message.
        wire[wire.Length / 2] ^= 0x10;
        Assert.Null(FromWire(wire));
    }

    [Fact]
    public void CommunicationModuleSendsItsFirstMessageAndReceives()
    {
        // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint when
        // connecting.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ManualResetEvent received = new ManualResetEvent(false);
        Message receivedMessage = null;
        // The delegate supplies the message the module sends first after connecting, which the
        // server side reads as its first frame.
        CommunicationModule module = new CommunicationModule(new MessageFactory(), () => new ChatMessage(true, 0, "first"));
        // The handler runs on the module's thread, so the event hands the message over to the test
        // thread.
        module.OnMessageReceived += (sender, e) => { receivedMessage = e.Message; received.Set(); };
        try
        {
            module.ConnectToServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false, false);
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                // The timeout makes a missing frame fail the test instead of hanging it.
                stream.ReadTimeout = 5000;
                byte[] header = ReadExactly(stream, 2);
                byte[] body = ReadExactly(stream, header[0] | header[1] << 8);
                byte[] wire = new byte[2 + body.Length];
                // The body is copied at offset 2 because FromWire skips two bytes; the zeroed
                // prefix is never read.
                Array.Copy(body, 0, wire, 2, body.Length);
                Assert.Equal("first", Assert.IsType<ChatMessage>(FromWire(wire)).MessageText);

                byte[] reply = ToWire(new ChatMessage(true, 0, "reply"));
                stream.Write(reply, 0, reply.Length);
                Assert.True(received.WaitOne(5000));
                Assert.Equal("reply", Assert.IsType<ChatMessage>(receivedMessage).MessageText);
            }

            // connecting again while the first connection's threads still run: the new connection receives
            module.ConnectToServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false, false);
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 5000;
                byte[] header = ReadExactly(stream, 2);
                ReadExactly(stream, header[0] | header[1] << 8);
                // Reset clears the signal left by "reply", so the wait below needs a new message.
                received.Reset();
                byte[] again = ToWire(new ChatMessage(true, 0, "again"));
                stream.Write(again, 0, again.Length);
                Assert.True(received.WaitOne(5000));
                Assert.Equal("again", Assert.IsType<ChatMessage>(receivedMessage).MessageText);

                // a handler that answers on the receive thread after the server reset the connection: the module
                // tells of the lost connection
                ManualResetEvent gotBye = new ManualResetEvent(false), reset = new ManualResetEvent(false), lost = new ManualResetEvent(false);
                module.OnServerDisconnect += (sender, e) => lost.Set();
                // This second handler is added to the first, so both run for "bye"; it holds the
                // receive thread until the server side has reset the connection.
                module.OnMessageReceived += (sender, e) =>
                {
                    gotBye.Set();
                    if (reset.WaitOne(5000))
                    {
                        // This send runs after the reset, on a connection the peer has already
                        // dropped.
                        module.SendMessage(new ChatMessage(true, 0, "answer"));
                    }
                };
                byte[] bye = ToWire(new ChatMessage(true, 0, "bye"));
                stream.Write(bye, 0, bye.Length);
                Assert.True(gotBye.WaitOne(5000));
                // Lingering with a zero timeout makes Close send a TCP reset instead of an orderly
                // shutdown.
                client.LingerState = new LingerOption(true, 0);
                client.Close();
                // The pause gives the reset time to reach the module before the handler sends.
                Thread.Sleep(200);
                reset.Set();
                Assert.True(lost.WaitOne(5000));
            }
        }
        finally
        {
            // Runs even when an assertion fails, so the module's threads and the listening port
            // are released.
            module.UnInitialize();
            listener.Stop();
        }
    }

    [Fact]
    public void GameTablesRoundTrip()
    {
        IPEndPoint endPoint = new IPEndPoint(IPAddress.Loopback, 8001);
        GameTables tables = new GameTables();
        tables.AddGame(new GameTable.GameTable(3, 4, new List<int> { 11, 12 }, new List<string> { "Ann", "Bob" },
            new List<int> { 1, 2 }, false, true, endPoint));
        GameTable.GameTable started = new GameTable.GameTable(4, 4, new List<int> { 13 }, new List<string> { "Carl" },
            new List<int> { 3 }, true, false, endPoint);
        // Starting 30 seconds in the past makes the decoded Time fall in the range 30 to 40.
        started.StartedTime = DateTime.Now.AddSeconds(-30);
        tables.AddGame(started);
        // A table without players; the assertions below expect it to be absent after the round
        // trip.
        tables.AddGame(new GameTable.GameTable(5, 4, new List<int>(), new List<string>(), new List<int>(), false, false, endPoint));

        // The lobby sends the list without the players' PKs (names in windows-1255), the server with them.
        foreach (bool withPlayerPKs in new[] { true, false })
        {
            ByteStream stream = new ByteStream();
            tables.ToBuffer(stream, withPlayerPKs, 10);
            // Reading starts at byte 2; the test treats the first two bytes as outside what
            // FromBuffer parses.
            stream.Position = 2;
            GameTables back = new GameTables();
            back.FromBuffer(stream, withPlayerPKs);

            Assert.Equal(2, back.Count);
            Assert.False(back.ContainsKey(5));
            Assert.Equal(new[] { "Ann", "Bob" }, back[3].PlayersNames);
            // When the PKs are left out, every PK comes back as 0.
            Assert.Equal(withPlayerPKs ? new[] { 11, 12 } : new[] { 0, 0 }, back[3].PlayersPKs);
            Assert.Equal(new[] { 1, 2 }, back[3].PlayerPictureIDs);
            Assert.True(back[3].RankedGame);
            Assert.False(back[3].IsStarted);
            Assert.Equal(endPoint, back[3].IPEndPoint);
            Assert.True(back[4].IsStarted);
            Assert.InRange(back[4].Time, 30, 40);
        }
    }

    private static byte[] ReadExactly(NetworkStream a_Stream, int a_Count)
    {
        byte[] buffer = new byte[a_Count];
        // Read may return fewer bytes than asked for, so the loop continues until a_Count bytes
        // are in; a return of 0 means the peer closed, which fails the test.
        for (int read = 0; read < a_Count;)
        {
            int n = a_Stream.Read(buffer, read, a_Count - read);
            Assert.True(n > 0);
            read += n;
        }
        return buffer;
    }

    private static int IndexOf(byte[] a_Data, byte[] a_Part)
    {
        // Stopping at i + a_Part.Length <= a_Data.Length keeps a_Data[i + j] in range; an empty
        // a_Part matches at 0.
        for (int i = 0; i + a_Part.Length <= a_Data.Length; i++)
        {
            int j = 0;
            while (j < a_Part.Length && a_Data[i + j] == a_Part[j])
            {
                j++;
            }
            if (j == a_Part.Length)
            {
                return i;
            }
        }
        return -1;
    }
}
