using System.IO;

namespace Framework
{
    /// <summary>
    /// 字节缓冲
    /// Carries one whole packet between the sockets and Lua. The bytes are null for the connect,
    /// close and error events, which then carry an empty buffer.
    /// </summary>
    public class ByteBuffer
    {
        private MemoryStream _stream;

        public ByteBuffer(byte[] data)
        {
            if (data != null)
            {
                _stream = new MemoryStream(data);
            }
            else
            {
                _stream = new MemoryStream();
            }
        }

        /// <summary>
        /// 获取字节流
        /// </summary>
        public byte[] ToBytes()
        {
            // ToArray still works after Close, so a closed buffer keeps its bytes.
            return _stream.ToArray();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            _stream.Close();
        }
    }
}
