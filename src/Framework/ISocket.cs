namespace Framework
{
    /// <summary>
    /// 网络连接接口
    /// Implemented by TcpSocket and WebSocket; NetManager picks one by the host's scheme.
    /// </summary>
    public interface ISocket
    {
        void Connect(string host, int port);

        void Send(byte[] bytes);

        void Close();
    }

    /// <summary>
    /// 网络连接状态
    /// The numbers reach Lua as the first argument of Network.OnSocket, so they must not change.
    /// </summary>
    public enum SocketState
    {
        Connect = 1,
        Message = 2,
        Closed = 3,
        Error = 4
    }
}
