// Stand-in for BestHTTP 1.x's WebSocket and its event delegates (BestHTTP, a Unity asset, not
// available here): a client on System.Net.WebSockets. The opening handshake (RFC 6455 4.1) is done
// here over a TcpClient, because Mono 6.8's ClientWebSocket checks Sec-WebSocket-Accept against a
// wrong GUID and so refuses every server; the frames are then read and written by
// System.Net.WebSockets.WebSocket.CreateClientWebSocket on the same stream. One worker thread per
// socket connects and then reads, so the events arrive one after another on that thread: OnOpen,
// then OnMessage (text) / OnBinary (binary) for each whole message, then OnClosed when the server
// closes (or answers Close), or one error (OnError, or OnErrorDesc when no OnError is set).
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public sealed class WebSocket
    {
        private const string AcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC11B85";
        private const int BufferSize = 16384;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

        private readonly Uri _uri;
        private readonly object _sendLock = new object();
        private TcpClient _tcp;
        private volatile System.Net.WebSockets.WebSocket _socket;
        private volatile bool _closing;

        public WebSocket(Uri uri)
        {
            _uri = uri;
            InternalRequest = new HTTPRequest(uri);
        }

        // The upgrade request: ConnectTimeout bounds the TCP connect, Timeout the handshake.
        public HTTPRequest InternalRequest { get; private set; }

        public bool IsOpen
        {
            get
            {
                System.Net.WebSockets.WebSocket socket = _socket;
                return socket != null && socket.State == WebSocketState.Open;
            }
        }

        public void Open()
        {
            if (_tcp != null)
            {
                return;
            }
            _tcp = new TcpClient();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "WebSocket " + _uri;
            thread.Start();
        }

        // Sends one binary message; a failed send shows up as the reading thread's error.
        public void Send(byte[] buffer)
        {
            System.Net.WebSockets.WebSocket socket = _socket;
            if (socket == null || socket.State != WebSocketState.Open)
            {
                return;
            }
            lock (_sendLock)
            {
                try
                {
                    socket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
                }
                catch (Exception)
                {
                }
            }
        }

        // Starts the closing handshake; OnClosed follows when the server answers. A socket still
        // connecting is cut off and reports OnClosed as well.
        public void Close()
        {
            if (_tcp == null || _closing)
            {
                return;
            }
            _closing = true;
            System.Net.WebSockets.WebSocket socket = _socket;
            if (socket != null && socket.State == WebSocketState.Open)
            {
                lock (_sendLock)
                {
                    try
                    {
                        socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            _tcp.Close();
        }

        private void Run()
        {
            System.Net.WebSockets.WebSocket socket;
            try
            {
                socket = Connect();
            }
            catch (Exception e)
            {
                Finish(e, 0, null);
                return;
            }
            _socket = socket;
            if (_closing)
            {
                Finish(null, 1000, "Closed");
                return;
            }
            if (OnOpen != null)
            {
                // OnOpen runs on this socket's own thread, and so do OnMessage, OnBinary, OnClosed
                // and the error events after it. BestHTTP instead calls its WebSocket events from
                // Unity's main thread.
                OnOpen(this);
            }

            byte[] chunk = new byte[BufferSize];
            MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result;
                try
                {
                    result = socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    Finish(e, 0, null);
                    return;
                }
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    if (socket.State == WebSocketState.CloseReceived)
                    {
                        // The server closed first: answer its close frame.
                        lock (_sendLock)
                        {
                            try
                            {
                                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    ushort code = (ushort)(result.CloseStatus.HasValue ? (int)result.CloseStatus.Value : 1005);
                    Finish(null, code, result.CloseStatusDescription ?? string.Empty);
                    return;
                }
                message.Write(chunk, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }
                byte[] data = message.ToArray();
                message.SetLength(0);
                if (result.MessageType == WebSocketMessageType.Text)
                {
                    if (OnMessage != null)
                    {
                        OnMessage(this, Encoding.UTF8.GetString(data));
                    }
                }
                else if (OnBinary != null)
                {
                    OnBinary(this, data);
                }
            }
        }

        // Connects, upgrades the connection and gives the framed socket on it.
        private System.Net.WebSockets.WebSocket Connect()
        {
            bool secure = _uri.Scheme == "wss";
            Task connect = _tcp.ConnectAsync(_uri.DnsSafeHost, _uri.Port);
            if (Task.WaitAny(new Task[] { connect }, InternalRequest.ConnectTimeout) < 0)
            {
                throw new TimeoutException("WebSocket connect timed out: " + _uri);
            }
            connect.GetAwaiter().GetResult();
            Stream stream = _tcp.GetStream();
            if (secure)
            {
                SslStream ssl = new SslStream(stream);
                ssl.AuthenticateAsClient(_uri.DnsSafeHost);
                stream = ssl;
            }
            stream.ReadTimeout = (int)InternalRequest.Timeout.TotalMilliseconds;

            string key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            string request = "GET " + _uri.PathAndQuery + " HTTP/1.1\r\n" +
                "Host: " + _uri.Authority + "\r\n" +
                "Upgrade: websocket\r\n" +
                "Connection: Upgrade\r\n" +
                "Sec-WebSocket-Key: " + key + "\r\n" +
                "Sec-WebSocket-Version: 13\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(request);
            stream.Write(bytes, 0, bytes.Length);

            string[] lines = ReadHead(stream).Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] status = lines[0].Split(' ');
            if (status.Length < 2 || status[1] != "101")
            {
                throw new WebException("WebSocket upgrade refused: " + lines[0]);
            }
            string accept = null;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), "Sec-WebSocket-Accept", StringComparison.OrdinalIgnoreCase))
                {
                    accept = line.Substring(colon + 1).Trim();
                }
            }
            string expected;
            using (SHA1 sha1 = SHA1.Create())
            {
                expected = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + AcceptGuid)));
            }
            if (accept != expected)
            {
                throw new WebException("WebSocket upgrade failed, bad Sec-WebSocket-Accept: " + accept);
            }
            stream.ReadTimeout = System.Threading.Timeout.Infinite;
            return System.Net.WebSockets.WebSocket.CreateClientWebSocket(stream, null, BufferSize, BufferSize,
                TimeSpan.Zero, false, new ArraySegment<byte>(new byte[BufferSize * 2 + 256]));
        }

        // Reads the response head up to its blank line, byte by byte so no frame byte is taken.
        private static string ReadHead(Stream stream)
        {
            MemoryStream head = new MemoryStream();
            while (head.Length < 8192)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new WebException("WebSocket upgrade failed: connection closed");
                }
                head.WriteByte((byte)b);
                byte[] data = head.GetBuffer();
                long n = head.Length;
                if (n >= 4 && data[n - 4] == '\r' && data[n - 3] == '\n' && data[n - 2] == '\r' && data[n - 1] == '\n')
                {
                    return Encoding.ASCII.GetString(data, 0, (int)n - 4);
                }
            }
            throw new WebException("WebSocket upgrade failed: response head too long");
        }

        // Ends the socket with exactly one event: closed (also after Close() cut it off) or error.
        private void Finish(Exception error, ushort code, string reason)
        {
            System.Net.WebSockets.WebSocket socket = _socket;
            if (socket != null)
            {
                socket.Dispose();
            }
            _tcp.Close();
            if (error == null || _closing)
            {
                if (OnClosed != null)
                {
                    OnClosed(this, error == null ? code : (ushort)1000, reason ?? "Closed");
                }
            }
            else if (OnError != null)
            {
                OnError(this, error);
            }
            else if (OnErrorDesc != null)
            {
                OnErrorDesc(this, error.Message);
            }
        }
    }
}
