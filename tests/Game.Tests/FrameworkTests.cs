/*
 * Boots the app with StartApp or Boot, serves zips from a loopback HttpListener, and drives
 * AppManager, LoadManager and GameManager with the calls Lua makes, then waits with Until for a
 * logged line, a Lua global set by a callback, or a recorded update message. Boot builds the
 * loading and start views, records update messages, and waits for the first Version.OnVersion
 * before clearing them and starting the server. The Lua helper runs chunks in LuaManager to read
 * the globals those callbacks write. The last facts check AppSystem.Get and the listener rules,
 * and Messager on its own. Dispose resets the engine host and closes the server, which ends its
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DG.Tweening;
using Framework;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// Hot update, asset packs, views and game scenes, pools, run from their calls on a booted app against
/// a local server; and the AppSystem and Messager rules they rest on.
/// </summary>
public class FrameworkTests : IDisposable
{
    // A zip that replaces Version.lua (hot update) or adds a file (asset pack); "bad.zip" is a cut-off zip.
    static readonly byte[] Hotfix = Zip("lua/Version.lua", "Version = Version or {}\nVersion.version = \"2\"\n" +
        "function Version.OnVersion() XDebug.Log(\"Version.OnVersion \" .. Version.version) end\nreturn Version\n");
    /// <summary>
    /// An asset pack holding a single text file, which the pack test reads back after unpacking.
    /// </summary>
    static readonly byte[] Pack = Zip("pack/hello.txt", "hello");

    /// <summary>
    /// Captures log lines so tests can wait on, or check for, lines written by Lua such as
    /// "Version.OnVersion 2".
    /// </summary>
    readonly TestSupport.LogCapture logs = new TestSupport.LogCapture();
    /// <summary>
    /// Messages with the five-field update shape, recorded by Boot's listener.
    /// </summary>
    readonly List<EventData<string, string, float, string, string>> updates = new List<EventData<string, string, float, string, string>>();
    HttpListener server;
    string url;
    GameObject loading, start;

    public void Dispose()
    {
        EngineHost.Reset();
        logs.Dispose();
        // Closing the server makes the blocked GetContext throw, which ends the serving thread
        // through its catch.
        if (server != null) server.Close();
    }

    [Fact]
    public void HotUpdateUnpacksReportsProgressAndRunsVersionAgain()
    {
        Boot();
        // Starts the hot update against the local server; the test expects the 2048 size argument
        // to show as "2M/2M".
        Mgr<AppManager>().DownloadGameRes(url + "hotfix.zip", 2048f, "news");
        // "Version.OnVersion 2" only appears once the replaced Version.lua has been unpacked and
        // run.
        Until(() => logs.Has("Version.OnVersion 2"));

        Assert.Contains(updates, m => m.eventKey == "update_message" && m.eventData3 == "2M/2M" && m.eventData4 == "news");
        Assert.DoesNotContain(updates, m => m.eventKey == "update_failed");
        Assert.Equal("2M/2M", loading.transform.Find("LbDownloadIntro").GetComponent<UILabel>().text);

        // Only after OnGameReady and one frame does update_complete arrive and the loading view
        // get destroyed. Unity's == null is true for a destroyed object.
        Mgr<AppManager>().OnGameReady();
        EngineHost.Step();
        Assert.Equal("update_complete", updates.Last().eventKey);
        Assert.True(loading == null);
    }

    [Theory]
    [InlineData("missing", "Download error!")]
    [InlineData("bad.zip", "游戏资源下载失败...")]
    public void HotUpdateThatFailsBroadcastsUpdateFailed(string file, string text)
    {
        Boot();
        // "missing" gets a 404 from Serve, and "bad.zip" is half of the hotfix bytes.
        Mgr<AppManager>().DownloadGameRes(url + file, 100f, "");
        Until(() => updates.Any(m => m.eventKey == "update_failed"));
        // Extra frames let the loading view show the failure text.
        EngineHost.Run(0.2f);

        Assert.Equal(text, loading.transform.Find("LoadingText").GetComponent<UILabel>().text);
        // After a failed update, the old Version module is still the one that ran.
        Assert.False(logs.Has("Version.OnVersion 2"));
    }

    [Fact]
    public void AssetPackReportsLoadingThenDoneAndIsThenKnown()
    {
        Boot();
        LoadManager load = Mgr<LoadManager>();
        Assert.False(load.HasAsset("pack", "3"));

        // Every callback call appends "state:progress " to the Lua global calls.
        load.LoadAsset("pack", "3", url + "pack.zip", Lua<LuaFunction>("return function(s, p) calls = (calls or '') .. s .. ':' .. p .. ' ' end"));
        Until(() => Lua<string>("return calls or ''").Contains("1:1"));

        string[] calls = Lua<string>("return calls").Trim().Split(' ');
        Assert.Equal("1:1", calls.Last());
        // Every report before the last is a 0 state (progress), and the last one is 1:1.
        Assert.All(calls.Take(calls.Length - 1), c => Assert.StartsWith("0:", c));
        // The file is unpacked under the app's data path.
        Assert.Equal("hello", File.ReadAllText(Extension.XUtils.DataPath() + "pack/hello.txt"));
        Assert.True(load.HasAsset("pack", "3"));
        // The asset is known only under the version it was loaded with.
        Assert.False(load.HasAsset("pack", "2"));
    }

    [Theory]
    [InlineData("missing")]
    [InlineData("bad.zip")]
    public void AssetPackThatFailsReportsFailureAndStaysUnknown(string file)
    {
        Boot();
        Mgr<LoadManager>().LoadAsset("pack", "3", url + file, Lua<LuaFunction>("return function(s, p) calls = (calls or '') .. s .. ':' .. p .. ' ' end"));
        // 2:0 is the failure report.
        Until(() => Lua<string>("return calls or ''").Contains("2:0"));
        EngineHost.Run(0.2f);

        // The failure is the final report, and no success was reported before it.
        Assert.EndsWith("2:0 ", Lua<string>("return calls"));
        Assert.DoesNotContain("1:1", Lua<string>("return calls"));
        Assert.False(Mgr<LoadManager>().HasAsset("pack", "3"));
    }

    [Fact]
    public void CreateViewMakesTheViewOnceUnderGameAndCloseViewHidesOrDestroysIt()
    {
        Boot();
        Prefab("ShopView");
        GameManager game = Mgr<GameManager>();

        game.CreateView("ShopView", Lua<LuaFunction>("return function(go) made = go end"));
        Until(() => Lua<GameObject>("return made") != null);
        GameObject view = Lua<GameObject>("return made");
        // Views are parented under the object tagged "Game" that Boot created.
        Assert.Same(GameObject.FindWithTag("Game").transform, view.transform.parent);
        // The prefab's Lua module received Awake with the new object and then Start.
        Assert.Same(view, Lua<GameObject>("return ShopView.awoken"));
        Assert.True(Lua<bool>("return ShopView.started"));

        // A second CreateView for the same name hands back the existing view instead of making
        // another.
        game.CreateView("ShopView", Lua<LuaFunction>("return function(go) again = go end"));
        Until(() => Lua<GameObject>("return again") != null);
        Assert.Same(view, Lua<GameObject>("return again"));
        Assert.Equal(1, view.transform.parent.childCount);

        // CloseView with false only deactivates the view; with true it destroys it, which Unity
        // applies at the end of the frame, hence the Step.
        game.CloseView(view, false);
        Assert.False(view.activeSelf);
        game.CloseView(view, true);
        EngineHost.Step();
        Assert.True(view == null);
    }

    [Fact]
    public void EnterGameHidesTheMainViewsAndExitGameShowsThemAgain()
    {
        Boot();
        Prefab("PoolGame");

        Mgr<GameManager>().EnterGame("PoolGame", Lua<LuaFunction>("return function(go) made = go end"));
        Until(() => Lua<GameObject>("return made") != null);
        GameObject game = Lua<GameObject>("return made");
        Assert.Same(GameObject.FindWithTag("Game").transform, game.transform.parent);
        Assert.Same(game, Lua<GameObject>("return PoolGame.awoken"));
        // Entering a game hides the start view.
        Assert.False(start.activeSelf);
        // This call succeeds only while a second scene is loaded; after ExitGame the same call
        // throws.
        UnityEngine.SceneManagement.SceneManager.GetSceneAt(1);

        Mgr<GameManager>().ExitGame();
        Assert.True(start.activeSelf);
        Assert.Throws<ArgumentException>(() => UnityEngine.SceneManagement.SceneManager.GetSceneAt(1));
    }

    [Fact]
    public void ClicksReachTheLuaFunctionBoundLastUntilRemovedOrCleared()
    {
        Boot();
        LuaBehaviour behaviour = ShopView().GetComponent<LuaBehaviour>();
        GameObject buy = behaviour.transform.Find("Buy").gameObject;
        // Each function appends its tag to clicks and stores the clicked object, so the output
        // shows which binding ran.
        LuaFunction Click(string tag) => Lua<LuaFunction>("return function(go) clicks = (clicks or '') .. '" + tag + "' clicked = go end");

        behaviour.AddClick(buy, Click("a"));
        // The second binding replaces the first, so one click yields only "b", and the click after
        // RemoveClick adds nothing.
        behaviour.AddClick(buy, Click("b"));
        NGUIHost.Click(buy);
        behaviour.RemoveClick(buy);
        NGUIHost.Click(buy);
        Assert.Equal("b", Lua<string>("return clicks"));
        Assert.Same(buy, Lua<GameObject>("return clicked"));

        behaviour.AddClick(buy, Click("c"));
        behaviour.ClearClick();
        Assert.Throws<LuaException>(() => NGUIHost.Click(buy)); // the listener keeps calling the disposed function
    }

    [Fact]
    public void SendEventSwitchesTheStartViewBetweenLoginLobbyAndMoreGames()
    {
        Boot();
        LuaBehaviour behaviour = ShopView().GetComponent<LuaBehaviour>();
        Transform login = start.transform.Find("LoginBackground"), lobby = start.transform.Find("LobbyBackground"),
            more = start.transform.Find("MoreGameBackground");

        // enter_lobby hides the login and shows the lobby. show_more_game moves the lobby to
        // z=100000 and brings the more-games view to z=0.
        behaviour.SendEvent("enter_lobby");
        behaviour.SendEvent("show_more_game");
        Assert.True(!login.gameObject.activeSelf && lobby.gameObject.activeSelf);
        Assert.True(lobby.localPosition.z == 100000f && more.localPosition.z == 0f);

        behaviour.SendEvent("hide_more_game");
        behaviour.SendEvent("exit_lobby");
        Assert.True(login.gameObject.activeSelf && !lobby.gameObject.activeSelf);
        Assert.True(lobby.localPosition.z == 0f && more.localPosition.z == 100000f);
    }

    [Fact]
    public void PoolGivesActiveInstancesAtTheParentAndReusesReleasedOnes()
    {
        Boot();
        Prefab("Ball");
        GameManager game = Mgr<GameManager>();
        // Sets up a pool named "balls" built from the "Ball" resource.
        game.CreatePool("balls", 1, 4, "Ball");
        GameObject table = new GameObject("Table");
        table.transform.position = new Vector3(5f, 1f, 0f);

        GameObject a = game.GetPool("balls", table), b = game.GetPool("balls", table);
        Assert.NotSame(a, b);
        // A pooled instance comes back active, parented to the given object and at its position.
        Assert.True(a.activeSelf && a.transform.parent == table.transform && a.transform.position == table.transform.position);

        a.transform.DOMove(Vector3.one * 9f, 1f);
        // Releasing an instance kills its tweens and deactivates it, and the next Get returns that
        // same instance.
        game.ReleasePool("balls", a);
        Assert.False(DOTween.IsTweening(a.transform));
        Assert.False(a.activeSelf);
        Assert.Same(a, game.GetPool("balls", table));
    }

    [Fact]
    public void GetAnswersTheFirstManagerInOrderAlsoForABaseType()
    {
        StartApp();
        // Asking for the base Manager type returns the LuaManager.
        Assert.IsType<LuaManager>(AppSystem.app.Get<Manager>());
    }

    [Fact]
    public void ListenersAddedDuringABroadcastWaitForTheNextOne()
    {
        StartApp();
        var seen = new List<string>();
        var late = new Listener(m => seen.Add("late:" + m.eventKey));
        var first = new Listener(m =>
        {
            seen.Add("first:" + m.eventKey);
            // The listener added while "one" is being delivered first hears "two".
            if (m.eventKey == "one") AppSystem.app.AddListener(late);
        });
        AppSystem.app.AddListener(first);

        AppSystem.app.messager.Broadcast("one");
        AppSystem.app.messager.Broadcast("two");
        Assert.Equal(new[] { "first:one", "first:two", "late:two" }, seen);
    }

    [Fact]
    public void RemoveListenerDropsOneRegistrationAndIgnoresAnAbsentListener()
    {
        StartApp();
        int count = 0;
        var twice = new Listener(m => count++);
        AppSystem.app.AddListener(twice);
        // The same listener is added twice; one RemoveListener drops one registration, and
        // removing a listener that was never added does nothing.
        AppSystem.app.AddListener(twice);

        AppSystem.app.RemoveListener(twice);
        AppSystem.app.RemoveListener(new Listener(m => { }));
        AppSystem.app.messager.Broadcast("x");
        Assert.Equal(1, count);
    }

    [Fact]
    public void MessagerDeliversTheSamePayloadToEveryHandlerUntilRemoved()
    {
        var messager = new Messager<string>();
        // A broadcast with no listeners must not throw.
        messager.Broadcast("nobody");
        var got = new List<string>();
        Messager<string>.MessageHandler a = d => got.Add("a" + d.GetMessage<EventData<string, string, float, string, string>>()?.eventData1);
        // GetMessage with a different payload shape returns null rather than throwing.
        Messager<string>.MessageHandler b = d => got.Add("b" + (d.GetMessage<EventData<string, int>>() == null));
        messager.AddListener(a);
        messager.AddListener(b);

        // Broadcast with these arguments produces an EventData<string, string, float, string,
        // string>, which handler a reads as eventData1 "text".
        messager.Broadcast("k", "text", 1f, "", "");
        messager.RemoveListener(a);
        messager.Broadcast("k", "text", 1f, "", "");
        Assert.Equal(new[] { "atext", "bTrue", "bTrue" }, got);
    }

    // ---- helpers ----

    sealed class Listener : IMessage
    {
        /// <summary>
        /// Adapts a lambda to IMessage so tests can register plain actions with AppSystem.
        /// </summary>
        readonly Action<IEventData<string>> on;
        public Listener(Action<IEventData<string>> on) { this.on = on; }
        public void OnMessage(IEventData<string> data) { on(data); }
    }

    static T Mgr<T>() where T : Manager { return AppSystem.app.Get<T>(); }

    /// <summary>
    /// Runs a Lua chunk in the app's LuaManager and returns its result as T, which is how tests
    /// read the globals that callbacks write.
    /// </summary>
    static T Lua<T>(string chunk) { return Mgr<LuaManager>().InvokeString<T>(chunk); }

    static void StartApp()
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage();
        new GameObject("AppStart").AddComponent<AppStart>();
    }

    /// <summary>The first scene as the example builds it, the app booted until Lua ran Version.OnVersion, and a
    /// local server with the zips; update messages are recorded.</summary>
    void Boot()
    {
        StartApp();
        // The "Game" tag is where CreateView and EnterGame parent what they make.
        new GameObject("Game").tag = "Game";
        loading = new GameObject("LoadingView");
        Child<UILabel>(loading, "LoadingText");
        Child<UIProgressBar>(loading, "ProgressBar");
        // LbDownloadIntro gets its own child Label.
        Child<UILabel>(Child<UILabel>(loading, "LbDownloadIntro").gameObject, "Label");
        loading.AddComponent<LoadingView>();
        start = new GameObject("StartView");
        Child<Transform>(start, "LoginBackground");
        Child<Transform>(start, "LobbyBackground");
        Child<Transform>(start, "MoreGameBackground");
        start.AddComponent<StartView>();
        AppSystem.app.AddListener(new Listener(m =>
        {
            var msg = m.GetMessage<EventData<string, string, float, string, string>>();
            if (msg != null) updates.Add(msg);
        }));
        // The first OnVersion means the app finished booting; the messages recorded so far are
        // then cleared so tests only see their own.
        Until(() => logs.Has("Version.OnVersion 1"));
        updates.Clear();
        // The server starts only after boot, so its URL is fresh for each test.
        Serve(new Dictionary<string, byte[]> { { "hotfix.zip", Hotfix }, { "pack.zip", Pack }, { "bad.zip", Hotfix.Take(Hotfix.Length / 2).ToArray() } });
    }

    /// <summary>A prefab with a child "Buy", and its Lua module recording Awake(go) and Start().</summary>
    static void Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // The child is added after registration, to the same object, so the registered prefab has
        // "Buy" too.
        EngineHost.AddResource(name, prefab);
        Child<Transform>(prefab, "Buy");
        // Defines the prefab's Lua module with Awake and Start, each recording into the module
        // table.
        Lua<object>(name + " = {} function " + name + ".Awake(go) " + name + ".awoken = go end function " + name + ".Start() " + name + ".started = true end");
    }

    /// <summary>The view "ShopView" as CreateView makes it.</summary>
    static GameObject ShopView()
    {
        Prefab("ShopView");
        Mgr<GameManager>().CreateView("ShopView", Lua<LuaFunction>("return function(go) made = go end"));
        Until(() => Lua<GameObject>("return made") != null);
        // Reads the object that the callback stored in the Lua global made.
        return Lua<GameObject>("return made");
    }

    static void Until(Func<bool> done)
    {
        Assert.True(TestSupport.Until(done), "timed out");
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        // A new GameObject already has a Transform, so GetComponent returns it; other component
        // types are added.
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    static byte[] Zip(string path, string text)
    {
        var data = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable. Disposing the archive writes the zip's central
        // directory, so ToArray comes after the using blocks.
        using (var zip = new ZipArchive(data, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(zip.CreateEntry(path).Open()))
        {
            writer.Write(text);
        }
        return data.ToArray();
    }

    /// <summary>Serves the files on 127.0.0.1 at a free port; any other path answers 404.</summary>
    void Serve(Dictionary<string, byte[]> files)
    {
        // Port 0 lets the OS pick a free port. The probe is stopped so that HttpListener can bind
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // A background thread, so it cannot keep the test process alive.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = server.GetContext();
                    // Matching is on the request path without its leading slash, so "hotfix.zip"
                    // answers "/hotfix.zip".
                    if (files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out byte[] body))
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing the response sends the body or the 404.
                    context.Response.Close();
                }
            }
            catch (Exception) { } // the listener was closed
        }) { IsBackground = true }.Start();
    }
}
