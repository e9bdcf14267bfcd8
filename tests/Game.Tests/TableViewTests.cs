/*
 * Builds the billiards table's scene by hand on the engine host and plays it the way Lua would,
 * calling LuaView directly and reading what the views send back to Lua's GameCenter. StartTable
 * starts the app and adds an orthographic camera. It replaces GameCenter.OnGamePlay with a
 * recorder, then builds the GameView hierarchy and its views before LuaView is initialised for a
 * play and a game type. Touches go through NGUIHost at screen points from At, which shifts table
 * coordinates by (640, 360). Every recorded call becomes a line in Lua's Rec, with its raw
 * arguments kept in Last by event name. Dispose fails the test if any frame logged an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Game.Billiards;
using Game.Engine;
using UnityEngine;
using Xunit;

/// <summary>
/// The billiards table views on the engine, the app started so the managers and Lua's GameCenter
/// exist; the test stands in for Lua where Lua calls LuaView. The camera maps one screen pixel to
/// one table unit, the screen centre on the table centre.
/// </summary>
public class TableViewTests : IDisposable
{
    /// <summary>
    /// Holds the text of each exception logged while the test runs; OnLog fills it and Dispose
    /// asserts that it is empty.
    /// </summary>
    readonly List<string> faults = new List<string>();
    /// <summary>
    /// The LuaView that the tests drive in Lua's place.
    /// </summary>
    LuaView lua;
    LuaManager luaMgr;
    /// <summary>
    /// The GameView object; Find resolves its paths below this.
    /// </summary>
    GameObject root;

    // The table as the game prefab holds it: the views and the children each looks up.
    void StartTable(GamePlay play, GameType type, bool single = false)
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage();
        // The handler is subscribed before the app starts, so exceptions thrown during startup are
        // collected too.
        Application.logMessageReceived += OnLog;
        TestSupport.StartApp();
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        // A half-height of 360 matches At's vertical offset of 360, so one screen pixel maps to
        // one table unit.
        cam.AddComponent<Camera>().orthographicSize = 360;
        luaMgr = AppSystem.app.Get<LuaManager>();
        // Lua's GameCenter records what the table sends it.
        luaMgr.InvokeString<bool>("Rec, Last = {}, {} function GameCenter.OnGamePlay(name, ...) local s = name " +
            "for i = 1, select('#', ...) do local v = select(i, ...) if type(v) == 'table' then " +
            "v = string.format('(%.1f,%.1f,%.1f)', v.x + 0, v.y + 0, v.z + 0) end s = s .. ' ' .. tostring(v) end " +
            "Rec[#Rec + 1] = s Last[name] = {...} end return true");

        root = new GameObject("GameView");
        root.AddComponent<GameView>();
        root.AddComponent<GameMenuView>();
        // Child creates whole paths, so this makes Table, then one GolfBag holding Public, Left
        // and Right, plus DeskView/NoSeatPromt.
        GameObject table = Child(root, "Table");
        Child(table, "GolfBag/Public", "GolfBag/Left", "GolfBag/Right", "DeskView/NoSeatPromt");
        table.AddComponent<GameTableView>();

        GameObject balls = Child(root, "Balls");
        if (single)
        {
            // The single mode uses 18 pooled ball views: numbers 0 to 15, plus 20 and 50. Each
            // starts disabled, and they share one shadow, one specular and one target.
            foreach (int n in Enumerable.Range(0, 16).Concat(new[] { 20, 50 }))
                Child(balls, "BallsPool/ball_" + n).AddComponent<SingleBallView>().enabled = false;
            Child(balls, "BallsPool/shadow", "BallsPool/specular", "BallsPool/target");
            balls.AddComponent<SingleBallsView>();
        }
        else if (play == GamePlay.Snooker)
        {
            // Snooker uses 22 balls, numbered 0 to 21, with shadows, speculars and targets in
            // separate group objects.
            var view = balls.AddComponent<SnookerBallsView>();
            view.selecteffct = Child(balls, "SelectEffect").transform;
            view.balls = Enumerable.Range(0, 22).Select(n =>
            {
                // Child returns only the last object it makes, so target_n is the only overlay set
                // inactive here.
                Child(balls, "ShadowView/shadow_" + n, "SpecularView/specular_" + n, "TargetView/target_" + n).SetActive(false);
                return Child(balls, "BallView/ball_" + n).AddComponent<SnookerBallView>();
            }).ToArray();
        }
        else
        {
            // For eight-ball, 16 ball views and their overlays sit directly under Balls; again
            // only target_n, the object Child returns, starts inactive.
            var view = balls.AddComponent<BallsView>();
            view.selecteffct = Child(balls, "SelectEffect").transform;
            view.balls = Enumerable.Range(0, 16).Select(n =>
            {
                Child(balls, "shadow_" + n, "specular_" + n, "target_" + n).SetActive(false);
                return Child(balls, "ball_" + n).AddComponent<BallView>();
            }).ToArray();
        }

        GameObject cueRoot = Child(root, "Cue");
        var cue = cueRoot.AddComponent<BallCueView>();
        cue.ballCue = Child(cueRoot, "BallCue").transform;
        cue.ballCue.gameObject.AddComponent<UISprite>();
        cue.cueFrie = Child(cueRoot, "BallCue/CueFire").transform;
        cue.ballSignOn = Child(cueRoot, "SignOn").transform;
        cue.ballSignOff = Child(cueRoot, "SignOff").transform;
        cue.aimLine = Child(cueRoot, "AimLine").transform;
        // The three aim lines are sprites so the cue view can size them; the aiming test reads
        // ShootLine's width.
        cue.shootLine = Child(cueRoot, "AimLine/ShootLine").AddComponent<UISprite>();
        cue.whiteLine = Child(cueRoot, "AimLine/WhiteLine").AddComponent<UISprite>();
        cue.targetLine = Child(cueRoot, "AimLine/TargetLine").AddComponent<UISprite>();

        GameObject freedom = Child(root, "Freedom");
        Child(freedom, "DragSign/DragHand", "DragSign/DragArrow");
        // Both drag areas start at z 100000, beyond Visible's limit of 10000, so they count as
        // hidden at the start.
        Child(freedom, "DragAreaFull").transform.localPosition = new Vector3(0, 0, 100000);
        Child(freedom, "DragAreaHalf").transform.localPosition = new Vector3(0, 0, 100000);
        freedom.AddComponent<FreedomView>();

        GameObject drag = Child(root, "Drag");
        drag.AddComponent<BoxCollider>();
        drag.AddComponent<GameDragView>();

        GameObject adjust = Child(root, "Adjust");
        Child(adjust, "ScaleAdjust").AddComponent<BoxCollider>();
        // The ticks start 100 apart, from y -200 for Tick0 to 200 for Tick4. The tests find Tick4
        // at -160 once the view has run, whether or not the wheel was turned.
        for (int i = 0; i < 5; i++)
            Child(adjust, "ScaleAdjust/Tick" + i).AddComponent<UISprite>().transform.localPosition = new Vector3(0, -200 + 100 * i, 0);
        adjust.AddComponent<GameAdjustView>();

        GameObject point = Child(root, "Point");
        Child(point, "BtnHitPoint/BtnPoint", "HitPointBoard/SpriteBoard", "HitPointBoard/MoveingPoint");
        point.AddComponent<GamePointView>();

        GameObject power = Child(root, "Power");
        Child(power, "Value").AddComponent<UILabel>();
        GameObject slider = Child(power, "Slider");
        // The slider is 300 high, and the tests read a drag of 150 as a power of 50; its value
        // starts at 0.
        slider.AddComponent<UISprite>().height = 300;
        slider.AddComponent<UISlider>().value = 0;
        power.AddComponent<GamePowerView>();

        GameObject put = Child(root, "PutBall");
        var putView = put.AddComponent<GamePutBallView>();
        putView.putBallBox = Child(put, "Box");
        putView.putBallBox.AddComponent<UISprite>();
        putView.putBallHand = Child(put, "Hand");
        putView.putBallHand.AddComponent<UISprite>();

        lua = root.AddComponent<LuaView>();
        // Initialize takes the play and DoNextGame the game type; the step lets the views run a
        // first frame before the test goes on.
        lua.Initialize((int)play);
        lua.DoNextGame((int)type, true);
        EngineHost.Step();
    }

    void OnLog(string text, string stack, LogType type)
    {
        // Only exceptions count; errors and warnings pass.
        if (type == LogType.Exception) faults.Add(text);
    }

    // No view threw in a frame.
    public void Dispose()
    {
        // The handler is removed and the engine reset before the assertion, so a failing assertion
        // does not leave either behind for the next test.
        Application.logMessageReceived -= OnLog;
        EngineHost.Reset();
        Assert.Empty(faults);
    }

    // Makes each path of children (a/b/c) under parent; returns the last object made.
    static GameObject Child(GameObject parent, params string[] paths)
    {
        // With no paths given, this returns null.
        GameObject go = null;
        foreach (string path in paths)
        {
            // Existing objects on a path are reused, so paths can share a prefix; for example,
            // 'GolfBag/Left' and 'GolfBag/Right' make one GolfBag.
            go = parent;
            foreach (string name in path.Split('/'))
            {
                Transform t = go.transform.Find(name);
                if (t == null)
                {
                    t = new GameObject(name).transform;
                    // Passing false keeps the local position at zero under the parent instead of
                    // keeping a world position.
                    t.SetParent(go.transform, false);
                }
                go = t.gameObject;
            }
        }
        return go;
    }

    /// <summary>
    /// A missing path throws here, so tests that expect something to be absent call
    /// root.transform.Find themselves.
    /// </summary>
    GameObject Find(string path) { return root.transform.Find(path).gameObject; }

    Transform CueT { get { return Find("Cue/BallCue").transform; } }

    string Events() { return luaMgr.InvokeString<string>("return table.concat(Rec, '\\n')"); }

    /// <summary>
    /// The index i is Lua's, so 1 is the first argument, and the value is read back as a Vector3.
    /// </summary>
    Vector3 LastArg(string evt, int i) { return luaMgr.InvokeString<Vector3>("return Last." + evt + "[" + i + "]"); }

    /// <summary>
    /// Converts a table point to a screen point, so (0,0) becomes (640,360).
    /// </summary>
    static Vector2 At(float x, float y) { return new Vector2(x + 640, y + 360); }

    /// <summary>
    /// Gives the engine's position of the entry n in Table.onTableBalls, not where its view is
    /// drawn.
    /// </summary>
    static Vector3 Ball(int n) { return ((LogicalBall)Table.onTableBalls[n]).position.ToVector3(); }

    /// <summary>
    /// Hidden objects in these views sit at z 10000 or beyond, so visibility is read from z rather
    /// than from activeSelf.
    /// </summary>
    static bool Visible(GameObject go) { return go.transform.localPosition.z < 10000; }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        // Compares by distance, so the tolerance bounds the length of the difference rather than
        // each component.
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
    }

    // The cue's aim: from the cue tip through the white ball.
    Vector3 Aim() { return (lua.GetWhiteBallPosition() - CueT.localPosition).normalized; }

    [Fact]
    public void AimingTurnsTheCueAroundTheWhiteAndAimsAtATappedBall()
    {
        StartTable(GamePlay.Eight, GameType.Practice);
        lua.DoNextRound((int)GameRound.Self);
        EngineHost.Step();
        Vector3 white = lua.GetWhiteBallPosition();
        // When a round starts, the cue tip sits 15 units left of the white, so the aim points
        // along +x.
        Near(white - new Vector3(15, 0, 0), CueT.localPosition);
        Assert.True(Visible(Find("Cue/SignOn")));
        // SignOn sits on the aim line, 20.02 short of ball 1's x.
        Near(new Vector3(Ball(1).x - 20.02f, 0, 0), Find("Cue/SignOn").transform.localPosition);

        // Dragging the touch a quarter turn round the white turns the cue with it.
        GameObject drag = Find("Drag");
        NGUIHost.Press(drag, true, At(white.x, 100));
        NGUIHost.Drag(drag, new Vector2(-100, -100));
        NGUIHost.Press(drag, false, At(white.x - 100, 0));
        Near(new Vector3(0, 1, 0), Aim(), 0.001f);
        // After the quarter turn, the cue is rotated 90 degrees about z and sits at (-220,-15), 15
        // below the white at (-220,0).
        Assert.Contains("OnCueMove (0.0,0.0,90.0) (-220.0,-15.0,0.0) false", Events());

        // A tap on a ball aims the cue at it, plays the select effect there and confirms the ball.
        Vector3 three = Ball(3);
        NGUIHost.Press(drag, true, At(three.x, three.y));
        NGUIHost.Press(drag, false, At(three.x, three.y));
        Near((three - white).normalized, Aim(), 0.001f);
        Near(three, Find("Balls/SelectEffect").transform.localPosition);
        Assert.EndsWith("OnConfirmTargetBall 3", Events());
        UISprite shoot = Find("Cue/AimLine/ShootLine").GetComponent<UISprite>();
        Near(white, shoot.transform.localPosition);
        // The shoot line starts at the white, and its width is the rounded distance from the white
        // to SignOn.
        Assert.Equal(Mathf.RoundToInt((Find("Cue/SignOn").transform.localPosition - white).magnitude), shoot.width);

        // The wheel fine-turns: 100 units of drag are one degree.
        float before = CueT.localEulerAngles.z;
        NGUIHost.Drag(Find("Adjust/ScaleAdjust"), new Vector2(0, 100));
        // Dragging the wheel 100 up lowers the cue's z angle by exactly one degree.
        Assert.Equal(before - 1, CueT.localEulerAngles.z, 3);
        Assert.Equal(new Vector3(0, -160, 0), Find("Adjust/ScaleAdjust/Tick4").transform.localPosition);
    }

    [Fact]
    public void ShootingSetsSpinAndPowerThenTheRollReportsToLuaAndTheNextRoundStarts()
    {
        StartTable(GamePlay.Eight, GameType.Practice);
        double[] pos = lua.GetBallsPos();
        // pos holds x,y pairs by ball, so the white goes to (0,0) and ball 1 to (0,150), straight
        // above it.
        pos[0] = 0; pos[1] = 0; pos[2] = 0; pos[3] = 150;
        lua.SetBallsPos(pos);
        lua.DoNextRound((int)GameRound.Self);
        GameObject drag = Find("Drag");
        // Tapping ball 1 aims the cue straight up.
        NGUIHost.Press(drag, true, At(0, 150));
        NGUIHost.Press(drag, false, At(0, 150));

        // The spin board: a drag of half its radius to the right is half side spin.
        NGUIHost.Click(Find("Point/BtnHitPoint"));
        Assert.True(Find("Point/HitPointBoard").activeSelf);
        NGUIHost.Drag(Find("Point/HitPointBoard/SpriteBoard"), new Vector2(100, 0));
        // The button's point moves by a seventh of the board drag: 100 becomes about 14.29.
        Near(new Vector3(100 / 7f, 0, 0), Find("Point/BtnHitPoint/BtnPoint").transform.localPosition);

        // The power slider pulls the cue back, with the fire at full power; the release shoots.
        GameObject slider = Find("Power/Slider");
        NGUIHost.Press(slider, true, At(0, 0));
        NGUIHost.Drag(slider, new Vector2(0, 150));
        // Half the slider gives a power of 50, and the tip moves back from y -15 to -90.
        Near(new Vector3(0, -90, 0), CueT.localPosition);
        Assert.Equal("50", Find("Power/Value").GetComponent<UILabel>().text);
        NGUIHost.Drag(slider, new Vector2(0, 150));
        Assert.True(Find("Cue/BallCue/CueFire").activeSelf);
        NGUIHost.Press(slider, false, At(0, 300));
        Assert.Equal(0, slider.GetComponent<UISlider>().value);
        Near(new Vector3(0, 1275, 0), LastArg("OnPlayShoot", 1), 0.5f);
        // Releasing at full power resets the slider and sends OnPlayShoot with about (0,1275,0)
        // along the aim, then (500,0,0) from the spin board.
        Near(new Vector3(500, 0, 0), LastArg("OnPlayShoot", 2), 0.5f);

        // Lua shoots: the engine rolls, ball 1 drops in the top middle pocket, the views follow.
        lua.DoShoot(LastArg("OnPlayShoot", 1), LastArg("OnPlayShoot", 2));
        Assert.False(Visible(CueT.gameObject));
        Assert.True(EngineHost.RunUntil(() => lua.gameState == (int)GameState.Shoot, 10));
        string events = Events();
        Assert.True(events.IndexOf("OnRolling") < events.IndexOf("OnPocket 1 1"), events);
        Assert.True(events.IndexOf("OnPocket 1 1") < events.IndexOf("OnStoping"), events);
        EngineHost.Step();
        // Pocketed ball 1 is drawn at its engine x,y with z -50, and its shadow is hidden.
        Near(new Vector3(Ball(1).x, Ball(1).y, -50), Find("Balls/ball_1").transform.position);
        Assert.False(Visible(Find("Balls/shadow_1")));
        Near(Ball(0), Find("Balls/ball_0").transform.position);
        // The cue is back 15 left of the white, ready for the next round.
        Near(lua.GetWhiteBallPosition() - new Vector3(15, 0, 0), CueT.localPosition);
    }

    [Fact]
    public void BallInHandMovesTheWhiteToLegalSpotsAndTheServerMovesItForTheOpponent()
    {
        StartTable(GamePlay.Eight, GameType.Online);
        // Ball in hand is limited to the half area before the round starts.
        lua.freedom = (int)Freedom.Half;
        lua.DoNextRound((int)GameRound.Self);
        GameObject freedom = Find("Freedom"), sign = Find("Freedom/DragSign"), drag = Find("Drag");
        Assert.True(freedom.activeSelf);
        Assert.True(Visible(Find("Freedom/DragAreaHalf")) && !Visible(Find("Freedom/DragAreaFull")));
        Near(lua.GetWhiteBallPosition(), sign.transform.position);

        // After a tap to aim, press on the white and drag it right past the half line: it stops on
        // the line (the drag's y is turned over), and the cue comes back left of it.
        NGUIHost.Press(drag, true, At(300, 100));
        NGUIHost.Press(drag, false, At(300, 100));
        // This press lands on the white at (-220,0) and hides the cue while the white is dragged.
        NGUIHost.Press(drag, true, At(-220, 0));
        Assert.False(Visible(CueT.gameObject));
        NGUIHost.Drag(drag, new Vector2(400, 30));
        // From (-220,0), a drag of (400,30) would reach x 180 but stops at 0 on the line, and the
        // y of 30 comes out as -30.
        Near(new Vector3(0, -30, 0), lua.GetWhiteBallPosition());
        Near(new Vector3(0, -30, 0), sign.transform.position);
        NGUIHost.Press(drag, false, At(180, 30));
        Assert.Contains("OnFreeMoveOver (0.0,-30.0,0.0)", Events());
        // The release reports the new spot and puts the tip 15 left of the white, at (-15,-30).
        Near(new Vector3(-15, -30, 0), CueT.localPosition);
        // A tap to aim, then a tap on the white with no drag: that tap aims nothing.
        NGUIHost.Press(drag, true, At(300, 100));
        NGUIHost.Press(drag, false, At(300, 100));
        NGUIHost.Press(drag, true, At(0, -30));
        NGUIHost.Press(drag, false, At(0, -30));
        // The cue has not moved from (-15,-30).
        Near(new Vector3(-15, -30, 0), CueT.localPosition);

        // The opponent's ball in hand: Lua relays where the white goes, then where the cue points.
        lua.freedom = (int)Freedom.Full;
        lua.DoNextRound((int)GameRound.None);
        // On the opponent's turn, neither the full area nor the hand shows until Lua relays a
        // position.
        Assert.False(Visible(Find("Freedom/DragAreaFull")) || Visible(Find("Freedom/DragSign/DragHand")));
        // SetWhitePosition moves the white and the sign and shows the hand, while the cue stays
        // hidden until SetFreedomMoveOver.
        lua.SetWhitePosition(new Vector3(100, 50, 0));
        Near(new Vector3(100, 50, 0), lua.GetWhiteBallPosition());
        Near(new Vector3(100, 50, 0), sign.transform.position);
        Assert.True(Visible(Find("Freedom/DragSign/DragHand")));
        Assert.False(Visible(CueT.gameObject));
        lua.SetFreedomMoveOver();
        Assert.False(Visible(Find("Freedom/DragSign/DragHand")));
        Near(new Vector3(85, 50, 0), CueT.localPosition);
        lua.SetCueVector(90);
        // SetCueVector(90) turns the aim to +y, so the tip moves from 15 left of the white to 15
        // below it, at (100,35).
        Near(new Vector3(100, 35, 0), CueT.localPosition);
    }

    [Fact]
    public void PocketedBallsGoToTheCommonBasketThenToTheGroupBaskets()
    {
        StartTable(GamePlay.Eight, GameType.Online);
        Func<int, Vector3> view = n => Find("Balls/ball_" + n).transform.position;
        GameObject common = Find("Table/GolfBag/Public"), left = Find("Table/GolfBag/Left"), right = Find("Table/GolfBag/Right");
        // Before the groups are divided, pocketed balls line up in the common basket, 22 apart
        // from x -154, all at y -290.
        lua.AddPocketBall(3);
        lua.AddPocketBall(11);
        // One second of engine time lets the pocketed balls roll into place.
        EngineHost.Run(1);
        Assert.True(Visible(common) && !Visible(left) && !Visible(right));
        Near(new Vector3(-154, -290, -50), view(3));
        Near(new Vector3(-132, -290, -50), view(11));

        // Player 1 takes the small balls: they roll into the left basket, the large into the right.
        lua.DivideBalls((int)GameTarget.Small, (int)GameTarget.Large);
        // With this player on Small, balls 3 and 5 line up in the left basket from x -440, and
        // ball 11 goes to the right basket at 440, while the common basket hides.
        lua.gameTarget = (int)GameTarget.Small;
        lua.AddPocketBall(5);
        EngineHost.Run(1.5f);
        Assert.True(!Visible(common) && Visible(left) && Visible(right));
        Near(new Vector3(-440, -290, -50), view(3));
        Near(new Vector3(-418, -290, -50), view(5));
        Near(new Vector3(440, -290, -50), view(11));
    }

    [Fact]
    public void APocketedBallsNumberIsAnnouncedThroughTheAudioSource()
    {
        StartTable(GamePlay.Eight, GameType.Online);
        // Registers a clip named after ball 5, since the announcement plays the clip whose name is
        // built from the ball number.
        EngineHost.AddResource("ball_5_snd", new AudioClip { name = "ball_5_snd" });
        var printed = new System.IO.StringWriter();
        System.IO.TextWriter console = Console.Out;
        // The console is captured only around the broadcast, because the audio call is printed.
        Console.SetOut(printed);
        try
        {
            // As BallManager reports a ball that dropped: ball 5 in pocket 2.
            AppSystem.app.messager.Broadcast(BallEvent.Ball_In_Pocket, 5, 2);
        }
        finally
        {
            Console.SetOut(console);
        }
        // PlayOneShot is called with the ball's clip at a volume scale of 1.
        Assert.Contains(".PlayOneShot(ball_5_snd, 1)", printed.ToString());
    }

    [Fact]
    public void SinglePuzzleLayoutMakesBallViewsObstaclesAndTargetsAndReportsAMovedObstacle()
    {
        StartTable(GamePlay.Eight, GameType.Single, true);
        // The array holds three groups of three values. The views that come out are ball_1 at
        // (0,0), reported as the obstacle, and ball_2 at (100,100), reported as the target.
        lua.LayoutSingleBalls(new double[] { 0, -200, 0, 50, 0, 0, 20, 100, 100 });
        EngineHost.Step();
        Near(new Vector3(0, 0, 0), Find("Balls/ball_1").transform.position);
        Near(new Vector3(100, 100, 0), Find("Balls/ball_2").transform.position);
        // The overlays are found directly under Balls, not under BallsPool.
        Assert.NotNull(root.transform.Find("Balls/specular_2"));
        // Only the views the layout needs are placed under Balls, so ball_3 is not.
        Assert.Null(root.transform.Find("Balls/ball_3"));
        Assert.Equal(new double[] { 0, 0 }, lua.GetObstructBallsPos());
        Assert.Equal(new double[] { 100, 100 }, lua.GetTargetBallsPos());

        lua.DoNextRound((int)GameRound.Self);
        lua.DoShoot(new Vector3(800, 0, 0), Vector3.zero);
        Assert.True(EngineHost.RunUntil(() => lua.gameState == (int)GameState.Shoot, 10));
        // After the roll, Lua hears OnObstructBallOver, and ball_1's view follows its engine
        // position.
        Assert.Contains("OnObstructBallOver", Events());
        Near(Ball(1), Find("Balls/ball_1").transform.position);

        // The next puzzle has no ball 2: its overlays leave the table, ball 1's follow it.
        lua.LayoutSingleBalls(new double[] { 0, -200, 0, 50, 0, 0 });
        EngineHost.Step();
        // Ball 2's shadow and specular are pushed off the table, while ball 1's stay visible.
        Assert.False(Visible(Find("Balls/shadow_2")) || Visible(Find("Balls/specular_2")));
        Assert.True(Visible(Find("Balls/shadow_1")) && Visible(Find("Balls/specular_1")));
    }

    [Fact]
    public void SnookerTargetPromptHighlightsTheLegalBallsWhenAnIllegalOneIsAimedAt()
    {
        StartTable(GamePlay.Snooker, GameType.Online);
        // Only colour balls are legal, so after ShowCue the SignOff mark shows, targets 16 and 21
        // light up, and targets 0 and 1 stay dark.
        lua.snookerTarget = (int)SnookerTarget.ColorBall;
        lua.DoNextRound((int)GameRound.Self);
        lua.ShowCue();
        Assert.True(Visible(Find("Cue/SignOff")));
        Assert.True(Find("Balls/TargetView/target_16").activeSelf && Find("Balls/TargetView/target_21").activeSelf);
        Assert.False(Find("Balls/TargetView/target_1").activeSelf || Find("Balls/TargetView/target_0").activeSelf);
        // The lit target is placed on its ball's engine position.
        Near(Ball(16), Find("Balls/TargetView/target_16").transform.localPosition);

        // Rolling clears the highlights.
        lua.DoShoot(new Vector3(300, 0, 0), Vector3.zero);
        // Shooting turns the lit targets off again.
        Assert.False(Find("Balls/TargetView/target_16").activeSelf);
    }

    [Fact]
    public void PutBallAnimationRollsTheWhiteOntoItsSpotAndReportsTheEnd()
    {
        StartTable(GamePlay.Eight, GameType.Practice);
        GameObject box = Find("PutBall/Box");
        // The white starts on the cushion and is drawn right of x 300 early in the animation.
        lua.SetPutBall();
        EngineHost.Run(0.6f);
        Assert.Equal((uint)BallState.OnCushion, Table.guideBall.state);
        Assert.True(Find("Balls/ball_0").transform.position.x > 300);
        EngineHost.Run(1.1f);
        // After 1.7 seconds, the box sits at x -122 (378 - 500).
        Assert.Equal(378 - 500, box.transform.position.x, 0);
        Assert.True(EngineHost.RunUntil(() => Events().Contains("OnPutBallEnd"), 1));
        Assert.Equal((uint)BallState.OnTable, Table.guideBall.state);
        // Within one more second, OnPutBallEnd arrives, and the white rests on the table at
        // (-220,0).
        Near(new Vector3(-220, 0, 0), Find("Balls/ball_0").transform.position);
        EngineHost.Run(0.5f);
        Assert.Equal(0, box.GetComponent<UISprite>().alpha, 3);
        // Half a second later, the box has faded to alpha 0 at a scale of 1.2.
        Near(new Vector3(1.2f, 1.2f, 1.2f), box.transform.localScale, 0.001f);
    }

    [Fact]
    public void OnTheOpponentsTurnTouchesNeitherAimNorShootAndAZeroPowerReleaseDoesNotShoot()
    {
        StartTable(GamePlay.Eight, GameType.Online);
        GameObject drag = Find("Drag"), slider = Find("Power/Slider");
        lua.DoNextRound((int)GameRound.Self);
        // On the player's own turn, a press and release with the slider still at 0 sends no shot;
        // the absence of OnPlayShoot is checked below.
        NGUIHost.Press(slider, true, At(0, 0));
        NGUIHost.Press(slider, false, At(0, 0));

        lua.DoNextRound((int)GameRound.None);
        lua.ShowCue();
        Vector3 cue = CueT.localPosition;
        NGUIHost.Press(drag, true, At(-220, 100));
        NGUIHost.Drag(drag, new Vector2(-100, -100));
        NGUIHost.Press(drag, false, At(-320, 0));
        NGUIHost.Press(drag, true, At(300, 100));
        NGUIHost.Press(drag, false, At(300, 100));
        NGUIHost.Drag(Find("Adjust/ScaleAdjust"), new Vector2(0, 100));
        NGUIHost.Click(Find("Point/BtnHitPoint"));
        NGUIHost.Press(slider, true, At(0, 0));
        NGUIHost.Drag(slider, new Vector2(0, 150));
        NGUIHost.Press(slider, false, At(0, 150));
        // None of the opponent-turn touches changed the cue's position or rotation, the spin
        // board, the slider or the recorded events.
        Assert.Equal(cue, CueT.localPosition);
        Assert.Equal(Quaternion.identity, CueT.localRotation);
        Assert.False(Find("Point/HitPointBoard").activeSelf);
        Assert.Equal(0, slider.GetComponent<UISlider>().value);
        Assert.DoesNotContain("OnCueMove", Events());
        Assert.DoesNotContain("OnPlayShoot", Events());
        // Tick4 sits at -160, the same place as after a real wheel turn in the aiming test.
        Assert.Equal(new Vector3(0, -160, 0), Find("Adjust/ScaleAdjust/Tick4").transform.localPosition);

        // A show from the server while the balls roll is ignored.
        lua.DoShoot(new Vector3(300, 0, 0), Vector3.zero);
        lua.ShowCue();
        // The cue stays hidden.
        Assert.False(Visible(CueT.gameObject));
    }

    [Fact]
    public void SpinBoardDropsDragsPastItsEdgeAndIsRecentredEachShot()
    {
        StartTable(GamePlay.Eight, GameType.Practice);
        lua.DoNextRound((int)GameRound.Self);
        NGUIHost.Click(Find("Point/BtnHitPoint"));
        GameObject board = Find("Point/HitPointBoard/SpriteBoard"), marker = Find("Point/HitPointBoard/MoveingPoint");
        // The board's radius is 200, as half of it is 100. A drag of (150,150), about 212 from the
        // centre, lands past the edge and is dropped, leaving the marker at 0.
        NGUIHost.Drag(board, new Vector2(150, 150));
        Assert.Equal(Vector3.zero, marker.transform.localPosition);
        NGUIHost.Drag(board, new Vector2(100, 100));
        NGUIHost.Drag(board, new Vector2(100, 100));
        // Two drags of (100,100) add up to (100,100), about 141 from the centre, which stays
        // inside the board.
        Assert.Equal(new Vector3(100, 100, 0), marker.transform.localPosition);
        NGUIHost.Click(Find("Point/HitPointBoard"));
        Assert.False(Find("Point/HitPointBoard").activeSelf);

        lua.DoNextRound((int)GameRound.Self);
        // The next round recentres both the marker and the button.
        Assert.Equal(Vector3.zero, marker.transform.localPosition);
        Assert.Equal(Vector3.zero, Find("Point/BtnHitPoint/BtnPoint").transform.localPosition);
        // The shot after it has no spin.
        NGUIHost.Press(Find("Power/Slider"), true, At(0, 0));
        NGUIHost.Drag(Find("Power/Slider"), new Vector2(0, 300));
        NGUIHost.Press(Find("Power/Slider"), false, At(0, 300));
        Assert.Equal(Vector3.zero, LastArg("OnPlayShoot", 2));
        // A full slider drag of 300 at angle 0 gives about (1500,0,0) with no spin.
        Near(new Vector3(1500, 0, 0), LastArg("OnPlayShoot", 1), 0.5f);
    }

    [Theory]
    [InlineData(Freedom.Half, GamePlay.Eight, true, true, false, true, 0f, 0f)]
    [InlineData(Freedom.Full, GamePlay.Eight, true, false, true, true, 180f, 0f)]
    [InlineData(Freedom.DArea, GamePlay.Snooker, true, true, false, true, -260f, 26.667f)]
    [InlineData(Freedom.Half, GamePlay.Eight, false, false, false, false, -220f, 0f)]
    public void FreedomShowsItsAreaAndKeepsTheDraggedWhiteInIt(Freedom kind, GamePlay play, bool self,
        bool half, bool full, bool arrow, float x, float y)
    {
        StartTable(play, GameType.Online);
        lua.freedom = (int)kind;
        lua.DoNextRound(self ? (int)GameRound.Self : (int)GameRound.None);
        Assert.True(Find("Freedom").activeSelf);
        Assert.Equal(new[] { half, full, arrow, self },
            new[] { "DragAreaHalf", "DragAreaFull", "DragSign/DragArrow", "DragSign/DragHand" }.Select(n => Visible(Find("Freedom/" + n))));
        Vector3 white = lua.GetWhiteBallPosition();
        NGUIHost.Press(Find("Drag"), true, At(white.x, white.y));
        NGUIHost.Drag(Find("Drag"), new Vector2(400, 0));
        NGUIHost.Press(Find("Drag"), false, At(white.x + 400, white.y));
        // Half stops the white at x 0, Full lets it go from -220 to 180, Snooker's D area ends it
        // at (-260,26.667), and on the opponent's turn it stays at -220.
        Near(new Vector3(x, y, 0), lua.GetWhiteBallPosition(), 0.01f);
        // Only the player's own drag reports OnFreeMoveOver.
        Assert.Equal(self, Events().Contains("OnFreeMoveOver"));
    }

    [Theory]
    [InlineData(GameTarget.Small, 0f, true, true, 0)]
    [InlineData(GameTarget.Large, 0f, false, false, 9)]
    [InlineData(GameTarget.Small, -90f, true, false, 1)]
    public void GuidesAndTargetPromptFollowWhatTheCueAims(GameTarget target, float angle, bool legal, bool lines, int highlighted)
    {
        StartTable(GamePlay.Eight, GameType.Online);
        lua.gameTarget = (int)target;
        lua.DoNextRound((int)GameRound.Self);
        lua.SetCueVector(angle);
        Assert.Equal(new[] { legal, !legal, lines, lines },
            new[] { "SignOn", "SignOff", "AimLine/WhiteLine", "AimLine/TargetLine" }.Select(n => Visible(Find("Cue/" + n))));
        Assert.Equal(highlighted == 1, Find("Balls/target_1").activeSelf);
        Assert.Equal(highlighted == 9, Find("Balls/target_9").activeSelf);
        // Target 8 is never lit in any row.
        Assert.False(Find("Balls/target_8").activeSelf);
    }

    [Fact]
    public void DragsReachLuaAtMostEveryHalfSecond()
    {
        StartTable(GamePlay.Eight, GameType.Practice);
        lua.DoNextRound((int)GameRound.Self);
        // Running one second first clears the half-second window before the first drag.
        EngineHost.Run(1);
        GameObject drag = Find("Drag");
        NGUIHost.Press(drag, true, At(-220, 100));
        NGUIHost.Drag(drag, new Vector2(-10, 0));
        NGUIHost.Drag(drag, new Vector2(-10, 0));
        EngineHost.Run(0.4f);
        NGUIHost.Drag(drag, new Vector2(-10, 0));
        // Two drags at the same moment and a third 0.4 seconds later give one OnCueMove.
        Assert.Single(Events().Split('\n'), e => e.StartsWith("OnCueMove"));
        EngineHost.Run(0.2f);
        NGUIHost.Drag(drag, new Vector2(-10, 0));
        // After 0.2 seconds more, 0.6 seconds from the first drag, the next drag sends a second
        // OnCueMove.
        Assert.Equal(2, Events().Split('\n').Count(e => e.StartsWith("OnCueMove")));
    }
}
