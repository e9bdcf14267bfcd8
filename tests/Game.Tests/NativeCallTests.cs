/*
 * Drives the NativeCall bridge the way the scripts do, and checks its effects in two ways. Lua
 * callbacks append their arguments to the Lua table calls, and whatever reaches the platform
 * services is read back from text written to the console. The constructor builds a Lua state with
 * a record function and redirects Console.Out into a buffer. Dispose restores the console, frees
 * the Lua state and resets the engine host. The location and event-report tests step the engine
 * host so that work NativeCall schedules runs before the assertions. The report test answers on a
 * one-shot loopback server, reached through the default web proxy, which checks the form's MD5
 * signature.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Extension;
using Framework;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform bridge NativeCall as the scripts call it, with Lua functions as the callbacks (each
/// call is recorded in the Lua table `calls`); what reaches the SDK and Android stand-ins is read
/// from what they print.
/// </summary>
public class NativeCallTests : IDisposable
{
    /// <summary>
    /// The per-test Lua state that holds calls and record; every callback handed to NativeCall is a
    /// function from it.
    /// </summary>
    private readonly LuaState lua;
    /// <summary>
    /// Field initialisers run before the constructor body, so this captures the console writer in
    /// effect before the redirect, and Dispose can put it back.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    /// <summary>
    /// Receives everything written to the console after the constructor redirects it, and the tests
    /// search it for the lines the services print.
    /// </summary>
    private readonly StringWriter printed = new StringWriter();

    public NativeCallTests()
    {
        TestSupport.Fresh();
        lua = new LuaState();
        // record joins all of its arguments, each passed through tostring, with spaces into one
        // entry of calls. select('#', ...) counts nils too, so a nil argument is kept as the text
        // nil. For example, record(3, 'x') adds '3 x', and a call with no arguments adds an empty
        // entry.
        lua.DoString(@"
            calls = {}
            function record(...)
                local parts = {}
                for i = 1, select('#', ...) do parts[i] = tostring(select(i, ...)) end
                calls[#calls + 1] = table.concat(parts, ' ')
            end");
        // The redirect is done last, so only output from the test body lands in printed.
        Console.SetOut(printed);
    }

    public void Dispose()
    {
        // Without this restore, later tests would keep writing into this test's buffer.
        Console.SetOut(console);
        lua.Dispose();
        EngineHost.Reset();
    }

    private LuaFunction Record()
    {
        // Each call returns a new LuaFunction handle for the same global record, so every
        // NativeCall method gets its own reference.
        return lua.GetFunction("record");
    }

    private string Calls()
    {
        // Returns every recorded callback line joined by '|', in call order, or an empty string
        // when none fired.
        return lua.DoString<string>("return table.concat(calls, '|')");
    }

    [Fact]
    public void FacebookCallsAnswerTheirLuaFunctionWithTheFailure()
    {
        NativeCall.LoginFacebook(Record());
        NativeCall.InviteFbFriends("join", Record());
        NativeCall.InviteFbFriends("join", new[] { "42" }, Record());
        NativeCall.FBShare("https://game.example/app", "title", "text", null, Record());
        NativeCall.GetFBUserInfo("/me", Record());

        // This is the failure line as record writes it, with the code and the message joined by a
        // space.
        string failed = "3 No Facebook service is available here (stand-in SDK)";
        // Five entries are expected: four callbacks receive the failure, and the fifth, from
        // GetFBUserInfo, is an empty entry.
        Assert.Equal(string.Join("|", failed, failed, failed, failed, ""), Calls());
        // The overload with recipient ids still prints the app request, even though its callback
        // reports the failure.
        Assert.Contains("[Facebook] AppRequest join to 42", printed.ToString());
    }

    [Theory]
    [InlineData("k", "v", "[k, v]", "k=v")]
    [InlineData("k", "", "[k, 1]", "k=1")]
    [InlineData("", "v", "", "win=v")]
    public void LogEventDefaultsAnEmptyKeyAndValue(string key, string value, string fbParameters, string afValues)
    {
        NativeCall.LogEvent("win", key, value);

        string text = printed.ToString();
        // The Facebook line's second field is a single space when the key is empty and '1 '
        // otherwise. An empty value becomes 1 for both services. An empty key drops Facebook's
        // parameters and makes AppsFlyer use the event name as the key, so ("", "v") gives win=v.
        Assert.Contains("[Facebook] LogAppEvent win " + (key == "" ? " " : "1 ") + fbParameters + Environment.NewLine, text);
        Assert.Contains("[AppsFlyer] sendEvent win " + afValues + Environment.NewLine, text);
    }

    [Fact]
    public void PurchasesUserIdAndSceneDataReachTheServices()
    {
        NativeCall.LogEvent("score", 2.5f);
        NativeCall.LogAFPurchase(4.99f, "USD");
        NativeCall.SetSdkUserId("u7");
        NativeCall.AddSceneData(SceneData.View, "Shop");

        string text = printed.ToString();
        Assert.Contains("[Facebook] LogAppEvent score 2.5", text);
        // The purchase goes out as the af_purchase event, with the currency, the revenue and a
        // quantity of 1.
        Assert.Contains("[AppsFlyer] sendEvent af_purchase af_currency=USD,af_revenue=4.99,af_quantity=1", text);
        Assert.Contains("[Bugly] SetUserId u7", text);
        // One SetSdkUserId call reaches both Bugly and AppsFlyer.
        Assert.Contains("[AppsFlyer] setCustomerUserId u7", text);
        Assert.Contains("[Bugly] AddSceneData View=Shop", text);
    }

    [Fact]
    public void AndroidCallsRunWithoutADevice()
    {
        NativeCall.InitGooglePay();
        NativeCall.PayGoogle("{\"sku\":\"gold\"}");
        // With no device, the calls that return a value give null, and the calls that send
        // something print the Java call chain instead.
        Assert.Null(NativeCall.GetGLPrice("gold"));
        NativeCall.LoginOppo();
        NativeCall.PayVivoSms("{}");
        NativeCall.OpenImages(true);
        Assert.Null(NativeCall.GetUUID());
        NativeCall.SetClipboard("copied");
        Assert.Null(NativeCall.GetClipboard());
        Assert.Null(NativeCall.GetSchemeData());
        NativeCall.OpenShareView("t", "m");
        NativeCall.ShowDatepicker();
        NativeCall.CheckEnv();

        // Every expected Android line is this prefix followed by the method chain and the quoted
        // arguments.
        string activity = "AndroidJava com.unity3d.player.UnityPlayer.currentActivity.";
        string text = printed.ToString();
        Assert.Contains(activity + "_getManagement()._getIabManager()._payByGoogle(\"{\"sku\":\"gold\"}\")", text);
        Assert.Contains(activity + "_setClipboard(\"copied\")", text);
        // OpenShareView passes a third, empty argument after the title and the message.
        Assert.Contains(activity + "_openShareView(\"t\", \"m\", \"\")", text);
    }

    [Fact]
    public void ShareTextOpensTheEscapedUrl()
    {
        NativeCall.LineShareText("hi & 100%");
        NativeCall.WhatsAppShareText("a/b?");

        string text = printed.ToString();
        // Both texts are percent-encoded before the URL opens: a space becomes %20, & becomes %26
        // and % becomes %25; in the second case / becomes %2F and ? becomes %3F.
        Assert.Contains("OpenURL: line://msg/text/hi%20%26%20100%25", text);
        Assert.Contains("OpenURL: whatsapp://send?text=a%2Fb%3F", text);
    }

    [Theory]
    [InlineData(false, "")]
    [InlineData(true, "1.5,2.25")]
    public void GetLocationInfoCallsBackWithTheFix(bool enabled, string expected)
    {
        // NativeCall is created on a GameObject first, and the location answer is awaited by
        // stepping the engine once.
        NativeCall.Create(new GameObject("App"));
        // The location service is set directly. With the user's permission off, the recorded calls
        // stay empty; with it on, the callback receives '1.5,2.25'.
        Input.location.isEnabledByUser = enabled;
        Input.location.lastData = new LocationInfo(1.5f, 2.25f);

        // Where the locale writes a decimal comma, the fix is still written with points.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            NativeCall.GetLocationInfo(Record());
            EngineHost.Step();
        }
        finally
        {
            // The culture is restored in finally so that a failing call cannot leave the thread in
            // de-DE for later tests.
            Thread.CurrentThread.CurrentCulture = culture;
        }

        Assert.Equal(expected, Calls());
    }

    [Fact]
    public void ReportEventPostsTheSignedForm()
    {
        NativeCall.Create(new GameObject("App"));
        // EventKey and the default proxy are process-wide static state, so both are saved here and
        // restored in finally.
        string eventKey = XNetwork.EventKey;
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        // Port 0 lets the operating system pick a free loopback port.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        try
        {
            XNetwork.EventKey = "salt";
            // Every request is routed through this proxy, which sends the report for
            // api.game.example to the local listener. A proxied HTTP request line carries the
            // absolute URL, which is why served is compared with a full http address.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
            string served = null;
            // Stopping the server ends a wait for a request that never came.
            Thread serving = new Thread(() => { try { served = ServeReport(server, "salt"); } catch (Exception) { } });
            serving.Start();

            using (var log = new TestSupport.LogCapture())
            {
                string data = "{\"event\":\"win\",\"note\":\"a b&c+d\"}";
                NativeCall.ReportEvent(data);
                // Real time bounds the 10-second wait in wall-clock seconds while the request runs
                // on other threads.
                EngineHost.RealTime = true;
                EngineHost.RunUntil(() => log.Has("Event report"), 10f);

                // The server thread must have answered within one second of the log line
                // appearing.
                Assert.True(serving.Join(1000));
                Assert.Equal("POST http://api.game.example/report.php", served);
                // Success is logged with the original JSON, which only happens after the server's
                // 200, given only when the sign matched with the key 'salt'. On failure, the
                // assertion message lists every captured log line.
                Assert.True(log.Has("Event report success:" + data), string.Join("\n", log.Lines));
            }
        }
        finally
        {
            server.Stop();
            WebRequest.DefaultWebProxy = proxy;
            XNetwork.EventKey = eventKey;
        }
    }

    // Answers one request as the report server would: 200 when the form's sign is
    // MD5(key + Base64(data)), else 403. Returns the request line's method and address.
    private static string ServeReport(TcpListener server, string key)
    {
        using (TcpClient client = server.AcceptTcpClient())
        using (NetworkStream stream = client.GetStream())
        {
            // Each read is limited to 5 seconds, so a client that stops sending ends the serving
            // thread instead of hanging it.
            client.ReceiveTimeout = 5000;
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            int length = 0;
            // Header lines are read up to the blank line that ends them, and only Content-Length
            // is kept; 'Content-Length:' has 15 characters, so Substring(15) is the number.
            for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
            }
            char[] body = new char[length];
            // Read may return fewer characters than asked for, so the loop runs until the whole
            // body is in.
            for (int read = 0; read < length;) read += reader.Read(body, read, length - read);

            string sign = null, data = null;
            // Fields are split on & and = before decoding, so an encoded & or = inside a value, as
            // in 'a b&c+d', does not break the split; UrlDecode then turns + back into a space.
            foreach (string field in new string(body).Split('&'))
            {
                string[] pair = field.Split('=');
                if (pair[0] == "sign") sign = WebUtility.UrlDecode(pair[1]);
                if (pair[0] == "data") data = WebUtility.UrlDecode(pair[1]);
            }
            // The expected sign is the MD5 of the key followed by the Base64 of data's UTF-8
            // bytes. A form with no data field always gets 403.
            bool ok = data != null && sign == Md5(key + Convert.ToBase64String(Encoding.UTF8.GetBytes(data)));
            byte[] answer = Encoding.ASCII.GetBytes(ok ? "HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"
                : "HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            stream.Write(answer, 0, answer.Length);
            return requestLine.Substring(0, requestLine.LastIndexOf(' '));
        }
    }

    private static string Md5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            // BitConverter gives 'AB-CD-…', so the dashes are removed and the result is
            // lower-cased to plain hex.
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }
    }

    [Fact]
    public void NativeCallLuaReachesNativeAgent()
    {
        TestSupport.InstallPackage();
        GameObject app = TestSupport.StartApp();

        LuaManager luaMgr = AppSystem.app.Get<LuaManager>();
        // Defines the Lua handler the bridge is expected to reach.
        luaMgr.InvokeString<object>("function NativeAgent.WebViewResult(result) webViewResult = result end");
        // The message has the form name#payload: the part before # picks the NativeAgent function,
        // and the rest is passed as its argument.
        app.GetComponent<NativeCall>().NativeCallLua("WebViewResult#{\"code\":0}");

        Assert.Equal("{\"code\":0}", luaMgr.InvokeString<string>("return webViewResult"));
    }
}
