/*
 * Drives the in-game debug console through full boots of the app: log capture and paging, the
 * daily log file, log upload, hotfix downloads and host switching, plus two helpers tested
 * directly in theories. Each scenario boots with Boot, presses labelled buttons with Click (one
 * engine frame per click), reads the console's private fields by reflection with Get, and ends
 * with EngineHost.Reset. Network scenarios point System.Net's default proxy at LocalServer, so
 * requests to the console's fixed hosts reach a loopback listener that records each URL and body.
 * Downloads are awaited with Until; file writes are awaited with the wall-clock Wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Extension;
using Framework;
using UnityEngine;
using Xunit;

public class DebugConsoleTests
{
    const string Hotfix = "http://hotfix.dev.example/hotfix/com.milelio.rich";

    [Fact]
    public void CapturesLogsByLevelIntoPagesAndAnErrorOpensTheConsole()
    {
        // The clicks expand, clear and collapse the console first, so the counts below start from
        // zero and the test can observe the error reopening it.
        UIDebugView view = Boot();
        Click("展开");
        Click("清除日志");
        Click("收起");
        Assert.False(Get<bool>(view, "isExpand"));

        Debug.Log("Request  >>> login");
        Debug.LogWarning("slow");
        for (int i = 0; i < 499; i++) Debug.Log("info " + i);
        Debug.LogError("boom");

        // Counts per level are Log, Warning, Error: the request line plus 499 infos make 500 Log
        // entries, then one warning and one error.
        Assert.Equal(new[] { 500, 1, 1 }, Get<int[]>(view, "logCounts"));
        Assert.True(Get<bool>(view, "isExpand"));
        // The error both expands the console and selects itself as the current entry.
        Assert.Equal("boom", Get<List<UIDebugView.LogData>>(view, "logDatas")[Get<int>(view, "currentLogIndex")].message);
        // 502 entries fill two pages. The error leaves the view on the last page, and 首页 returns
        // it to page 1.
        Assert.Equal(2, Get<int>(view, "totalPage"));
        Assert.Equal(2, Get<int>(view, "currentPage"));
        Click("首页");
        Assert.Equal(1, Get<int>(view, "currentPage"));
        // A Debug.Log whose message starts with "Request  >>>" also lands in the network list.
        Assert.Equal("Request  >>> login", Get<UIDebugView.LogData[]>(view, "networkLogs")[0].message);

        // The network page shows what Lua's Network.IsConnected answers, read once a second.
        XUtils.GetLuaManager().CallFunction("Network.OnSocket", 1, null);
        // 1.1 s of 1/60 s frames passes the one-second mark, so the console has polled Lua's
        // connection state at least once.
        EngineHost.Run(1.1f);
        Assert.True(Get<bool>(view, "isConnect"));
        EngineHost.Reset();
    }

    [Fact]
    public void ClearingTheLogsOnALaterPageShowsNewLogsOnTheFirstPage()
    {
        UIDebugView view = Boot();
        Click("展开");
        for (int i = 0; i < 1100; i++) Debug.Log("info " + i);
        // After 1100 logs, one 上一页 click lands on page 2, so the view had been on a later page.
        Click("上一页");
        Assert.Equal(2, Get<int>(view, "currentPage"));
        Click("清除日志");
        Debug.Log("after the clear");

        // After the clear, the single new log makes one page, and the current page is pulled back
        // to 1 rather than staying on the emptied page 2.
        Assert.Equal(1, Get<int>(view, "totalPage"));
        Assert.Equal(1, Get<int>(view, "currentPage"));
        EngineHost.Reset();
    }

    [Fact]
    public void WritesTheLogsToTheDaysFile()
    {
        Boot();
        Debug.Log("to the file");
        Debug.LogError("error to the file");

        // The file is named after today's local date, for example log_20240101.txt inside
        // persistentDataPath/logs.
        string file = Path.Combine(Application.persistentDataPath, "logs", "log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        // Lines are written off the main thread, so the wall-clock Wait polls the file. Error
        // lines carry the "E] " marker and Log lines "D] ".
        Assert.True(Wait(() => ReadShared(file).Contains("E] error to the file")));
        Assert.Contains("D] to the file", ReadShared(file));
        EngineHost.Reset();
    }

    [Fact]
    public void UploadsTheLogFileAndShowsTheServersAnswer()
    {
        UIDebugView view = Boot();
        Debug.Log("upload me");
        string file = Path.Combine(Application.persistentDataPath, "logs", "log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        // The upload sends the file's contents, so the test waits until the line is on disk before
        // uploading.
        Assert.True(Wait(() => ReadShared(file).Contains("upload me")));
        Click("展开");
        // The handler answers "saved " plus the absolute URL it saw, so the tip shows exactly
        // which address the upload went to.
        using (var server = new LocalServer((url, body) => Encoding.UTF8.GetBytes("saved " + url)))
        {
            Click("上传日志");
            Assert.True(Until(() => Get<string>(view, "uploadTip") != null));
            Assert.Equal("saved http://hotfix.dev.example:30001/upload/", Get<string>(view, "uploadTip"));
            // Single asserts that exactly one request reached the server for one click.
            string body = server.Bodies.Single();
            // The body is multipart form data. The package and fileName parts are matched up to
            // the CRLF that ends their values.
            Assert.Matches(Part("package") + Regex.Escape(AppConfig.Package) + "\r\n", body);
            Assert.Matches(Part("fileName") + "[^\r]+_log\\.txt\r\n", body);
            Assert.Contains("upload me", body);

            // A dropped connection is a failure; the button takes clicks again once the last upload ended.
            server.Drop = true;
            // The first upload's busy flag must clear before the second click; otherwise that
            // click would be ignored.
            Assert.True(Until(() => !Get<bool>(view, "isUploadLog")));
            Click("上传日志");
            Assert.True(Until(() => Get<string>(view, "uploadTip") == "上传失败"));
        }
        EngineHost.Reset();
    }

    [Fact]
    public void HotfixDownloadsOnlyWhatDiffersInsideTheDataPath()
    {
        // The installed manifest records Game.lua as g1 and Http.lua as h1.
        UIDebugView view = Boot(new Dictionary<string, string>
        {
            { AppConfig.DataName + ".txt", "version|1\n/lua/Game.lua|g1\n/lua/Http.lua|h1\n" },
        });
        string dataPath = XUtils.DataPath();
        string game = File.ReadAllText(dataPath + "lua/Game.lua");
        // Compared with the local manifest, the server's has the same version and Game.lua hash, a
        // changed Http.lua and a new Extra.lua. The extra escaping entry is appended only to the
        // served copy.
        string manifest = "version|1\n/lua/Game.lua|g1\n/lua/Http.lua|h2\n/lua/Extra.lua|e1\n";
        var files = new Dictionary<string, string>
        {
            { Hotfix + "/data_v" + AppConfig.ProductId + ".txt", manifest + "/../escape.txt|x1\n" },
            { Hotfix + "/lua/Game.lua", "-- changed on the server" },
            { Hotfix + "/lua/Http.lua", "-- new Http" },
            { Hotfix + "/lua/Extra.lua", "-- Extra" },
            { "http://hotfix.dev.example/hotfix/escape.txt", "outside" },
        };
        Click("展开");
        using (var server = new LocalServer((url, body) => files.TryGetValue(url, out string text) ? Encoding.UTF8.GetBytes(text) : null))
        {
            Click("Hotfix");
            Assert.True(Until(() => (Get<string>(view, "hotfixTip") ?? "").StartsWith("完成")));
            // Three entries differ (Http.lua, Extra.lua and the escaping path), and the two inside
            // the data path were written.
            Assert.Equal("完成2/3", Get<string>(view, "hotfixTip"));
            Assert.Equal("-- new Http", File.ReadAllText(dataPath + "lua/Http.lua"));
            Assert.Equal("-- Extra", File.ReadAllText(dataPath + "lua/Extra.lua"));
            Assert.Equal(game, File.ReadAllText(dataPath + "lua/Game.lua"));
            Assert.False(File.Exists(dataPath + "../escape.txt"));
            // The saved manifest equals the served one without the refused line.
            Assert.Equal(manifest, File.ReadAllText(dataPath + AppConfig.DataName + ".txt"));
            // Game.lua's hash is unchanged, so it is never requested at all.
            Assert.DoesNotContain(Hotfix + "/lua/Game.lua", server.Urls);

            // Now the served manifest matches the local one, so a second run finds nothing to
            // fetch and reports 无更新.
            files[Hotfix + "/data_v" + AppConfig.ProductId + ".txt"] = manifest;
            Assert.True(Until(() => !Get<bool>(view, "isHotfix")));
            Click("Hotfix");
            Assert.True(Until(() => Get<string>(view, "hotfixTip") == "无更新"));
        }
        EngineHost.Reset();
    }

    [Fact]
    public void HostButtonSwitchesTheHttpHostOnlyOutsideTheGame()
    {
        // Both URLs are static configuration that the test changes, so they are restored in the
        // finally even when an assertion fails.
        string httpUrl = AppConfig.HttpUrl, eventUrl = AppConfig.EventUrl;
        try
        {
            AppConfig.HttpUrl = "http://api.game.example/api.php";
            UIDebugView view = Boot();
            Click("展开");
            using (var logs = new TestSupport.LogCapture())
            {
                // With no LoginView object present the click is refused and the host stays
                // unchanged.
                Click("Online");
                Assert.Equal("http://api.game.example/api.php", AppConfig.HttpUrl);

                // Creating an object named LoginView is what lets the switch go through.
                new GameObject("LoginView");
                Click("Online");
                Assert.Equal("http://api.dev.example/india_ucenter/web/api.php", AppConfig.HttpUrl);
                Assert.Equal("http://api.dev.example/india_ucenter/web/report.php", AppConfig.EventUrl);
                // The switch is also pushed to Lua, which LogCapture sees as a call to
                // Http.UpdateHttp.
                Assert.True(logs.Has("Http.UpdateHttp"));
                Assert.StartsWith("本地_", Get<string>(view, "title"));

                // After switching, the button reads Local, and clicking it restores the original
                // host.
                Click("Local");
                Assert.Equal("http://api.game.example/api.php", AppConfig.HttpUrl);
            }
            EngineHost.Reset();
        }
        finally
        {
            AppConfig.HttpUrl = httpUrl;
            AppConfig.EventUrl = eventUrl;
        }
    }

    /// <summary>
    /// These cases show the parsing rules. Lines are split on '|' and trimmed. Blank lines and
    /// lines without '|' are dropped, and fields after the second are ignored. The first of
    /// duplicate keys wins, and the version line is kept as an ordinary entry.
    /// </summary>
    [Theory]
    [InlineData("version|3\n/lua/a.lua|h1\n", "version=3;/lua/a.lua=h1")]
    [InlineData(" /a.lua | h1 \r\n\r\n  \n/b.lua|h2|more\nno separator", "/a.lua=h1;/b.lua=h2")]
    [InlineData("/a.lua|h1\n/a.lua|h2\n/b.lua|h3", "/a.lua=h1")]
    [InlineData("", "")]
    public void ManifestLinesAreKeyBarValue(string text, string expected)
    {
        var list = UIDebugView.GetFileList(text);
        Assert.Equal(expected, string.Join(";", list.Select(p => p.Key + "=" + p.Value)));
    }

    [Theory]
    [InlineData("lua/Game.lua", true)]
    [InlineData("lua/../Game.lua", true)]
    [InlineData("../escape.txt", false)]
    [InlineData("lua/../../escape.txt", false)]
    [InlineData("../GameFramework2/x.lua", false)]
    public void HotfixFilesMustStayInsideTheDataPath(string file, bool inside)
    {
        // IsInsideFolder is private static, so it is found and invoked by reflection. Paths that
        // climb out with ".." are outside, even into a sibling folder, while ".." that stays
        // inside is accepted.
        MethodInfo guard = typeof(UIDebugView).GetMethod("IsInsideFolder", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Equal(inside, guard.Invoke(null, new object[] { XUtils.DataPath(), XUtils.DataPath() + file }));
    }

    // Starts the app as the first scene does and steps frames until Lua has booted; returns the console.
    static UIDebugView Boot(IDictionary<string, string> extra = null)
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage(extra);
        TestSupport.StartApp();
        // The console lives on the object named "_debug". Find returns null if boot did not create
        // it, and the GetComponent call then throws.
        return GameObject.Find("_debug").GetComponent<UIDebugView>();
    }

    // The host clicks a console button by its label; the next frame's OnGUI sees it.
    static void Click(string label)
    {
        // The host only queues the click. The following Step runs the OnGUI pass that reacts to
        // it, so any state change is visible as soon as Click returns.
        GUIHost.Click(label);
        EngineHost.Step();
    }

    // The start of a form part's value: its name, its other headers, a blank line.
    static string Part(string name)
    {
        // For example, this matches name="package", any header lines such as Content-Type, and the
        // blank line that separates them from the value.
        return "name=\"" + name + "\"\r\n(?:[^\r\n]+\r\n)*\r\n";
    }

    static T Get<T>(UIDebugView view, string field)
    {
        // The field name must match a private instance field of the exact type T. A rename makes
        // GetField return null and the call throw.
        return (T)typeof(UIDebugView).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
    }

    static bool Until(Func<bool> done)
    {
        return TestSupport.Until(done);
    }

    static bool Wait(Func<bool> done)
    {
        // Spins on wall-clock time without stepping engine frames and returns false after 5000 ms.
        return SpinWait.SpinUntil(done, 5000);
    }

    static string ReadShared(string file)
    {
        // An empty string for a missing file lets Wait keep polling until the logger creates it.
        if (!File.Exists(file)) return string.Empty;
        // FileShare.ReadWrite allows reading while the logger still holds the file open for
        // writing.
        using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            return reader.ReadToEnd();
        }
    }

    // An HTTP server on 127.0.0.1 that System.Net reaches as its proxy, so the console's fixed host names come
    // here; it sees absolute URLs. It answers a URL with what the handler gives (404 for null) or, when Drop is
    // set, closes the connection unanswered.
    sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, which is read back for the proxy
        /// address.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// The previous default proxy is kept so Dispose can restore it for the other tests.
        /// </summary>
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        readonly Func<string, string, byte[]> handler;
        public readonly List<string> Urls = new List<string>();
        public readonly List<string> Bodies = new List<string>();
        /// <summary>
        /// Drop is set by the test thread and read by the server thread, hence volatile.
        /// </summary>
        public volatile bool Drop;

        public LocalServer(Func<string, string, byte[]> handler)
        {
            this.handler = handler;
            listener.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            // A background thread does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                // Stopping the listener in Dispose makes AcceptTcpClient throw, which ends the
                // loop.
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    string head = ReadHead(stream);
                    string url = head.Split(' ')[1];
                    int length = 0;
                    foreach (string line in head.Split('\n'))
                    {
                        // "Content-Length:" is 15 characters, so Substring(15) leaves the number.
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                        // HttpWebRequest may send Expect: 100-continue and wait for this interim
                        // answer before writing the body.
                        if (line.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0) Send(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    }
                    var body = new byte[length];
                    for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
                    lock (this)
                    {
                        Urls.Add(url);
                        Bodies.Add(Encoding.UTF8.GetString(body));
                    }
                    // The request is still recorded. Leaving the using block then closes the
                    // socket unanswered, which the client sees as a failure.
                    if (Drop) continue;
                    byte[] answer = handler(url, Encoding.UTF8.GetString(body));
                    // Connection: close and an exact Content-Length let the client read the whole
                    // answer and end. A null answer gives an empty 404.
                    Send(stream, (answer != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nConnection: close\r\nContent-Length: "
                        + (answer ?? new byte[0]).Length + "\r\n\r\n");
                    if (answer != null) stream.Write(answer, 0, answer.Length);
                }
            }
        }

        static string ReadHead(NetworkStream stream)
        {
            var head = new StringBuilder();
            // The head is read one byte at a time so that no body bytes are consumed. A connection
            // closed early returns whatever head arrived.
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) break;
                head.Append((char)b);
            }
            return head.ToString();
        }

        static void Send(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            // The proxy is restored before stopping, so later requests no longer go to the closed
            // port.
            WebRequest.DefaultWebProxy = proxy;
            listener.Stop();
        }
    }
}
