using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Framework;
using UnityEngine;
using Xunit;

public class SocketTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NetManagerHandsEverySocketEventToLua(bool ws)
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage();
        TestSupport.StartApp();
        LuaManager lua = AppSystem.app.Get<LuaManager>();
        NetManager net = AppSystem.app.Get<NetManager>();
        lua.InvokeString<bool>("States, Buffers = {}, {} " +
            "function Network.OnSocket(state, buffer) States[#States + 1] = state Buffers[#Buffers + 1] = buffer end return true");
        EngineHost.RealTime = true; // the waits below are for other threads: bound them in wall-clock time
        Func<string> states = () => lua.InvokeString<string>("return table.concat(States, ' ')");
        Func<int, string> payload = i => Payload(lua.InvokeString<ByteBuffer>("return Buffers[" + i + "]").ToBytes());

        using (Server server = new Server(ws))
        {
            net.SendConnect(server.Host, server.Port);
            server.Accept();
            byte[] a = Packet("alpha"), b = Packet("bravo"), c = Packet("charlie");
            server.Send(a.Take(7).ToArray());
            server.Send(a.Skip(7).ToArray());
            server.Send(b.Concat(c).ToArray());
            Assert.True(EngineHost.RunUntil(() => states().Length >= 7, 5), states());
            Assert.Equal("1 2 2 2", states());
            Assert.Equal(new[] { "alpha", "bravo", "charlie" }, new[] { payload(2), payload(3), payload(4) });

            byte[] sent = Packet("delta");
            net.SendMessage(new ByteBuffer(sent));
            Assert.Equal(sent, server.Receive(sent.Length));

            server.Close();
            Assert.True(EngineHost.RunUntil(() => states().Length >= 9, 5), states());
            Assert.Equal("1 2 2 2 3", states());
        }
        // A port nobody listens on: the connection fails with an error event.
        net.SendConnect(ws ? "ws://127.0.0.1:" + FreePort() + "/" : "127.0.0.1", FreePort());
        Assert.True(EngineHost.RunUntil(() => states().Length >= 11, 5), states());
        Assert.Equal("1 2 2 2 3 4", states());
        EngineHost.Reset();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ASocketClosedAndReopenedKeepsTheNewConnectionWhenTheOldOneEnds(bool ws)
    {
        List<int> seen = new List<int>();
        Action<int, byte[]> reader = (state, bytes) => { lock (seen) seen.Add(state); };
        ISocket socket = ws ? (ISocket)new Framework.WebSocket(reader) : new TcpSocket(reader);
        Func<int> connects = () => { lock (seen) return seen.Count(s => s == (int)SocketState.Connect); };
        using (Server first = new Server(ws), second = new Server(ws))
        {
            socket.Connect(first.Host, first.Port);
            first.Accept();
            Assert.True(SpinWait.SpinUntil(() => connects() == 1, 5000));
            socket.Close();
            socket.Connect(second.Host, second.Port);
            second.Accept();
            Assert.True(SpinWait.SpinUntil(() => connects() == 2, 5000));
            // The first server drops its end only now: what the old socket reports of it comes late.
            first.Dispose();
            Thread.Sleep(300);
            byte[] sent = Packet("echo");
            socket.Send(sent);
            Assert.Equal(sent, second.Receive(sent.Length));
            // The old socket may report its own close, but no error.
            lock (seen) Assert.DoesNotContain((int)SocketState.Error, seen);
            socket.Close();
        }
    }

    public static IEnumerable<object[]> FramingCases()
    {
        byte[] a = Packet("alpha"), b = Packet("bravo"), c = Packet("charlie");
        var cases = new[]
        {
            // Split inside the first header, then inside a body.
            new { Reads = new IEnumerable<byte>[] { a.Take(2), a.Skip(2).Concat(b.Take(6)), b.Skip(6) }, Events = "alpha bravo" },
            // Coalesced: two whole packets and the start of a third in one read.
            new { Reads = new IEnumerable<byte>[] { a.Concat(b).Concat(c.Take(5)), c.Skip(5) }, Events = "alpha bravo charlie" },
            // Bad header (not 0x59 0x44): that read is dropped, the next packet still arrives.
            new { Reads = new IEnumerable<byte>[] { new byte[] { 0, 9, 0x59, 0x45, 1, 2, 3, 4, 5 }, a }, Events = "alpha" },
            // Oversize: a length above 16384 is an error.
            new { Reads = new IEnumerable<byte>[] { new byte[] { 0x40, 0x01, 0x59, 0x44 } }, Events = "Error" },
        };
        foreach (bool ws in new[] { false, true })
        {
            foreach (var test in cases)
            {
                yield return new object[] { ws, test.Reads.Select(r => r.ToArray()).ToArray(), test.Events };
            }
        }
    }

    [Theory]
    [MemberData(nameof(FramingCases))]
    public void SocketsCutTheStreamIntoWholePackets(bool ws, byte[][] reads, string events)
    {
        List<string> seen = new List<string>();
        Action<int, byte[]> reader = (state, bytes) =>
        {
            lock (seen) seen.Add(state == (int)SocketState.Message ? Payload(bytes) : ((SocketState)state).ToString());
        };
        ISocket socket = ws ? (ISocket)new Framework.WebSocket(reader) : new TcpSocket(reader);
        Func<string> text = () => { lock (seen) return string.Join(" ", seen); };
        using (Server server = new Server(ws))
        {
            socket.Connect(server.Host, server.Port);
            server.Accept();
            foreach (byte[] read in reads)
            {
                server.Send(read);
            }
            string expected = "Connect " + events;
            Assert.True(SpinWait.SpinUntil(() => text().Length >= expected.Length, 5000), text());
            Assert.Equal(expected, text());
            socket.Close();
        }
    }

    // A packet as the wire carries it: total length (2 bytes, network order), 0x59, 0x44, payload.
    static byte[] Packet(string payload)
    {
        byte[] body = Encoding.ASCII.GetBytes(payload);
        int length = body.Length + 4;
        return new byte[] { (byte)(length >> 8), (byte)length, 0x59, 0x44 }.Concat(body).ToArray();
    }

    // The payload of a received packet whose header is whole and right, else "bad packet".
    static string Payload(byte[] packet)
    {
        string payload = Encoding.ASCII.GetString(packet, 4, packet.Length - 4);
        return Packet(payload).SequenceEqual(packet) ? payload : "bad packet";
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The far end on 127.0.0.1: a plain TCP peer, or (ws) a WebSocket server that answers the
    // opening handshake and sends unmasked binary frames. Every wait is bounded by 5 s.
    sealed class Server : IDisposable
    {
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly bool _ws;
        TcpClient _client;
        NetworkStream _stream;

        public Server(bool ws)
        {
            _ws = ws;
            _listener.Start();
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public string Host { get { return _ws ? "ws://127.0.0.1:" + Port + "/" : "127.0.0.1"; } }

        public void Accept()
        {
            var accept = _listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(5000), "no connection");
            _client = accept.Result;
            _client.NoDelay = true;
            _client.ReceiveTimeout = 5000;
            _stream = _client.GetStream();
            if (!_ws)
            {
                return;
            }
            string head = "";
            while (!head.EndsWith("\r\n\r\n"))
            {
                head += (char)Read(1)[0];
            }
            string key = Regex.Match(head, @"Sec-WebSocket-Key: *(\S+)", RegexOptions.IgnoreCase).Groups[1].Value;
            string answer;
            using (SHA1 sha1 = SHA1.Create())
            {
                answer = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC11B85")));
            }
            Write(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n" +
                "Sec-WebSocket-Accept: " + answer + "\r\n\r\n"));
        }

        // One write (TCP) or one binary frame (ws), then a pause so that the client reads it on its own.
        public void Send(byte[] bytes)
        {
            if (_ws)
            {
                Frame(0x82, bytes);
            }
            else
            {
                Write(bytes);
            }
            Thread.Sleep(100);
        }

        // The next bytes from the client: count of them (TCP), or one frame's payload unmasked (ws).
        public byte[] Receive(int count)
        {
            if (!_ws)
            {
                return Read(count);
            }
            byte[] head = Read(2);
            int length = head[1] & 0x7F;
            if (length == 126)
            {
                byte[] extended = Read(2);
                length = extended[0] << 8 | extended[1];
            }
            byte[] mask = Read(4);
            byte[] data = Read(length);
            for (int i = 0; i < length; i++)
            {
                data[i] ^= mask[i % 4];
            }
            return data;
        }

        // Closes from the server's side; over ws with a close frame, whose answer it reads first.
        public void Close()
        {
            if (_ws)
            {
                Frame(0x88, new byte[] { 0x03, 0xE8 });
                Receive(0);
            }
            _client.Close();
        }

        public void Dispose()
        {
            if (_client != null)
            {
                _client.Close();
            }
            _listener.Stop();
        }

        void Frame(byte opcode, byte[] data)
        {
            byte[] head = data.Length < 126 ? new byte[] { opcode, (byte)data.Length }
                : new byte[] { opcode, 126, (byte)(data.Length >> 8), (byte)data.Length };
            Write(head.Concat(data).ToArray());
        }

        void Write(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }

        byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int n = 0; n < count; )
            {
                int read = _stream.Read(data, n, count - n);
                Assert.True(read > 0, "connection closed");
                n += read;
            }
            return data;
        }
    }
}
