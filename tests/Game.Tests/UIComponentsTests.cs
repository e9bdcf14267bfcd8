/*
 * Drives each UI component the way Lua would, through XUtils and XTween calls with the Lua
 * function record as the callback, then checks the recorded strings, positions, fill amounts and
 * label text. The constructor resets the engine and defines a Lua table calls and the function
 * record, which turns each argument to text and appends the joined words as one entry. Record
 * empties calls and returns record as a LuaFunction, so each check sees only the calls made since
 * then. Calls joins the entries with commas. Time moves only through EngineHost.Step and Run, so
 * every frame-driven effect is checked at chosen moments.
 */
using System;
using System.IO;
using Extension;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// The project's UI components, reached through XUtils and XTween as Lua reaches them, with Lua
/// functions as the callbacks; each records its calls in the Lua table `calls`.
/// </summary>
[Collection("Engine")]
public class UIComponentsTests : IDisposable
{
    /// <summary>
    /// Owned by one test instance. xUnit builds a new instance for each test, so calls and record
    /// never carry over between tests.
    /// </summary>
    private LuaState lua;

    public UIComponentsTests()
    {
        EngineHost.Reset();
        lua = new LuaState();
        // The gsub strips a trailing parenthesised part only, so an object printing as 'item0
        // (Type)' is kept as 'item0' and numbers pass unchanged. select('#', ...) counts nil
        // arguments too, so a nil is kept as the text nil instead of ending the list.
        lua.DoString(@"
            calls = {}
            function record(...)
                local parts = {}
                for i = 1, select('#', ...) do
                    local v = select(i, ...)
                    -- an object prints as 'name (type)'; its name is kept
                    parts[#parts + 1] = (tostring(v):gsub(' %(.*%)$', ''))
                end
                calls[#calls + 1] = table.concat(parts, ' ')
            end");
    }

    /// <summary>
    /// Disposes Lua before resetting the engine, so the next test starts from a reset engine.
    /// </summary>
    public void Dispose()
    {
        lua.Dispose();
        EngineHost.Reset();
    }

    /// <summary>
    /// Every test gets its callback through here, so entries from earlier steps never count toward
    /// the asserted strings or #calls.
    /// </summary>
    private LuaFunction Record()
    {
        lua.DoString("calls = {}");
        return lua.GetFunction("record");
    }

    /// <summary>
    /// Entries keep call order. An empty list gives an empty string.
    /// </summary>
    private string Calls()
    {
        return lua.DoString<string>("return table.concat(calls, ',')");
    }

    private static GameObject Child(GameObject parent, string name, Vector3 pos)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = pos;
        // localPosition is set after parenting, so pos is measured from the parent whatever the
        // parent's own position.
        return go;
    }

    /// <summary>
    /// Read each entry as item name, child index, then real row. Five items over 20 rows means row
    /// n is shown by the child whose index is n mod 5.
    /// </summary>
    [Fact]
    public void SwapScrollRecyclesItemsAsTheViewMoves()
    {
        // A panel clipping 300 high, over a list of 5 items 100 apart standing for 20 rows.
        GameObject panelGo = new GameObject("Panel");
        UIPanel panel = panelGo.AddComponent<UIPanel>();
        // NGUI reads the region as centre x, centre y, width, height, so the clip spans y from
        // -250 to 50. That covers items at 0, -100 and -200, and part of -300.
        panel.baseClipRegion = new Vector4(0f, -100f, 400f, 300f);
        GameObject content = Child(panelGo, "Content", Vector3.zero);
        for (int i = 0; i < 5; i++) Child(content, "item" + i, new Vector3(0f, -100f * i, 0f));
        content.AddComponent<UISwapScrollView>();

        XUtils.AddWrapScrollUpdateItemEvent(content, Record());
        XUtils.SetWrapScrollMaxIndex(content, 20);
        EngineHost.Step();
        Assert.Equal("item0 0 0,item1 1 1,item2 2 2,item3 3 3,item4 4 4", Calls());

        // The view slides 1000 down the list, as UIScrollView moves it: rows 9..13 come in, each
        // to the item whose wrap index it equals modulo 5.
        lua.DoString("calls = {}");
        panelGo.transform.localPosition = new Vector3(0f, 1000f, 0f);
        // The panel moves up 1000 while its clip offset moves down 1000, so the clip stays put on
        // screen but now looks at content y -1250 to -950. Rows 9 to 13 answer that window, and
        // row 9 at -900 goes to item4 because 9 mod 5 is 4.
        panel.clipOffset = new Vector2(0f, -1000f);
        EngineHost.Step();
        Assert.Equal("item0 0 10,item1 1 11,item2 2 12,item3 3 13,item4 4 9", Calls());
        Assert.Equal(-900f, content.transform.GetChild(4).localPosition.y, 3);
        Assert.Equal(-1, XUtils.ListBottomDirectionOfClipBottom(content));

        lua.DoString("calls = {}");
        // Fires the callbacks at once with no frame step. The last five rows 15 to 19 land on
        // items 0 to 4 because 15 mod 5 is 0.
        XUtils.ResetWrapScrollToBottom(content);
        Assert.Equal("item0 0 15,item1 1 16,item2 2 17,item3 3 18,item4 4 19", Calls());
        Assert.Equal(0, XUtils.ListBottomDirectionOfClipBottom(content));

        // No callbacks are checked here, only placement: child 0 returns to its starting y of 0,
        // and the bottom check gives -1 again as it did after the slide.
        XUtils.ResetWrapScrollPosition(content);
        Assert.Equal(0f, content.transform.GetChild(0).localPosition.y, 3);
        Assert.Equal(-1, XUtils.ListBottomDirectionOfClipBottom(content));
    }

    [Fact]
    public void SwapScrollWithAnEvenNumberOfItemsCoversTheRowsTheClipShows()
    {
        // A 600-wide clip over 4 cards 150 apart standing for 12 rows: rows 0..3 fill the clip.
        GameObject panelGo = new GameObject("Panel");
        // The clip centred at x 225 and 600 wide spans x -75 to 525, which covers all four cards
        // at 0, 150, 300 and 450. That is why rows 0 to 3 fill it.
        panelGo.AddComponent<UIPanel>().baseClipRegion = new Vector4(225f, 0f, 600f, 200f);
        GameObject content = Child(panelGo, "Content", Vector3.zero);
        for (int i = 0; i < 4; i++) Child(content, "card" + i, new Vector3(150f * i, 0f, 0f));
        content.AddComponent<UISwapScrollView>();

        XUtils.AddWrapScrollUpdateItemEvent(content, Record());
        XUtils.SetWrapScrollMaxIndex(content, 12);
        EngineHost.Step();
        Assert.Equal("card0 0 0,card1 1 1,card2 2 2,card3 3 3", Calls());

        lua.DoString("calls = {}");
        // Rows 4 to 7 are placed at once. Row mod 4 picks the child, so row 4 goes to card0.
        XUtils.ResetWrapScrollToIndex(content, 4);
        Assert.Equal("card0 0 4,card1 1 5,card2 2 6,card3 3 7", Calls());
    }

    [Fact]
    public void EndlessScrollRollsRecyclesAndStopsOnRows()
    {
        GameObject reel = new GameObject("Reel");
        for (int i = 0; i < 4; i++) Child(reel, "item" + i, new Vector3(0f, -100f * i, 0f)).AddComponent<UISprite>();
        // Each item carries a UISprite, unlike the other scroll tests.
        reel.AddComponent<UIEndlessSwapOffsetScroll>();

        // Entries here have four fields: name, child index, a third value that is 1 for every
        // entry made while rolling and 2 for every entry made by the stop, and the real index.
        XUtils.AddEndlessWrapUpdateItemEvent(reel, Record());
        XUtils.PlayEndlessWrapAnim(reel, 600);
        EngineHost.Run(0.95f);
        // 570 units at 600 a second: five items left the bottom row, each came back at the top
        // with the next real index.
        Assert.Equal("item3 3 1 4,item2 2 1 5,item1 1 1 6,item0 0 1 7,item3 3 1 8", Calls());

        lua.DoString("calls = {}");
        // Stopping reports every item once more and snaps the reel to whole rows. Child 0 ends at
        // -200, and every item's y is a multiple of 100.
        XUtils.StopEndlessWrapAnim(reel);
        Assert.Equal("item0 0 2 7,item1 1 2 6,item2 2 2 5,item3 3 2 8", Calls());
        Assert.Equal(-200f, reel.transform.GetChild(0).localPosition.y, 3);
        for (int i = 0; i < 4; i++) Assert.Equal(0f, reel.transform.GetChild(i).localPosition.y % 100f, 3);
    }

    [Fact]
    public void TextureLoaderAndUserPhotoSetTheImageAndCallBackOnce()
    {
        // A PNG header is all the texture stand-in reads: 8 wide, 6 high.
        string file = Path.Combine(Path.GetTempPath(), "uicomponents-" + Guid.NewGuid().ToString("N") + ".png");
        byte[] png = new byte[33];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 8, 0, 0, 0, 6 }.CopyTo(png, 0);
        File.WriteAllBytes(file, png);
        try
        {
            GameObject go = new GameObject("Image");
            UITexture texture = go.AddComponent<UITexture>();
            go.AddComponent<UITextureLoader>();
            XUtils.SetImage(go, file, Record());
            // The wait is bounded at 5 seconds.
            EngineHost.RealTime = true; // WWW reads on a worker thread: bound the wait in wall-clock time
            Assert.True(EngineHost.RunUntil(() => texture.mainTexture != null, 5f));
            EngineHost.RealTime = false;
            // Back on stepped time, one more tenth of a second lets the loader deliver its
            // callback after the texture is set. The count of exactly one shows it is not
            // repeated.
            EngineHost.Run(0.1f);
            Assert.Equal(8, texture.mainTexture.width);
            Assert.Equal(1, lua.DoString<int>("return #calls"));

            // The file is gone, but the cache still has it.
            File.Delete(file);
            GameObject photoGo = new GameObject("Photo");
            UITexture photo = photoGo.AddComponent<UITexture>();
            photoGo.AddComponent<UIUserPhoto>();
            // Same path as the loader used, so the cache hands back the very same texture object
            // although the file is gone. Record cleared calls, so the single call counted is the
            // photo's.
            XUtils.SetUserPhoto(photoGo, "7", file, Record());
            EngineHost.Run(0.1f);
            Assert.Same(texture.mainTexture, photo.mainTexture);
            Assert.Equal(1, lua.DoString<int>("return #calls"));

            // Clearing by path empties the texture that the first loader set.
            XUtils.ClearImage(go, file);
            Assert.Null(texture.mainTexture);
        }
        finally
        {
            // Restores stepped time even when an assertion threw before it was switched back, so
            // later tests don't run on wall-clock time.
            EngineHost.RealTime = false;
            File.Delete(file);
        }
    }

    [Fact]
    public void FillsReachTheirValueAndCallBack()
    {
        GameObject go = new GameObject("Fill");
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.fillAmount = 0f;
        go.AddComponent<UISpriteFillProgress>();
        // Fills from 0 to 0.5 within the one second run, with one callback at the end.
        XUtils.PlayFillProgress(go, 0.5f, Record());
        EngineHost.Run(1f);
        Assert.Equal(0.5f, sprite.fillAmount, 3);
        Assert.Equal(1, lua.DoString<int>("return #calls"));

        GameObject bar = new GameObject("Bar");
        UISprite barSprite = bar.AddComponent<UISprite>();
        bar.AddComponent<UIProgressFillAmount>();
        XUtils.SetProgressFillAmountLuaFunc(bar, Record());
        XUtils.PlayProgressFillAmount(bar, 0.5f, 0.8f, true);
        EngineHost.Run(0.25f);
        // Mid-animation values are checked to 2 places, since frame steps leave them approximate.
        // End values are checked to 3 places, where they must land exactly.
        Assert.Equal(0.4f, barSprite.fillAmount, 2);
        EngineHost.Run(0.5f);
        Assert.Equal(0.8f, barSprite.fillAmount, 3);
        Assert.Equal(1, lua.DoString<int>("return #calls"));

        GameObject ring = new GameObject("Ring");
        UISprite ringSprite = ring.AddComponent<UISprite>();
        ring.AddComponent<UISpriteFill>();
        // The asserted values fit a linear fall from 1 to 0 over 2 seconds: 0.5 at 1 s. By 2.5 s
        // the fill stays at 0 rather than going below it.
        XUtils.PlayFillAmount(ring, 2f);
        EngineHost.Run(1f);
        Assert.Equal(0.5f, ringSprite.fillAmount, 2);
        EngineHost.Run(1.5f);
        Assert.Equal(0f, ringSprite.fillAmount, 3);
    }

    [Fact]
    public void NumberLabelCountsToItsTarget()
    {
        GameObject go = new GameObject("Number");
        UILabel label = go.AddComponent<UILabel>();
        go.AddComponent<UILbNumAnim>();
        XTween.PlayNumberAnim(go, 100L, 1000L, 1f);
        EngineHost.Run(0.5f);
        // A linear count from 100 to 1000 is at 550 halfway through. The 540 to 560 range allows
        // for frame steps.
        Assert.InRange(int.Parse(label.text), 540, 560);
        EngineHost.Run(0.6f);
        Assert.Equal("1000", label.text);

        // Resetting before the double overload, which takes only a target and a duration. It ends
        // with the label reading exactly 2.5.
        XTween.ResetNumberAnim(go);
        XTween.PlayNumberAnim(go, 2.5, 0.5f);
        EngineHost.Run(1f);
        Assert.Equal("2.5", label.text);
    }

    [Fact]
    public void DragSwapReportsTheSwappedItems()
    {
        GameObject list = new GameObject("List");
        GameObject a = Child(list, "a", new Vector3(0f, 0f, 0f));
        GameObject b = Child(list, "b", new Vector3(200f, 0f, 0f));
        list.AddComponent<UIDragSwapItem>();
        XUtils.SetDragSwapCallback(list, Record());
        EngineHost.Step();

        // Press, drag delta, release, in that order. The callback and the swapped positions are
        // checked only after the release.
        NGUIHost.Press(a, true, Vector2.zero);
        // a is dragged 180 toward b at 200. After release the two have traded places, a at 200 and
        // b at 0.
        NGUIHost.Drag(a, new Vector2(180f, 10f));
        NGUIHost.Press(a, false, Vector2.zero);
        Assert.Equal("a b", Calls());
        Assert.Equal(200f, a.transform.localPosition.x, 3);
        Assert.Equal(0f, b.transform.localPosition.x, 3);

        GameObject card = new GameObject("Card");
        GameObject face = Child(card, "Face", Vector3.zero);
        // The drag moves the face, not the card. A 30-unit drag leaves the face at y 30, with one
        // callback for the whole press.
        XUtils.AddDragEvent(card, face, Record());
        NGUIHost.Press(card, true, Vector2.zero);
        NGUIHost.Drag(card, new Vector2(0f, 30f));
        NGUIHost.Press(card, false, Vector2.zero);
        Assert.Equal(30f, face.transform.localPosition.y, 3);
        Assert.Equal(1, lua.DoString<int>("return #calls"));
    }

    [Fact]
    public void RollingMovingAndExpandingScrollsPlaceTheirRows()
    {
        // Without a panel the view is the span the items covered at first.
        GameObject ticker = new GameObject("Ticker");
        for (int i = 0; i < 3; i++) Child(ticker, "item" + i, new Vector3(0f, -100f * i, 0f));
        ticker.AddComponent<UIRollingSwapScroll>();
        XUtils.AddRollingScrollUpdateItemEvent(ticker, Record());
        // After the first step fills rows 0 to 2, 1.6 seconds of rolling moves the top item0 below
        // item2 to y -300 with the next row, 3.
        XUtils.SetDoAutoRollingScroll(ticker, 1);
        EngineHost.Step();
        Assert.Equal("item0 0 0,item1 1 1,item2 2 2", Calls());
        lua.DoString("calls = {}");
        EngineHost.Run(1.6f);
        Assert.Equal("item0 0 3", Calls());
        Assert.Equal(-300f, ticker.transform.GetChild(0).localPosition.y, 3);

        GameObject wheel = new GameObject("Wheel");
        for (int i = 0; i < 4; i++) Child(wheel, "item" + i, new Vector3(0f, -100f * i, 0f));
        wheel.AddComponent<UISwapMoveScrollView>();
        XUtils.AddWrapScrollUpdateItemEvent(wheel, Record());
        XUtils.SetMoveWrapScrollMoveType(wheel, 1);
        XUtils.MoveWrapScrollItemToCenter(wheel, true, 2, 1, 1f);
        EngineHost.Run(1.1f);
        // The view's centre was 150 below the top; item2 sits there after a turn and a half.
        Transform item2 = wheel.transform.GetChild(2);
        // The sum is item2's position in the wheel's parent. With item2 at -600, the wheel itself
        // has moved to +450 to put item2 at the view centre of -150.
        Assert.Equal(-150f, item2.localPosition.y + wheel.transform.localPosition.y, 2);
        Assert.Equal(-600f, item2.localPosition.y, 2);

        GameObject mails = new GameObject("Mails");
        for (int i = 0; i < 3; i++) Child(mails, "item" + i, new Vector3(0f, -100f * i, 0f));
        mails.AddComponent<UIExpandSwapScroll>();
        XUtils.AddExpandScrollUpdateItemEvent(mails, Record());
        XUtils.SetExpandScrollMaxIndex(mails, 10, true);
        // Gives item 0 an extra 50 of space when expanded. Child 1 is pushed from -100 to -150,
        // and collapsing puts it back.
        XUtils.SetExpandItemSpace(mails, 0, 50);
        XUtils.ExpandItem(mails, 0, true);
        Assert.Equal(-150f, mails.transform.GetChild(1).localPosition.y, 3);
        XUtils.ExpandItem(mails, 0, false);
        Assert.Equal(-100f, mails.transform.GetChild(1).localPosition.y, 3);
    }

    [Fact]
    public void LayoutLightLeverLineAndPrefabDoTheirPart()
    {
        GameObject layout = new GameObject("Layout");
        UILabel title = Child(layout, "title", new Vector3(0f, 10f, 0f)).AddComponent<UILabel>();
        UILabel body = Child(layout, "body", Vector3.zero).AddComponent<UILabel>();
        title.height = 30;
        layout.AddComponent<UIAutoLayout>();
        XUtils.AddAdaptionWidget(layout, title.gameObject);
        XUtils.AddAdaptionWidget(layout, body.gameObject);
        // title sits at y 10 and is 30 high, so body is laid directly under it at 10 - 30 = -20.
        // The last item's reported position matches.
        XUtils.DoAdaption(layout);
        Assert.Equal(-20f, body.transform.localPosition.y, 3);
        Assert.Equal(-20f, XUtils.GetAutoLayotLastItemPos(layout).y, 3);

        GameObject shine = new GameObject("Shine");
        shine.AddComponent<UISprite>().width = 200;
        GameObject light = Child(shine, "light", Vector3.zero);
        shine.AddComponent<EffectFlowLight>();
        XUtils.PlayFlowLightEff(shine, Record());
        // The light ends at x 100, half of the 200-wide sprite, with one callback when the sweep
        // is done.
        EngineHost.Run(1.1f);
        Assert.Equal(100f, light.transform.localPosition.x, 3);
        Assert.Equal(1, lua.DoString<int>("return #calls"));

        GameObject lever = new GameObject("Lever");
        XUtils.AddDragSlotBarEvent(lever, Record());
        NGUIHost.Press(lever, true, Vector2.zero);
        // After an 80-unit pull down and release, the lever is back at y 0 and has called back
        // once.
        NGUIHost.Drag(lever, new Vector2(0f, -80f));
        NGUIHost.Press(lever, false, Vector2.zero);
        Assert.Equal(0f, lever.transform.localPosition.y, 3);
        Assert.Equal(1, lua.DoString<int>("return #calls"));

        GameObject line = new GameObject("Line");
        line.AddComponent<LineRenderer>();
        XTween.DrawLine(line, 1f, new[] { Vector3.zero, new Vector3(100f, 0f, 0f), new Vector3(100f, 100f, 0f) }, Color.white);
        // The line shows one more point as time passes: two points at 0.25 s of the 1 second draw,
        // and all three once it has finished.
        EngineHost.Run(0.25f);
        Assert.Equal(2, line.GetComponent<LineRenderer>().positionCount);
        EngineHost.Run(1f);
        Assert.Equal(3, line.GetComponent<LineRenderer>().positionCount);

        GameObject prefab = new GameObject("Prefab");
        GameObject target = new GameObject("Target");
        prefab.AddComponent<UICustomPrefab>().target = target;
        // With false, RefPrefab returns the assigned target object itself.
        Assert.Same(target, XUtils.RefPrefab(prefab, false));
    }

    [Fact]
    public void WebViewReportsItsClosingOnce()
    {
        // Opening records nothing. Closing twice records one call, so the close is reported only
        // once.
        XUtils.OpenWebView("http://localhost/page", Record());
        EngineHost.Step();
        Assert.Equal(0, lua.DoString<int>("return #calls"));
        XUtils.CloseWebView(0, 0f);
        EngineHost.Step();
        XUtils.CloseWebView(0, 0f);
        EngineHost.Step();
        Assert.Equal(1, lua.DoString<int>("return #calls"));
    }
}
