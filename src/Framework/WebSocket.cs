/*
 * Carries the same length-prefixed packets as the TCP socket over a BestHTTP WebSocket, reporting
 * state and whole packets to one callback. Connect builds the socket and wires its events. Each
 * binary frame is appended to a shared buffer and split by OnReceive. Close and error events
 * report their state and clear the socket so a later Connect can open a new one, and those events
 * are ignored when they come from a socket other than the current one.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using Extension;
using BestHTTP.WebSocket;
namespace Framework {
    /// <summary>
    /// WebSocket
    /// </summary>
    public class WebSocket : ISocket {
        const int MaxRead = 16384;
        Action<int, byte[]> _reader = null;

        BestHTTP.WebSocket.WebSocket _socket;
        byte[] _buffer;
        int _offset;

        public WebSocket(Action<int, byte[]> reader) {
            _reader = reader;
            _buffer = new byte[MaxRead];
            _offset = 0;
        }

        void CheckIPAddress(string host, out string ip) {
            string[] args = host.Split(new string[] { "&&" }, StringSplitOptions.None);
            // Only the part before "&&" is kept, and it is parsed as a complete URI.
            ip = args[0];
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="host">ip地址</param>
        /// <param name="port">端口</param>
        public void Connect(string host, int port) {
            // While a socket exists, further Connect calls do nothing; Close or a close or error
            // event must clear it first.
            if (_socket != null) {
                return;
            }
            _offset = 0;
            string ip;
            CheckIPAddress(host, out ip);
            Uri uri = new Uri(ip);
            _socket = new BestHTTP.WebSocket.WebSocket(uri);

            // The handlers are set before Open, so events raised while opening reach them.
            _socket.OnOpen = OnConnect;
            _socket.OnMessage = OnMessage;
            _socket.OnBinary = OnBinary;
            _socket.OnClosed = OnClosed;
            _socket.OnError = OnError;
            _socket.OnErrorDesc = OnErrorDesc;

            // The whole request may take 10 seconds, and the connect step 5 seconds.
            _socket.InternalRequest.Timeout = TimeSpan.FromSeconds(10);
            _socket.InternalRequest.ConnectTimeout = TimeSpan.FromSeconds(5);

            _socket.Open();
        }

        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="bytes">字节流</param>
        public void Send(byte[] bytes) {
            if(_socket != null && _socket.IsOpen){
                _socket.Send(bytes);
            }
            else{
                // Sending while the socket is not open reports Error to the callback.
                XDebug.Log("WebSocket Send Error!");
                Read((int)SocketState.Error);
            }
        }

        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="state">状态</param>
        /// <param name="bytes">字节流</param>
        public void Read(int state, byte[] bytes = null) {
            _reader(state, bytes);
        }

        public void Close() {
            if (_socket != null) {
                _socket.Close();
                _socket = null;
            }
        }

        void OnConnect(BestHTTP.WebSocket.WebSocket ws) {
            // A new connection starts with an empty buffer.
            _offset = 0;
            Read((int)SocketState.Connect);
        }

        void OnMessage(BestHTTP.WebSocket.WebSocket ws, string message) {
            // Text frames are only logged; packets arrive as binary frames.
            XDebug.Log(message);
        }

        void OnBinary(BestHTTP.WebSocket.WebSocket ws, byte[] data){
            // A frame that would overflow the buffer is rejected: for example, 10000 bytes with
            // 8000 already buffered exceeds 16384, so the buffer is reset and Error is reported.
            if (data == null || _offset < 0 || data.Length > MaxRead - _offset) {
                XDebug.LogError("WebSocket binary length error:" + (data == null ? 0 : data.Length));
                _offset = 0;
                Read((int)SocketState.Error);
                return;
            }
            // The frame is appended after bytes kept from earlier frames, so one packet may span
            // several frames.
            Array.Copy(data, 0, _buffer, _offset, data.Length);
            OnReceive(_buffer, data.Length);
        }

        void OnClosed(BestHTTP.WebSocket.WebSocket ws, UInt16 code, string message){
            if (_socket != null && ws != _socket) return; // a late event of a socket closed before this one was opened
            XDebug.Log("WebSocket OnClose:" + message);
            Read((int)SocketState.Closed);
            // The socket is cleared after reporting so that Connect can create a new one.
            _socket = null;
        }

        void OnError(BestHTTP.WebSocket.WebSocket ws, Exception ex){
            if (_socket != null && ws != _socket) return;
            if(ex != null){
                XDebug.Log("WebSocket OnError:" + ex.Message);
            }
            Read((int)SocketState.Error);
            _socket = null;
        }

        void OnErrorDesc(BestHTTP.WebSocket.WebSocket ws, string reason){
            if (_socket != null && ws != _socket) return;
            XDebug.Log("WebSocket OnErrorDesc:" + reason);
            Read((int)SocketState.Error);
            _socket = null;
        }

        /// <summary>
        /// Uses the same framing as the TCP socket: complete packets are delivered from the front
        /// of the buffer, and the remainder is moved to index 0 before recursing with length 0.
        /// </summary>
        void OnReceive(byte[] bytes, int length) {
            if (_offset + length < 4) {
                _offset += length;
                return;
            }
            using (MemoryStream stream = new MemoryStream(bytes)) {
                BinaryReader reader = new BinaryReader(stream);
                int packLength = Verify(reader);
                int offset = _offset + length;
                // An oversized length is reported as Error and the buffer is reset, instead of
                // throwing.
                if (packLength > MaxRead) {
                    XDebug.LogError("package error packLength:" + packLength);
                    _offset = 0;
                    Read((int)SocketState.Error);
                    return;
                }
                if (packLength > 0) {
                    if (offset >= packLength) {
                        reader.BaseStream.Position = 0;
                        byte[] byteBuffer = reader.ReadBytes(packLength);
                        Read((int)SocketState.Message, byteBuffer);
                        reader.Close();
                        _offset = offset - packLength;
                        if (_offset > 0) {
                            byte[] buffer = new byte[_offset];
                            Array.Copy(bytes, packLength, buffer, 0, _offset);
                            Array.Copy(buffer, bytes, _offset);
                            OnReceive(bytes, 0);
                        }
                    }
                    else {
                        _offset = offset;
                    }
                }
                else if (packLength < 0) {
                    XDebug.LogError("package error packLength:" + packLength);
                }
            }
        }

        int Verify(BinaryReader reader) {

            // As a ushort, the length stays non-negative, up to 65535.
            ushort packLength = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            byte validateFirst = reader.ReadByte();
            byte validateLast = reader.ReadByte();
            if (validateFirst == 0x59 && validateLast == 0x44) {
                return packLength;
            }
            return 0;
        }
    }
}
