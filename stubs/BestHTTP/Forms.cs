// Stand-in for BestHTTP 1.x's HTTPFormBase and HTTPMultiPartForm (BestHTTP, a Unity asset, not
// available here): fields and binary data encoded as a multipart/form-data body (RFC 7578).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BestHTTP.Forms
{
    public abstract class HTTPFormBase
    {
        internal sealed class Field
        {
            public string Name;
            public string FileName;
            public byte[] Data;
        }

        internal readonly List<Field> Fields = new List<Field>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new Field { Name = fieldName, Data = Encoding.UTF8.GetBytes(value ?? string.Empty) });
        }

        // Sent as a file part whose file name is the field name.
        public void AddBinaryData(string fieldName, byte[] content)
        {
            Fields.Add(new Field { Name = fieldName, FileName = fieldName, Data = content ?? new byte[0] });
        }

        internal abstract string ContentType { get; }

        internal abstract byte[] GetData();
    }

    public sealed class HTTPMultiPartForm : HTTPFormBase
    {
        private readonly string _boundary;

        public HTTPMultiPartForm()
        {
            _boundary = "BestHTTP_HTTPMultiPartForm_" + System.Guid.NewGuid().ToString("N");
        }

        internal override string ContentType
        {
            get { return "multipart/form-data; boundary=" + _boundary; }
        }

        internal override byte[] GetData()
        {
            using (MemoryStream body = new MemoryStream())
            {
                foreach (Field field in Fields)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(_boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(field.Name).Append('"');
                    if (field.FileName != null)
                    {
                        head.Append("; filename=\"").Append(field.FileName).Append('"');
                        head.Append("\r\nContent-Type: application/octet-stream");
                    }
                    else
                    {
                        head.Append("\r\nContent-Type: text/plain; charset=utf-8");
                    }
                    head.Append("\r\n\r\n");
                    Write(body, head.ToString());
                    body.Write(field.Data, 0, field.Data.Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + _boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
