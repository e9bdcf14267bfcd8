// Stand-in for UnityEngine's WWW and WWWForm (Unity engine, not available here): a download started by the
// constructor. A local path or a file:// address is read from disk, http(s) goes through System.Net
// (HttpWebRequest; a form is POSTed url-encoded). The I/O runs on a worker thread; the download becomes
// done (isDone, bytes, text, error) on the main thread, at the start of a frame EngineHost steps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly object _lock = new object();
        bool _finished;
        float _progress;
        byte[] _result;
        string _failure;
        bool _done;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            byte[] post = form != null ? form.Encode() : null;
            EngineHost.AddDownload(this);
            ThreadPool.QueueUserWorkItem(_ => Load(url, post));
        }

        public override bool keepWaiting { get { return !_done; } }

        public bool isDone { get { return _done; } }

        public float progress
        {
            get
            {
                if (_done) return 1f;
                lock (_lock) return _progress;
            }
        }

        /// <summary>Null while running and on success; else the reason ("404 Not Found", a missing file...).</summary>
        public string error { get { return _done ? _failure : null; } }

        public byte[] bytes { get { return _done && _result != null ? _result : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] data = bytes;
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        // Called by EngineHost at the start of each frame; true once the download is done.
        internal bool Poll()
        {
            lock (_lock)
            {
                if (_finished) _done = true;
            }
            return _done;
        }

        void Load(string url, byte[] post)
        {
            byte[] result = null;
            string failure = null;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    result = Fetch(url, post, out failure);
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    result = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            lock (_lock)
            {
                _result = result;
                _failure = failure;
                _finished = true;
            }
        }

        byte[] Fetch(string url, byte[] post, out string failure)
        {
            failure = null;
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (post != null)
            {
                request.Method = "POST";
                request.ContentType = WWWForm.ContentType;
                request.ContentLength = post.Length;
                using (Stream body = request.GetRequestStream()) body.Write(post, 0, post.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            {
                int status = (int)response.StatusCode;
                if (status >= 400) failure = status + " " + response.StatusDescription;
                long length = response.ContentLength;
                var data = new MemoryStream();
                using (Stream stream = response.GetResponseStream())
                {
                    var buffer = new byte[16384];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        data.Write(buffer, 0, n);
                        if (length > 0)
                        {
                            lock (_lock) _progress = Math.Min(1f, (float)data.Length / length);
                        }
                    }
                }
                return data.ToArray();
            }
        }
    }

    public class WWWForm
    {
        internal const string ContentType = "application/x-www-form-urlencoded";

        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        // The fields as an url-encoded body (UTF-8).
        internal byte[] Encode()
        {
            var body = new StringBuilder();
            foreach (var field in _fields)
            {
                if (body.Length > 0) body.Append('&');
                body.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
            }
            return Encoding.UTF8.GetBytes(body.ToString());
        }
    }
}
