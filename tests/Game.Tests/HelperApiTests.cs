/*
 * Exercises the scripting helpers end to end. The constructor gives each test a fresh engine and a
 * LuaManager whose globals hold a `calls` table and a `record` function, and Dispose tears both
 * down again. Lua functions built by Fn act as callbacks for C# and Lua calls alike. Calls reads
 * back what they recorded, so assertions compare one joined string. Engine time moves only when a
 * test calls EngineHost.Run, Step or RunUntil, so each check sees the state between those steps.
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
/// The helper APIs the scripts call: XObject, XDevice, XNetwork, MotionArgs and the sliders through
/// their wraps, from Lua run by a LuaManager; XUtils and XTween (no wrap) from C#, with Lua
/// functions as the callbacks. Lua records what it is told in the table `calls`.
/// </summary>
public class HelperApiTests : IDisposable
{
    private LuaManager lua;
    /// <summary>
    /// Captured as the field initialises, before the constructor switches the thread to the
    /// invariant culture, so Dispose can put the caller's culture back.
    /// </summary>
    private readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

    public HelperApiTests()
    {
        // The fresh engine must exist before StartLua, because StartLua creates the LuaManager's
        // GameObject inside it.
        TestSupport.Fresh();
        // Keeps C# number formatting and parsing off the machine's culture, so results such as
        // "15.35K" or reported.ToString() have the same decimal and group marks everywhere.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        StartLua();
    }

    public void Dispose()
    {
        // Lua is closed while the engine still exists; only then is the engine reset.
        lua.Close();
        EngineHost.Reset();
        Thread.CurrentThread.CurrentCulture = culture;
    }

    private void StartLua()
    {
        lua = new GameObject("Lua").AddComponent<LuaManager>();
        // record turns each argument into text with tostring and joins them with spaces into one
        // entry. select('#') also counts nil arguments, so they appear as "nil". For example,
        // record('ping', true, 'pong') stores "ping true pong". The chunk returns nil so
        // InvokeString has a value to hand back.
        lua.InvokeString<object>(@"
            calls = {}
            function record(...)
                local parts = {}
                for i = 1, select('#', ...) do parts[#parts + 1] = tostring((select(i, ...))) end
                calls[#calls + 1] = table.concat(parts, ' ')
            end
            return nil");
    }

    private LuaFunction Fn(string body)
    {
        // The body runs inside a vararg function, so callers reach their arguments through `...`.
        // Fn("record('moved')") therefore yields a callback that stores "moved" whatever it is
        // passed.
        return lua.InvokeString<LuaFunction>("return function(...) " + body + " end");
    }

    private string Calls()
    {
        // An empty `calls` table joins to "", which is what tests expect while no callback has
        // fired yet.
        return lua.InvokeString<string>("return table.concat(calls, ',')");
    }

    private static T Widget<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void XObjectSetsAndReadsWidgetsFromLua()
    {
        UILabel label = Widget<UILabel>("Label");
        UIInput input = Widget<UIInput>("Input");
        UISprite sprite = Widget<UISprite>("Sprite");
        UIAtlas atlas = Widget<UIAtlas>("Atlas");
        // The atlas entry is 64 by 32. Once the sprite is set to 'coin', GetSize reports those
        // numbers, as the assertion below expects.
        atlas.spriteList.Add(new UISpriteData { name = "coin", width = 64, height = 32 });
        sprite.atlas = atlas;
        // Four characters of 16 to a line, one line high.
        UILabel clamp = Widget<UILabel>("Clamp");
        clamp.width = 64;
        clamp.height = 16;

        LuaFunction run = Fn(@"
            local label, input, sprite, clamp = ...
            XObject.SetLabel(label, 'Score')
            XObject.SetInput(input, 'Ann')
            XObject.SetSprite(sprite, 'coin')
            XObject.SetDepth(sprite, 7)
            XObject.SetColor(sprite, 'ff0000')
            XObject.SetColor(label, '#00ff0080')
            XObject.SetSize(label, 30, 40)
            XObject.SetVisible(input, false)
            XObject.SetClampLabel(clamp, 'Long name')
            local size = XObject.GetSize(sprite)
            return table.concat({ XObject.GetLabel(label), XObject.GetInput(input), size.x, size.y,
                XObject.GetDepth(sprite), tostring(XObject.IsVisible(input)), XObject.GetLabel(clamp) }, '|')");

        // The values come back in concat order: label, input, size x and y, depth, visibility and
        // the clamped label. "Long name" does not fit the four-character box, so it ends as
        // "Lon...".
        Assert.Equal("Score|Ann|64|32|7|false|Lon...", run.Call(new object[] { label.gameObject, input.gameObject, sprite.gameObject, clamp.gameObject })[0]);
        Assert.Equal(Color.red, sprite.color);
        // '#00ff0080' carries an alpha byte of 0x80, giving 128/255. 'ff0000' has no alpha byte,
        // so the sprite's red above stays fully opaque.
        Assert.Equal(new Color(0f, 1f, 0f, 128 / 255f), label.color);
        Assert.Equal(new Vector2(30, 40), label.localSize);
    }

    [Fact]
    public void XObjectDragOverDragOutAndSubmitReachLuaFromTheHostsInput()
    {
        GameObject slot = new GameObject("Slot");
        UIInput input = Widget<UIInput>("Input");
        Fn(@"
            local slot, input = ...
            XObject.AddDragOver(slot, function(go) record('over', go == slot) end)
            XObject.AddDragOut(slot, function(go) record('out', go == slot) end)
            XObject.AddInputSubmit(input, function() record('submit', XObject.GetInput(input)) end)").Call(slot, input.gameObject);

        input.value = "Ann";
        // A drag arriving with a card fires the drag-over callback; the following call, with false
        // and no card, fires drag-out. Both callbacks receive the slot itself, so each records
        // "true".
        NGUIHost.DragOver(slot, true, new GameObject("Card"));
        NGUIHost.DragOver(slot, false, null);
        // The submit callback reads the input at the moment it fires, so it sees the "Ann" set
        // just before.
        NGUIHost.Submit(input.gameObject);
        Assert.Equal("over true,out true,submit Ann", Calls());
    }

    // Both colour setters read a hex string with or without '#'; anything else gives white.
    [Theory]
    [InlineData("ff0000", "FF0000FF")]
    [InlineData("#FF000080", "FF000080")]
    [InlineData("f00", "FF0000FF")]
    [InlineData("red", "FFFFFFFF")]
    [InlineData("#12345", "FFFFFFFF")]
    [InlineData("", "FFFFFFFF")]
    [InlineData(null, "FFFFFFFF")]
    public void ColourStringsFromLuaFallBackToWhite(string colour, string expected)
    {
        UILabel label = Widget<UILabel>("Label");
        // Both setters receive the same arguments, so one colour string is checked against the
        // main colour and the outline colour together.
        Fn("XObject.SetColor(...) XObject.SetOutlineColor(...)").Call(label.gameObject, colour);
        // The expected hex is parsed with Unity's own parser, so the comparison is between Color
        // values. For example, "f00" expands to opaque red, while five digits or a word like "red"
        // land on white.
        ColorUtility.TryParseHtmlString("#" + expected, out Color want);
        Assert.Equal(want, label.color);
        Assert.Equal(want, label.effectColor);
    }

    [Fact]
    public void XTweenMovesScalesFadesAndFliesThenCallsLuaOnce()
    {
        GameObject moved = new GameObject("Moved");
        GameObject scaled = new GameObject("Scaled");
        UISprite faded = Widget<UISprite>("Faded");
        GameObject flown = new GameObject("Flown");

        // Every tween lasts 0.5 seconds, so the 0.25-second step below stops each of them half
        // way.
        XTween.Move(moved, 0.5f, new Vector3(100, 0, 0), Fn("record('moved')"));
        XTween.Scale(scaled, 0.5f, new Vector3(2, 2, 2), Fn("record('scaled')"));
        XTween.Alpha(faded.gameObject, 0.5f, 0f, Fn("record('faded')"));
        XTween.BezierFly(flown, Vector3.zero, new Vector3(200, 0, 0), 0.5f, Fn("record('flown')"));

        EngineHost.Run(0.25f);
        Assert.InRange(moved.transform.localPosition.x, 1f, 99f);
        Assert.InRange(faded.alpha, 0.01f, 0.99f);
        // Start and end both have y = 0, so a y above 50 at mid flight shows the path bends rather
        // than running straight.
        Assert.True(flown.transform.localPosition.y > 50f, "the flight arcs above the straight line");
        Assert.Equal("", Calls());

        // A full second is well past every tween's end. Each callback must have fired exactly
        // once, in the order the tweens were started.
        EngineHost.Run(1f);
        Assert.Equal(new Vector3(100, 0, 0), moved.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 2), scaled.transform.localScale);
        Assert.Equal(0f, faded.alpha);
        Assert.Equal(new Vector3(200, 0, 0), flown.transform.localPosition);
        Assert.Equal("moved,scaled,faded,flown", Calls());
    }

    [Fact]
    public void APropThrownAgainMidFlightFliesFromItsNewStartAndOnlyItsLastFlightLands()
    {
        // PlayProp runs inside a started app with the package installed. Its sound log is what the
        // capture below checks.
        TestSupport.InstallPackage();
        TestSupport.StartApp();
        GameObject prop = new GameObject("Prop");
        prop.AddComponent<UISprite>();
        prop.AddComponent<UISpriteAnimation>();
        UISprite kiss = Widget<UISprite>("Kiss"), hammer = Widget<UISprite>("Hammer");
        kiss.spriteName = "prop_kiss";
        hammer.spriteName = "prop_hammer";
        using (var logs = new TestSupport.LogCapture())
        {
            XTween.PlayProp(prop, kiss.gameObject, Vector3.zero, new Vector3(100, 0, 0), Fn("record('kiss')"));
            EngineHost.Run(0.5f);
            // The second throw comes half way through the kiss flight. It restarts the same prop
            // from (0, 200, 0), and the kiss callback and sound are dropped.
            XTween.PlayProp(prop, hammer.gameObject, new Vector3(0, 200, 0), new Vector3(0, 300, 0), Fn("record('hammer')"));
            EngineHost.Run(0.5f);
            // The new flight runs from y 200 to 300 along x = 0, so x must already be at 0 and not
            // left on the kiss path.
            Assert.Equal(0f, prop.transform.position.x, 3);
            Assert.InRange(prop.transform.position.y, 200f, 300f);
            EngineHost.Run(2f);
            Assert.Equal(new Vector3(0, 300, 0), prop.transform.position);
            Assert.Equal("hammer", Calls());
            Assert.False(logs.Has("snd_prop_kiss"));
            Assert.True(logs.Has("snd_prop_hammer"));
        }
    }

    [Fact]
    public void WindowsAndIconsFollowTheRunningTween()
    {
        UIWidget window = Widget<UIWidget>("Window");
        XTween.CloseWindow(window.gameObject, 0.4f, Fn("record('closed')"));
        // This step stops the 0.4-second close half way.
        EngineHost.Run(0.2f);
        // Opening it again half way stops the close: its hiding and its callback never come.
        XTween.ShowWindow(window.gameObject, 0.4f, Fn("record('shown')"));
        EngineHost.Run(1f);
        Assert.Equal("shown", Calls());
        Assert.True(XObject.IsVisible(window.gameObject));
        Assert.Equal(Vector3.one, window.transform.localScale);
        Assert.Equal(1f, window.alpha);

        XTween.CloseWindow(window.gameObject, 0.4f, Fn("record('closed')"));
        EngineHost.Run(1f);
        Assert.Equal("shown,closed", Calls());
        Assert.False(XObject.IsVisible(window.gameObject));
        // After a full close the window is hidden and fully transparent, and its callback came
        // once after "shown".
        Assert.Equal(0f, window.alpha);

        // A shake asked for while the icon moves is dropped; once it rests, the icon hops, shakes
        // and lands where it was.
        GameObject icon = new GameObject("Icon");
        XTween.Move(icon, 0.5f, new Vector3(0, 50, 0));
        XTween.ShakeIcon(icon, Fn("record('shaken')"));
        EngineHost.Run(2f);
        Assert.Equal("shown,closed", Calls());
        XTween.ShakeIcon(icon, Fn("record('shaken')"));
        // Half a second into the shake the icon is away from its rest point. By the following 1.5
        // seconds it has returned exactly, with no rotation left over.
        EngineHost.Run(0.5f);
        Assert.NotEqual(new Vector3(0, 50, 0), icon.transform.localPosition);
        EngineHost.Run(1.5f);
        Assert.Equal("shown,closed,shaken", Calls());
        Assert.Equal(new Vector3(0, 50, 0), icon.transform.localPosition);
        Assert.Equal(Vector3.zero, icon.transform.eulerAngles);
    }

    [Fact]
    public void MotionArgsFromLuaDriveMoveTo()
    {
        // The Lua table target becomes the Vector3 (0, 120, 0). Ease 1 is linear, per the Lua
        // comment, which makes the mid-point below predictable.
        MotionArgs args = lua.InvokeString<MotionArgs>(@"
            local args = MotionArgs.New()
            args.target = { x = 0, y = 120, z = 0 }
            args.duration = 0.5
            args.delay = 0.25
            args.ease = 1 -- Linear
            return args");
        GameObject go = new GameObject("Moved");
        XTween.MoveTo(go, args, Fn("record('arrived')"));

        // 0.2 seconds is still inside the 0.25-second delay, so the object has not moved.
        EngineHost.Run(0.2f);
        Assert.Equal(0f, go.transform.localPosition.y);
        EngineHost.Run(0.3f);
        // At 0.5 seconds in total, 0.25 seconds of the 0.5-second move have passed. Linear easing
        // gives 0.5 × 120 = 60, inside 50 to 70.
        Assert.InRange(go.transform.localPosition.y, 50f, 70f);
        EngineHost.Run(0.5f);
        Assert.Equal(new Vector3(0, 120, 0), go.transform.localPosition);
        Assert.Equal("arrived", Calls());
    }

    [Fact]
    public void SlidersReportValuesWithinRangeToLua()
    {
        UISlider chips = Widget<UISlider>("Chips");
        UISliderRange range = chips.gameObject.AddComponent<UISliderRange>();
        range.lbValue = Widget<UILabel>("ChipsLabel");
        UISlider amount = Widget<UISlider>("Amount");
        UISliderValue value = amount.gameObject.AddComponent<UISliderValue>();
        LuaFunction getValue = Fn("return (...):GetValue()");

        // The chips range is 100 to 500 with 900 asked for; 900 is held to 500, which is reported
        // at once. The amount range is 0 to 1000 with -5 asked for; -5 is held to 0 and reported
        // the same way.
        Fn(@"local range, value = ...
            range:SetRange(100, 500, 900, function(v) record('range', v) end)
            value:SetLuaFunCall(function(v) record('value', v) end)
            value:SetRange(0, 1000, -5, 0)").Call(range, value);
        // Half way maps to 100 + 0.5 × (500 − 100) = 300, which is also written to lbValue. A
        // quarter of 0 to 1000 gives 250.
        chips.value = 0.5f;
        amount.value = 0.25f;
        Assert.Equal("range 500,value 0,range 300,value 250", Calls());
        Assert.Equal("300", range.lbValue.text);
        // GetValue comes back through Lua as a number, which reaches C# as a double.
        Assert.Equal(250.0, getValue.Call(new object[] { value })[0]);
    }

    // The value is kept within [min, max] (a max below min leaves min alone); reverse turns the slider.
    [Theory]
    [InlineData(0, 1000, 1500, 0, 1f, 1000)]
    [InlineData(0, 1000, 250, 1, 0.75f, 250)]
    [InlineData(500, 100, 300, 0, 0f, 500)]
    public void SliderValueKeepsItsRange(long min, long max, long set, int reverse, float position, long reported)
    {
        UISlider slider = Widget<UISlider>("Amount");
        UISliderValue value = slider.gameObject.AddComponent<UISliderValue>();
        // With reverse 1, the value 250 of 0 to 1000 sits at 1 − 0.25 = 0.75 on the slider. With
        // min 500 and max 100, asking for 300 gives 500 at position 0, and 1500 on 0 to 1000 is
        // held to 1000.
        Fn(@"local value, min, max, set, reverse = ...
            value:SetLuaFunCall(function(v) record(v) end)
            value:SetRange(min, max, set, reverse)").Call(new object[] { value, min, max, set, reverse });
        Assert.Equal(position, slider.value);
        Assert.Equal(reported.ToString(), Calls());
    }

    [Fact]
    public void XUtilsHashesCutsNamesTurnsAndCreatesPrefabs()
    {
        // This is the well-known MD5 of "abc", in lowercase hex. Hashing a file with that content
        // must give the same string.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", XUtils.MD5("abc"));
        File.WriteAllText("abc.txt", "abc");
        Assert.Equal(XUtils.MD5("abc"), XUtils.MD5file("abc.txt"));
        // A missing file surfaces as a plain Exception whose message begins with "md5file() fail".
        Assert.StartsWith("md5file() fail", Assert.Throws<Exception>(() => XUtils.MD5file("missing.txt")).Message);
        // Substr keeps the first n characters and leaves a shorter string unchanged.
        Assert.Equal("Bill", XUtils.Substr("Billiards", 4));
        Assert.Equal("Bil", XUtils.Substr("Bil", 4));
        // The name is the URL's last path segment without its extension.
        Assert.Equal("coin", XUtils.UrlToName("http://cdn.example/ui/icons/coin.png"));
        // Turning (1, 0, 0) by 90 degrees gives (0, 1, 0) within five decimals.
        Vector3 turned = XUtils.RotateVector(new Vector3(1, 0, 0), 90);
        Assert.Equal(0f, turned.x, 5);
        Assert.Equal(1f, turned.y, 5);
        // A three-point Bézier at t = 0.5 is 0.25·P0 + 0.5·P1 + 0.25·P2 = (0 + 50 + 50, 0 + 100 +
        // 0) = (100, 100, 0).
        Assert.Equal(new Vector3(100, 100, 0), XTween.Bezier(new[] { Vector3.zero, new Vector3(100, 200, 0), new Vector3(200, 0, 0) }, 0.5f));

        GameObject prefab = new GameObject("Item");
        prefab.transform.localPosition = new Vector3(5, 5, 0);
        prefab.SetActive(false);
        EngineHost.AddResource("Prefabs/Item", prefab);
        // The app is started before CreatePrefab is called.
        AppSystem.Start(new GameObject("App"));
        Transform parent = new GameObject("List").transform;
        GameObject item = XUtils.CreatePrefab("Prefabs/Item", parent);
        Assert.Same(parent, item.transform.parent);
        // The copy is parented and reset to the parent's origin, and it is switched on even though
        // the prefab was inactive.
        Assert.Equal(Vector3.zero, item.transform.localPosition);
        Assert.True(item.activeSelf);
    }

    // Rounded K/M/B, whole K/M/B and grouped-or-millions at the edges of each band.
    [Theory]
    [InlineData(9999L, "9999", "9999", "9,999")]
    [InlineData(-9999L, "-9999", "-9999", "-9,999")]
    [InlineData(10000L, "10K", "10K", "10,000")]
    [InlineData(15350L, "15.35K", "15K", "15,350")]
    [InlineData(999999L, "1000K", "999K", "999,999")]
    [InlineData(1000000L, "1M", "1M", "1M")]
    [InlineData(-2500000L, "-2.5M", "-2M", "-2M")]
    [InlineData(1000000000L, "1B", "1B", "1,000M")]
    [InlineData(long.MinValue, "-9223372036.85B", "-9223372036B", "-9,223,372,036,854M")]
    public void NumbersFormatAtTheBoundaries(long num, string number, string integer, string million)
    {
        // Example with 15350: FormatNumber rounds to two decimals, giving 15.35K. FormatToInteger
        // cuts the fraction, giving 15K. FormatToMillion groups digits below a million. At 999999
        // rounding carries over to "1000K", while the whole-number form stays at 999K.
        // long.MinValue formats without overflow.
        Assert.Equal(number, XUtils.FormatNumber(num));
        Assert.Equal(integer, XUtils.FormatToInteger(num));
        Assert.Equal(million, XUtils.FormatToMillion(num));
    }

    [Theory]
    [InlineData("1,500", 1500)]
    [InlineData("2.5k", 2500)]
    [InlineData("1,5K", 15000)]
    [InlineData("1.5M", 1500000)]
    [InlineData("-3B", -3e9)]
    [InlineData("2T", 2e12)]
    [InlineData("K", 0)]
    [InlineData("abc", 0)]
    [InlineData("", 0)]
    [InlineData(null, 0)]
    public void StringsReadAsNumbers(string text, double expected)
    {
        // Commas are dropped before the suffix is applied, so "1,5K" is 15 × 1000. Suffixes may be
        // lower case, and T means 10^12. A bare suffix, text that is not a number, "" and null all
        // read as 0.
        Assert.Equal(expected, XUtils.StringToNumber(text));
    }

    [Fact]
    public void XDeviceAnswersAndItsCacheSurvivesARestart()
    {
        string facts = lua.InvokeString<string>(@"
            XDevice.SetCache('best', '42')
            XDevice.SetScreenOrientation(true)
            local portrait = XDevice.GetScreenOrientation()
            XDevice.SetScreenOrientation()
            return table.concat({ XDevice.GetScreenWidth(), XDevice.GetScreenHeight(), XDevice.GetNativeWidth(),
                XDevice.GetNetworkType(), tostring(XDevice.IsWifi()), portrait, XDevice.GetScreenOrientation(),
                XDevice.GetLanguageName(), tostring(#XDevice.GetUDID() > 0), XDevice.GetIMSI() }, '|')");
        // The host reports a 1280 by 720 screen and network type 2 (Wi-Fi). Orientation is 1 after
        // SetScreenOrientation(true) and 3 after calling it with no argument. The IMSI is empty.
        Assert.Equal("1280|720|1280|2|true|1|3|" + CultureInfo.CurrentUICulture.Name + "|true|", facts);
        string uuid = lua.InvokeString<string>("return XDevice.GetUUID()");

        // A restart: a new player on the same data folder reads PlayerPrefs from its file again.
        string folder = EngineHost.PersistentDataPath;
        // The same steps as Dispose, except the data folder is put back before Lua restarts, so
        // the stored cache and UUID can be read again.
        lua.Close();
        EngineHost.Reset();
        EngineHost.PersistentDataPath = folder;
        StartLua();
        Assert.Equal("42|" + uuid, lua.InvokeString<string>("return XDevice.GetCache('best') .. '|' .. XDevice.GetUUID()"));
        lua.InvokeString<object>("XDevice.DeleteKey('best') return nil");
        EngineHost.PersistentDataPath = folder;
        // A deleted key reads as an empty string.
        Assert.Equal("", lua.InvokeString<string>("return XDevice.GetCache('best')"));
    }

    [Fact]
    public void XNetworkFetchesFromALocalServer()
    {
        // Both strings are 16 UTF-8 bytes, so the server's Crypt uses a 128-bit AES key with a
        // 16-byte IV.
        const string key = "0123456789abcdef", vec = "fedcba9876543210";
        // Binding to port 0 lets the OS pick a free port. The probe is then stopped so
        // HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        string posted = null;
        Thread serving = new Thread(() =>
        {
            try
            {
                // Serves requests until server.Stop makes GetContext throw, which the catch below
                // ends quietly.
                while (true)
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("pong");
                    if (context.Request.Url.AbsolutePath == "/missing")
                    {
                        // The "pong" body is still written for this path, yet the Lua callback
                        // receives ok false and an empty body ("missing false 0").
                        context.Response.StatusCode = 404;
                    }
                    else if (context.Request.HttpMethod == "POST")
                    {
                        // The form's data is the request encrypted; the answer is raw ciphertext.
                        string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // The form carries data first and sign second. The data is form-encoded
                        // base64 of the ciphertext, so it is URL-decoded and then base64-decoded
                        // before being decrypted.
                        string data = WebUtility.UrlDecode(form.Split('&')[0].Substring("data=".Length));
                        posted = Encoding.UTF8.GetString(Crypt(key, vec, false, Convert.FromBase64String(data))) + " " + form.Split('&')[1];
                        // The reply is raw ciphertext bytes, not base64, which is what DecryptData
                        // is given in the Lua callback.
                        body = Crypt(key, vec, true, Encoding.UTF8.GetBytes("{\"coins\":5}"));
                    }
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        });
        serving.Start();
        try
        {
            Fn(@"local url = ...
                XNetwork.SetPrivateKey('" + key + "', '" + vec + @"', 'salt')
                XNetwork.Request(url .. 'ping', function(ok, body) record('ping', ok, body) end)
                XNetwork.Request(url .. 'missing', function(ok, body) record('missing', ok, #body) end)").Call(url);
            string[] request = XNetwork.EncryptData("{\"buy\":1}");
            // The signature is the MD5 of the salt followed by the base64 data, here "salt" plus
            // request[0].
            Assert.Equal(XUtils.MD5("salt" + request[0]), request[1]);
            WWWForm form = new WWWForm();
            form.AddField("data", request[0]);
            form.AddField("sign", request[1]);
            XNetwork.Request(url + "shop", form, Fn("local ok, body = ... record('shop', ok, XNetwork.DecryptData(body))"));

            // Real time lets the requests finish while frames run. RunUntil waits up to 10 seconds
            // for all three records.
            EngineHost.RealTime = true;
            EngineHost.RunUntil(() => lua.InvokeString<int>("return #calls") == 3, 10f);
            string[] calls = Calls().Split(',');
            // The replies may arrive in any order, so the records are sorted before comparing.
            Array.Sort(calls, StringComparer.Ordinal);
            Assert.Equal(new[] { "missing false 0", "ping true pong", "shop true {\"coins\":5}" }, calls);
            Assert.Equal("{\"buy\":1} sign=" + request[1], posted);
        }
        finally
        {
            // Stopping the listener unblocks the serving thread. The Join is capped so a stuck
            // thread cannot hang the test run.
            server.Stop();
            serving.Join(5000);
        }
    }

    // The server's side of AES-CBC (PKCS7), apart from XNetwork's.
    private static byte[] Crypt(string key, string vec, bool encrypt, byte[] input)
    {
        using (Aes aes = Aes.Create())
        using (ICryptoTransform transform = encrypt
            ? aes.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(vec))
            : aes.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(vec)))
        {
            return transform.TransformFinalBlock(input, 0, input.Length);
        }
    }

    // Each encoding and its decoding give back the text, mapped bytes or not.
    [Theory]
    [InlineData("")]
    [InlineData("a")]
    [InlineData("cab, bad cab!")]
    [InlineData("台球 score=100")]
    public void EncodingsRoundTrip(string text)
    {
        // A 32-character key here means a 256-bit AES key. EncryptData returns base64 ciphertext
        // first, which is decoded before DecryptData.
        XNetwork.SetPrivateKey("0123456789abcdef0123456789abcdef", "fedcba9876543210", "salt");
        Assert.Equal(text, XNetwork.DecryptData(Convert.FromBase64String(XNetwork.EncryptData(text)[0])));

        // The texts cover the empty string, text with and without the mapped letters a, b and c,
        // and multi-byte UTF-8. Each one must come back unchanged through the mapped buffer
        // encoding and through the simple encoding.
        string roundTrips = Fn(@"local text = ...
            XNetwork.SetByteMap('abc', 'bca')
            local buffer, simple
            XNetwork.EncodeBuffer(text, function(encoded)
                XNetwork.DecodeBuffer(encoded, 0, function(decoded) buffer = XNetwork.BytesToString(decoded) end)
            end)
            simple = XNetwork.SimpleDecode(XNetwork.SimpleEncode(text))
            return buffer .. '|' .. simple").Call(new object[] { text })[0] as string;
        Assert.Equal(text + "|" + text, roundTrips);
    }
}
