/*
 * Splits a TCP byte stream into packets and reports socket state and whole packets to one
 * callback. Connect starts an asynchronous connect, and OnConnect reports Connect and starts
 * reading. Each OnRead appends to a shared buffer and passes it to OnReceive, which cuts out every
 * complete packet and keeps the remainder at the front for the next read. Every async operation
 * carries the TcpClient it was started on, so callbacks from an older socket are ignored.
 */
using UnityEngine;
using Extension;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Framework {

    /// <summary>
    /// tcp Socket
    /// </summary>
    public class TcpSocket : ISocket {

        /// <summary>
        /// Capacity of the receive buffer, and also the largest packet length accepted.
        /// </summary>
        const int MaxRead = 16384;
        Action<int, byte[]> _reader = null;

        NetworkStream _stream;
        TcpClient _socket;
        byte[] _buffer;
        /// <summary>
        /// Count of buffered bytes not yet delivered; the next read writes at this index.
        /// </summary>
        int _offset;

        public TcpSocket(Action<int, byte[]> reader) {
            _reader = reader;
            _buffer = new byte[MaxRead];
            _offset = 0;
        }

        void CheckIPAddress(string host, out string ip, out AddressFamily family) {
            string[] args = host.Split(new string[] { "&&" }, StringSplitOptions.None);
            ip = args[0];
            family = AddressFamily.InterNetwork;
            if (args.Length > 1 && args[1] == "ipv6") {
                family = AddressFamily.InterNetworkV6;
            }
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="host">ip地址</param>
        /// <param name="port">端口</param>
        public void Connect(string host, int port) {
            // Closing first drops any previous socket, so that its late callbacks fail the
            // AsyncState check in OnConnect and OnRead.
            Close();
            string ip;
            AddressFamily addressFamily;
            CheckIPAddress(host, out ip, out addressFamily);
            _socket = new TcpClient(addressFamily);
            _socket.SendTimeout = 1000;
            _socket.ReceiveTimeout = 1000;
            // Disables Nagle's algorithm so small packets go out at once.
            _socket.NoDelay = true;
            try {
                // The client itself is passed as the async state, which the callbacks compare
                // against the current socket.
                _socket.BeginConnect(ip, port, new AsyncCallback(OnConnect), _socket);
            } catch (Exception e) {
                XDebug.Log(e.Message);
                Close();
                // State codes travel through the same callback as messages, with null bytes.
                Read((int)SocketState.Error);
            }
        }

        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="bytes">字节流</param>
        public void Send(byte[] bytes) {
            // When not connected, the bytes are dropped without any report.
            if (_socket != null && _socket.Connected) {
                try {
                    _stream.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWrite), null);
                } catch (Exception e) {
                    XDebug.Log(e.Message);
                    Read((int)SocketState.Error);
                }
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
                TcpClient socket = _socket;
                _socket = null; // first, so that the read this close ends sees no socket and reports Closed
                socket.Close();
            }
            // Resetting the offset discards any partial packet.
            _offset = 0;
        }

        void OnConnect(IAsyncResult asr) {
            if (_socket != null && asr.AsyncState != _socket) return; // a late callback of a socket closed before this one was opened
            try {
                _socket.EndConnect(asr);
            } catch (Exception e) {
                XDebug.Log(e.Message);
                Read((int)SocketState.Error);
                return;
            }
            if (_socket.Connected) {
                _offset = 0;
                // Connect is reported before the stream is obtained, so a failure there is
                // followed by an Error report.
                Read((int)SocketState.Connect);
                try {
                    _stream = _socket.GetStream();
                    _stream.BeginRead(_buffer, _offset, MaxRead - _offset, new AsyncCallback(OnRead), _socket);
                } catch(Exception e) {
                    XDebug.Log(e.Message);
                    Read((int)SocketState.Error);
                }
            }
        }

        void OnRead(IAsyncResult asr) {
            if (_socket != null && asr.AsyncState != _socket) return;
            int bytesRead = 0;
            try {
                if (asr.AsyncState == _socket) {
                    lock (_socket.GetStream()) {
                        bytesRead = _socket.GetStream().EndRead(asr);
                    }
                }
                // Zero bytes means the peer closed the stream.
                if (bytesRead < 1) {
                    XDebug.Log("read error:bytesRead < 1");
                    Read((int)SocketState.Closed);
                    return;
                }
                // The new bytes were written at _buffer[_offset], so OnReceive sees everything
                // buffered, starting from index 0.
                OnReceive(_buffer, bytesRead);
                lock (_socket.GetStream()) {
                    // Reading resumes after any partial packet left at the front, asking only for
                    // the room that remains.
                    _socket.GetStream().BeginRead(_buffer, _offset, MaxRead - _offset, new AsyncCallback(OnRead), _socket);
                }
            } catch (Exception e) {
                XDebug.Log(e.Message);
                Read((int)SocketState.Error);
            }
        }

        void OnWrite(IAsyncResult asr) {
            try {
                // Write failures are only logged; no state is reported.
                _stream.EndWrite(asr);
            } catch (Exception e) {
                XDebug.Log(e.Message);
            }
        }

        /// <summary>
        /// A packet starts with a 4-byte header: a big-endian 16-bit length that counts the header,
        /// then two check bytes. Example: 10 buffered bytes whose header says 6 deliver bytes 0-5,
        /// leave _offset at 4, move bytes 6-9 to the front and recurse with length 0 to test the
        /// next header. If that header says 8, _offset stays 4 and the next read fills from index
        /// 4.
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
                if (packLength > MaxRead) {
                    _offset = 0;
                    // The exception reaches OnRead, whose handler reports Error.
                    throw new InvalidDataException("package error packLength:" + packLength);
                }
                // A header whose check bytes do not match yields 0, and nothing is delivered.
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
                else if(packLength < 0){
                    XDebug.LogError("package error packLength:" + packLength);
                }
            }
        }

        int Verify(BinaryReader reader) {
           
            // The cast to ushort keeps lengths above 32767 positive, so a length can reach 65535
            // and is caught by the MaxRead test.
            ushort packLength = (ushort)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            byte validateFirst = reader.ReadByte();
            byte validateLast  = reader.ReadByte();
            if(validateFirst == 0x59 && validateLast == 0x44){
                return packLength;
            }
            return 0;
        }
    }
}
