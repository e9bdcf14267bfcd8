using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class NetManager : Manager
    {
        /// <summary>
        /// The lock and the event queue are static, so they are shared by every NetManager
        /// instance.
        /// </summary>
        private static readonly object m_lockObject = new object();
        private static Queue<KeyValuePair<int, ByteBuffer>> mEvents = new Queue<KeyValuePair<int, ByteBuffer>>();
        private ISocket _socket;
        private string _host;
        private int _port;
        
        private void InitSocket(string host, int port)
        {
            if (_host != host)
            {
                _host = host;
                _port = port;
                if (_host.StartsWith("ws://") || _host.StartsWith("wss://"))
                {
                    if (!(_socket is WebSocket))
                    {
                        CloseConnect();
                        _socket = new WebSocket(OnSocketEvent);
                    }
                }
                else
                {
                    if (!(_socket is TcpSocket))
                    {
                        CloseConnect();
                        _socket = new TcpSocket(OnSocketEvent);
                    }
                }
            }
        }

        void OnSocketEvent(int state, byte[] bytes)
        {
            lock (m_lockObject)
            {
                ByteBuffer buffer = new ByteBuffer(bytes);
                mEvents.Enqueue(new KeyValuePair<int, ByteBuffer>(state, buffer));
            }
        }

        void Update()
        {
            if (mEvents.Count > 0)
            {
                // The lock is held only for each dequeue, not during the Lua call, so new events
                // can be queued while Lua handles one.
                while (mEvents.Count > 0)
                {
                    KeyValuePair<int, ByteBuffer> socketEvent;
                    lock (m_lockObject)
                    {
                        socketEvent = mEvents.Dequeue();
                    }
                    luaMgr.CallLua("Network.OnSocket", socketEvent.Key, socketEvent.Value);
                }
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                lock (m_lockObject)
                {
                    // On resume, events queued during the pause are dropped rather than delivered.
                    mEvents.Clear();
                }
            }
        }
        
        void OnDestroy()
        {
            CloseConnect();
            _socket = null;
        }
        
        public void SendConnect(string host, int port)
        {
            InitSocket(host, port);
            _socket.Connect(host, port);
        }
        
        public void SendMessage(ByteBuffer buffer)
        {
            if (_socket != null)
            {
                _socket.Send(buffer.ToBytes());
                // The buffer is closed after sending, so callers must not reuse it. With no socket
                // it is left open.
                buffer.Close();
            }
        }
        
        public void CloseConnect()
        {
            if (_socket != null)
            {
                _socket.Close();
            }
        }
    }
}
