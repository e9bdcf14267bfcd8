// Stand-in for BestHTTP 1.x's HTTPRequest, HTTPResponse, HTTPMethods, HTTPRequestStates and
// OnRequestFinishedDelegate (BestHTTP, a Unity asset, not available here): a request sent by
// System.Net's HttpWebRequest on a worker thread, whose callback is delivered on the engine's main
// thread in the frame after it finished, as BestHTTP does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        /// <summary>
        /// Only Post exists in this stub; BestHTTP's HTTPMethods also has Get, Head, Put, Delete,
        /// Patch and others.
        /// </summary>
        Post
    }

    /// <summary>
    /// BestHTTP also has Queued, Aborted and ConnectionTimedOut states, which this stub never sets.
    /// </summary>
    public enum HTTPRequestStates
    {
        // Not sent yet.
        Initial,
        // Sent, no answer yet.
        Processing,
        // A response came back, whatever its status code.
        Finished,
        // The request failed; Exception says why.
        Error,
        // No response within ConnectTimeout + Timeout.
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPRequest
    {
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly OnRequestFinishedDelegate _callback;
        private HTTPFormBase _form;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = methodType;
            _callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
            State = HTTPRequestStates.Initial;
        }

        // The WebSocket's upgrade request: only its timeouts are read.
        internal HTTPRequest(Uri uri) : this(uri, HTTPMethods.Post, null)
        {
        }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        public HTTPRequestStates State { get; internal set; }

        public Exception Exception { get; internal set; }

        public void SetForm(HTTPFormBase form)
        {
            _form = form;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            HTTPUpdateDelegator.CheckInstance();
            ThreadPool.QueueUserWorkItem(_ => Run());
            return this;
        }

        private void Run()
        {
            HTTPResponse response = null;
            Exception error = null;
            HTTPRequestStates state;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_uri);
                request.Method = _method.ToString().ToUpperInvariant();
                request.Timeout = (int)(ConnectTimeout + Timeout).TotalMilliseconds;
                request.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
                byte[] body = new byte[0];
                if (_form != null)
                {
                    request.ContentType = _form.ContentType;
                    body = _form.GetData();
                }
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                response = new HTTPResponse(GetResponse(request));
                state = HTTPRequestStates.Finished;
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.Timeout)
            {
                // A timeout while connecting also lands here as TimedOut, where BestHTTP reports
                // it as ConnectionTimedOut.
                state = HTTPRequestStates.TimedOut;
            }
            catch (Exception e)
            {
                error = e;
                state = HTTPRequestStates.Error;
            }
            HTTPUpdateDelegator.Enqueue(() =>
            {
                State = state;
                Exception = error;
                if (_callback != null)
                {
                    _callback(this, response);
                }
            });
        }

        // A status code outside 2xx is still a response: its body is read like any other.
        private static byte[] GetResponse(HttpWebRequest request)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream data = new MemoryStream())
            {
                stream.CopyTo(data);
                return data.ToArray();
            }
        }
    }

    /// <summary>
    /// This stub's response gives only its body, as text; BestHTTP's HTTPResponse also gives
    /// StatusCode, IsSuccess, Headers and Data.
    /// </summary>
    public class HTTPResponse
    {
        private readonly byte[] _data;

        internal HTTPResponse(byte[] data)
        {
            _data = data;
        }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(_data); }
        }
    }

    // Hidden object whose Update runs, on the main thread, the callbacks finished requests queued.
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private static readonly object _lock = new object();
        private static readonly Queue<Action> _finished = new Queue<Action>();
        private static HTTPUpdateDelegator _instance;

        internal static void CheckInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        internal static void Enqueue(Action callback)
        {
            lock (_lock)
            {
                _finished.Enqueue(callback);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action callback;
                lock (_lock)
                {
                    if (_finished.Count == 0)
                    {
                        return;
                    }
                    callback = _finished.Dequeue();
                }
                callback();
            }
        }
    }
}
