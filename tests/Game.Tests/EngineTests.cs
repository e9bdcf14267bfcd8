/*
 * Drives a booted app's billiards engine the way the game's Lua does: Start boots the app, records
 * each Ball_In_Pocket event into pocketed and opens a game and a round through LuaView, Layout
 * places balls, Shoot fires the white, and DoQuickRuning, RunToRest or EngineHost frames advance
 * the simulation before the assertions read BallManager. The first group of tests checks whole
 * jobs such as the break, a pot, ball in hand, legality and save/restore. The second checks the
 * rules beneath them: pocket capture, cushion rebound, no tunnelling and ball-in-hand placement.
 * Those last ones call GameEngine and ResetBall directly, without LuaView.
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
/// The billiards engine and BallManager's rules, driven as the game's Lua drives them through
/// LuaView, with the app started so that Base.ballMgr is the app's BallManager.
/// </summary>
public class EngineTests
{
    /// <summary>
    /// Ball radius, the unit for the overlap, spacing and cushion tolerances below.
    /// </summary>
    const double R = Config.BALL_RADIUS;
    /// <summary>
    /// Coordinate far outside the table, used to mean "not on the table": Layout gives it to every
    /// ball it is not told about, and the save/restore test marks ball 5 with it so SetBallsPos
    /// sends that ball to the basket.
    /// </summary>
    const double Off = 100000;

    LuaView lua;
    BallManager mgr;
    /// <summary>
    /// One [ball number, pocket] pair per Ball_In_Pocket event, in the order the events arrive.
    /// </summary>
    readonly List<int[]> pocketed = new List<int[]>();

    void Start(GamePlay play, GameType type)
    {
        // Order matters here: the test state is reset and the package installed before AppStart
        // boots the app, and mgr is read from the booted app afterwards.
        TestSupport.Fresh();
        TestSupport.InstallPackage();
        new GameObject("AppStart").AddComponent<AppStart>();
        mgr = AppSystem.app.Get<BallManager>();
        // The listener is added before any shot so that no pocket event is missed. The `as` cast
        // yields null for other event shapes, but e is only read when the key is Ball_In_Pocket.
        AppSystem.app.messager.AddListener(data =>
        {
            var e = data as EventData<string, int, int>;
            if (data.eventKey == BallEvent.Ball_In_Pocket)
                pocketed.Add(new[] { e.eventData1, e.eventData2 });
        });
        lua = new GameObject("Game").AddComponent<LuaView>();
        // Initialize, DoNextGame and DoNextRound(Self) are called in the order the game uses, so
        // that it is this player's turn to shoot.
        lua.Initialize((int)play);
        lua.DoNextGame((int)type, true);
        lua.DoNextRound((int)GameRound.Self);
    }

    /// <summary>Every ball off the table but those given as (number, x, y).</summary>
    void Layout(params double[] balls)
    {
        // Ball n's x and y sit at 2n and 2n+1. For example, Layout(0, 240, 20, 3, 340, 120) sets
        // pos[0]=240, pos[1]=20, pos[6]=340 and pos[7]=120, and every other entry stays Off.
        double[] pos = Enumerable.Repeat(Off, Table.BALLS_COUNT * 2).ToArray();
        for (int i = 0; i < balls.Length; i += 3)
        {
            pos[(int)balls[i] * 2] = balls[i + 1];
            pos[(int)balls[i] * 2 + 1] = balls[i + 2];
        }
        lua.SetBallsPos(pos);
    }

    void Shoot(double dx, double dy, double speed)
    {
        // The direction is normalised and then scaled, so only its angle counts: Shoot(1, 1, 400)
        // gives a velocity of about (282.8, 282.8).
        double d = Math.Sqrt(dx * dx + dy * dy);
        lua.DoShoot(new Vector3((float)(dx / d * speed), (float)(dy / d * speed), 0), Vector3.zero);
    }

    /// <summary>Steps the engine as GameView does until the round ends (bounded).</summary>
    void RunToRest(Action afterStep = null)
    {
        // At most 6000 engine cycles. afterStep runs after every cycle so that callers can sample
        // velocities or check invariants while the balls are moving.
        for (int i = 0; i < 6000 && mgr.gameState == GameState.Rolling; i++)
        {
            mgr.DoCollision((float)Config.ENGINE_CYCLE_TIME);
            afterStep?.Invoke();
        }
        // Fails the test if the balls have not settled within the bound, so the loop cannot hang.
        Assert.Equal(GameState.Stoping, mgr.gameState);
    }

    IEnumerable<LogicalBall> OnTable()
    {
        // Pocketed balls are left out, so the overlap and cushion checks only look at balls still
        // in play.
        return mgr.balls.Where(b => b.state == (uint)BallState.OnTable);
    }

    void AssertNoOverlap()
    {
        LogicalBall[] on = OnTable().ToArray();
        for (int i = 0; i < on.Length; i++)
            for (int j = i + 1; j < on.Length; j++)
                Assert.True(Dist(on[i].position, on[j].position) >= 2 * R - 1e-6, $"balls {on[i].number} and {on[j].number} overlap");
    }

    void AssertRestingInside()
    {
        AssertNoOverlap();
        foreach (LogicalBall b in OnTable())
        {
            Assert.False(b.isMovingOrSpinning);
            // The centre must stay at least R inside the half-width, so the whole ball lies within
            // the cushion line.
            Assert.InRange(Math.Abs(b.position.x), 0, Config.TABLE_HALF_WIDTH - R + 1e-6);
            Assert.InRange(Math.Abs(b.position.y), 0, Config.TABLE_HALF_HEIGHT - R + 1e-6);
        }
    }

    static double Dist(Number2D a, Number2D b)
    {
        return Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    static double Angle(double x, double y)
    {
        // Degrees in (-180, 180], from Atan2.
        return Math.Atan2(y, x) * 180 / Math.PI;
    }

    // ---- the jobs ----

    [Theory]
    [InlineData(GamePlay.Eight, 220, 0)]
    [InlineData(GamePlay.Snooker, 310, 40)]
    public void FullPowerBreakScattersTheRackAndAllComeToRestApartInsideTheCushions(GamePlay play, float aimX, float aimY)
    {
        Start(play, GameType.Online);
        // With a GameView present, EngineHost frames run the engine through GameView.FixedUpdate
        // instead of the test stepping it.
        new GameObject("GameView").AddComponent<GameView>();
        // The rack is captured before the shot so that each ball's movement can be measured.
        double[] rack = lua.GetBallsPos();
        Vector3 white = lua.GetWhiteBallPosition();
        // Aims from the white towards (aimX, aimY) at full power.
        Shoot(aimX - white.x, aimY - white.y, Collision.BASIC_POWER);

        // Frames as the player steps them: GameView.FixedUpdate runs the engine.
        Assert.True(EngineHost.RunUntil(() => mgr.gameState == GameState.Stoping, 6));

        double[] now = lua.GetBallsPos();
        // A numbered ball counts as scattered if it reads back as Off (pocketed) or has moved more
        // than 2R in Manhattan distance from its rack spot. Only balls 1 to 15 are checked, even
        // in snooker.
        int scattered = Enumerable.Range(1, 15).Count(n => now[2 * n] == Off
            || Math.Abs(now[2 * n] - rack[2 * n]) + Math.Abs(now[2 * n + 1] - rack[2 * n + 1]) > 2 * R);
        Assert.InRange(scattered, 5, 15);
        // The white's first contact must be one of the numbered balls.
        Assert.InRange(lua.GetFirstCollisionNumber(), 1, 15);
        AssertRestingInside();
    }

    [Fact]
    public void StraightShotPotsTheBallIntoItsPocketAndItsGroupsBasket()
    {
        Start(GamePlay.Eight, GameType.Online);
        // Ball 3 on the line from the white to the top right pocket (2); the rest are pocketed.
        Layout(0, 240, 20, 3, 340, 120);
        // Splitting the groups and choosing Small makes ball 3 this player's own group ball.
        lua.DivideBalls((int)GameTarget.Small, (int)GameTarget.Large);
        lua.gameTarget = (int)GameTarget.Small;
        Shoot(1, 1, 400);
        // The shot is run to its end here, before the assertions read its outcome.
        lua.DoQuickRuning();

        Assert.Equal(new[] { new[] { 3, 2 } }, pocketed);
        LogicalBall ball = mgr.GetLogicalBall(3);
        Assert.Equal((uint)BallState.PocketedRoll, ball.state);
        Assert.Same(ball, mgr.pocketBalls.smallBalls.Last());
        Assert.Equal(1, ball.basketIndex);
        Assert.Equal(6, ball.pocketIndex);
        Assert.Equal(3, lua.GetFirstCollisionNumber());
    }

    [Theory]
    [InlineData(GamePlay.Eight, Freedom.Full, -220, 0)]
    [InlineData(GamePlay.Snooker, Freedom.DArea, -300, 26.7)]
    public void WhitePottedInSinglePlayGivesBallInHandOnALegalSpot(GamePlay play, Freedom hand, double bx, double by)
    {
        Start(play, GameType.Practice);
        // A ball on the white's own spot, so the white has to go beside it.
        Layout(0, 0, 100, 1, bx, by);
        Shoot(0, 1, 600);
        lua.DoQuickRuning();

        Assert.Equal(new[] { new[] { 0, 1 } }, pocketed);
        Assert.Equal((int)hand, lua.freedom);
        LogicalBall white = mgr.balls[0];
        Assert.Equal((uint)BallState.OnTable, white.state);
        // The white is placed touching ball 1, within 1.5 units of contact.
        Assert.InRange(Dist(white.position, mgr.balls[1].position), 2 * R, 2 * R + 1.5);
        if (hand == Freedom.DArea)
        {
            // These two checks define the D as the test sees it: x no greater than -260 and within
            // 80 of (-260, 0).
            Assert.True(white.position.x <= -260);
            Assert.True(Dist(white.position, new Number2D(-260, 0)) <= 80 + 1e-6);
        }
        AssertRestingInside();
    }

    [Theory]
    // Eight-ball before the groups: all but the 8, which waits for the other 14.
    [InlineData(GameType.Online, GameTarget.None, 0, 5, true)]
    [InlineData(GameType.Online, GameTarget.None, 13, 8, false)]
    [InlineData(GameType.Online, GameTarget.None, 14, 8, true)]
    [InlineData(GameType.Online, GameTarget.None, 0, 0, false)]
    // Small group: 1-7, then the 8 after seven of them.
    [InlineData(GameType.Online, GameTarget.Small, 0, 7, true)]
    [InlineData(GameType.Online, GameTarget.Small, 0, 9, false)]
    [InlineData(GameType.Online, GameTarget.Small, 6, 8, false)]
    [InlineData(GameType.Online, GameTarget.Small, 7, 8, true)]
    // Large group: 9-15, then the 8.
    [InlineData(GameType.Online, GameTarget.Large, 0, 15, true)]
    [InlineData(GameType.Online, GameTarget.Large, 0, 1, false)]
    [InlineData(GameType.Online, GameTarget.Large, 7, 8, true)]
    // Practice plays by the table's rules too.
    [InlineData(GameType.Practice, GameTarget.Small, 0, 12, false)]
    public void EightBallLegality(GameType type, GameTarget target, int potted, int number, bool legal)
    {
        Start(GamePlay.Eight, type);
        // Groups are only split when a target is being tested; with None the table is still open.
        if (target != GameTarget.None)
            lua.DivideBalls((int)GameTarget.Small, (int)GameTarget.Large);
        lua.gameTarget = (int)target;
        // With no target, group holds all fourteen balls other than the 8, which is what the 8's
        // rule counts against.
        int[] group = target == GameTarget.Large ? new[] { 9, 10, 11, 12, 13, 14, 15 }
            : target == GameTarget.Small ? new[] { 1, 2, 3, 4, 5, 6, 7 }
            : new[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14, 15 };
        // Pots the first `potted` balls of the group. For example, Small with 7 makes 1 to 7
        // pocketed, and that is when the 8 becomes legal.
        foreach (int n in group.Take(potted))
            lua.AddPocketBall(n);

        Assert.Equal(potted, mgr.pocketBalls.GetCount(target));
        Assert.Equal(legal, mgr.VerifyBall(mgr.GetLogicalBall(number)));
    }

    [Theory]
    [InlineData(SnookerTarget.None, 21, true)]
    [InlineData(SnookerTarget.RedBall, 15, true)]
    [InlineData(SnookerTarget.RedBall, 16, false)]
    [InlineData(SnookerTarget.ColorBall, 15, false)]
    [InlineData(SnookerTarget.ColorBall, 16, true)]
    [InlineData(SnookerTarget.YellowBall, 16, true)]
    [InlineData(SnookerTarget.GreenBall, 17, true)]
    [InlineData(SnookerTarget.BrownBall, 18, true)]
    [InlineData(SnookerTarget.BlueBall, 19, true)]
    [InlineData(SnookerTarget.PinkBall, 20, true)]
    [InlineData(SnookerTarget.BlackBall, 20, false)]
    [InlineData(SnookerTarget.BlackBall, 21, true)]
    [InlineData(SnookerTarget.AllBall, 3, true)]
    [InlineData(SnookerTarget.AllBall, 0, false)]
    public void SnookerLegality(SnookerTarget target, int number, bool legal)
    {
        Start(GamePlay.Snooker, GameType.Online);
        // The snooker target is set directly. The rows read balls 1 to 15 as reds and 16 to 21 as
        // the colours from yellow to black.
        lua.snookerTarget = (int)target;
        Assert.Equal(legal, mgr.VerifyBall(mgr.GetLogicalBall(number)));
    }

    [Fact]
    public void SingleModeForbidsOnlyTheObstructBallsWhereverTheyAreSet()
    {
        Start(GamePlay.Eight, GameType.Single);
        lua.gameTarget = (int)GameTarget.Large;
        // As SingleBallsView registers a black (obstruct) ball; Lua then moves it.
        mgr.singleObstructBalls.AddBall(mgr.GetLogicalBall(9));
        mgr.singleTargetBalls.AddBall(mgr.GetLogicalBall(3));
        mgr.singleTargetBalls.AddBall(mgr.GetLogicalBall(5));
        lua.AddPocketBall(9);
        // Pocketing ball 9 first shows that SetObstructBallsPos brings it back onto the table
        // (checked below).
        lua.SetObstructBallsPos(new double[] { 100, -50 });

        Assert.Equal(new double[] { 100, -50 }, lua.GetObstructBallsPos());
        Assert.Equal((uint)BallState.OnTable, mgr.GetLogicalBall(9).state);
        // Single mode overrides the group rules: ball 9 is illegal although Large includes it,
        // ball 3 is legal although it is not in Large, and the white is never legal.
        Assert.False(mgr.VerifyBall(mgr.GetLogicalBall(9)));
        Assert.True(mgr.VerifyBall(mgr.GetLogicalBall(3)));
        Assert.False(mgr.VerifyBall(mgr.GetLogicalBall(0)));
        // Only the numbered target balls move; ball 5 keeps its place.
        double[] targets = lua.GetTargetBallsPos();
        // One number is given with four coordinates; only the first pair, for ball 3, is expected
        // to take effect.
        lua.SetTargetBallsPos(new[] { 3 }, new double[] { -30, 40, 60, 70 });
        Assert.Equal(new double[] { -30, 40, targets[2], targets[3] }, lua.GetTargetBallsPos());
    }

    [Fact]
    public void AimGuidesMatchTheShotPlayedAlongThem()
    {
        Start(GamePlay.Eight, GameType.Online);
        // White at (-100, 0) and ball 5 at (0, 12), just off the white's line.
        Layout(0, -100, 0, 5, 0, 12);
        // The cue stands behind the white: the aim is along +x.
        CollimationData aim = mgr.DoCollimation(new Vector3(-150, 0, 0), 100);

        Assert.Same(mgr.GetLogicalBall(5), aim.targetBall);
        // The ghost ball sits on the aim line where its centre is 2R from ball 5: at y=0 that is x
        // = -sqrt((2R)^2 - 12^2), which the test expects to be -16.
        Assert.Equal(-16, aim.signBallPos.x, 3);
        Assert.Equal(0, aim.signBallPos.y, 3);
        Vector3 whiteGuide = aim.whiteEndingPos - aim.whiteStartPos;
        Vector3 targetGuide = aim.targetEndingPos - aim.targetStartPos;
        // The guides split the length by the cut: cos to the target, sin to the white.
        Assert.Equal(100, Math.Sqrt(whiteGuide.sqrMagnitude + targetGuide.sqrMagnitude), 3);

        Shoot(1, 0, 800);
        // Steps for at most 60 cycles, stopping as soon as the first contact registers, so the
        // velocities are read just after the hit.
        for (int i = 0; i < 60 && lua.GetFirstCollisionNumber() == 0; i++)
            mgr.DoCollision((float)Config.ENGINE_CYCLE_TIME);

        Assert.Equal(5, lua.GetFirstCollisionNumber());
        Number2D white = mgr.balls[0].velocity, target = mgr.GetLogicalBall(5).velocity;
        // The target's direction must match its guide to the nearest degree; the white gets 3
        // degrees of slack.
        Assert.Equal(Angle(targetGuide.x, targetGuide.y), Angle(target.x, target.y), 0);
        Assert.InRange(Angle(white.x, white.y) - Angle(whiteGuide.x, whiteGuide.y), -3, 3);
    }

    [Fact]
    public void GetBallsPosThenSetBallsPosRestoresATable()
    {
        Start(GamePlay.Eight, GameType.Online);
        Shoot(1, 0.02, Collision.BASIC_POWER);
        lua.DoQuickRuning();
        double[] saved = lua.GetBallsPos();
        // Entries 10 and 11 are ball 5; setting them to Off marks it as off the table.
        saved[10] = saved[11] = Off;

        // A new game is started so that the restore is tested on a table that differs from the
        // saved one.
        lua.DoNextGame((int)GameType.Online, true);
        // A ball in the basket now comes back; ball 5 goes there.
        lua.AddPocketBall(6);
        lua.SetBallsPos(saved);

        // The positions round-trip exactly.
        Assert.Equal(saved, lua.GetBallsPos());
        Assert.Contains(mgr.GetLogicalBall(5), mgr.pocketBalls.commonBalls);
        AssertRestingInside();
    }

    // ---- the rules they rest on ----

    [Theory]
    [InlineData(-444, 224, 0)]
    [InlineData(0, 228, 1)]
    [InlineData(444, 224, 2)]
    [InlineData(444, -224, 3)]
    [InlineData(0, -228, 4)]
    [InlineData(-444, -224, 5)]
    public void ABallRunIntoAPocketIsCapturedThere(double px, double py, int pocket)
    {
        Start(GamePlay.Eight, GameType.Online);
        // White, ball and pocket on one line from the middle of the table.
        Layout(0, px / 4, py / 4, 1, px / 2, py / 2);
        Shoot(px, py, 700);
        lua.DoQuickRuning();

        // Contains rather than Equal, because other balls such as the white may also be pocketed
        // after the hit.
        Assert.Contains(pocketed, p => p[0] == 1 && p[1] == pocket);
        Assert.Equal((uint)BallState.PocketedRoll, mgr.GetLogicalBall(1).state);
        // The pocket numbering in the rows runs from 0 at top left, through 1 at top middle and 2
        // at top right, to 3 at bottom right, 4 at bottom middle and 5 at bottom left.
        Assert.Equal((uint)pocket, mgr.GetLogicalBall(1).pocketNum);
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(-1, 0)]
    [InlineData(0, 1)]
    [InlineData(0, -1)]
    public void ABallComesStraightBackOffACushionSlower(int dx, int dy)
    {
        Start(GamePlay.Eight, GameType.Online);
        // Off the middle, so the side pockets are out of the way.
        Layout(0, 100 * dy, 100 * dx);
        Shoot(dx, dy, 500);
        double before = 0, after = 0;
        RunToRest(() =>
        {
            Number2D v = mgr.balls[0].velocity;
            // The velocity is projected on the shot direction. `before` keeps the last inbound
            // speed just before the cushion; `after` keeps the largest rebound speed.
            double along = v.x * dx + v.y * dy;
            if (along > 0) before = along;
            else after = Math.Max(after, -along);
        });

        Assert.Equal(1, lua.GetCollisionSideCount());
        Assert.InRange(after / before, 0.5, 0.9);
        // The coordinate across the direction of travel (y when dx=1) must still be 100, so the
        // ball came straight back.
        Assert.Equal(100, mgr.balls[0].position.x * dy + mgr.balls[0].position.y * dx, 3);
        Assert.Empty(pocketed);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(37)]
    [InlineData(90)]
    [InlineData(155)]
    [InlineData(210)]
    [InlineData(300)]
    public void NothingPassesThroughABallOrACushionAtTwiceFullPower(double degrees)
    {
        Start(GamePlay.Eight, GameType.Online);
        double a = degrees * Math.PI / 180, cx = Math.Cos(a), cy = Math.Sin(a);
        // Ball 8 a few units ahead and 15 units aside: a thin cut, far less than one step's travel.
        Layout(0, 0, 0, 8, 25 * cx - 15 * cy, 25 * cy + 15 * cx, 2, -200, 150, 12, 300, -120);
        Shoot(cx, cy, 2 * Collision.BASIC_POWER);
        RunToRest(() =>
        {
            AssertNoOverlap();
            foreach (LogicalBall b in OnTable())
                Assert.True(Math.Abs(b.position.x) <= 430 + 1e-6 && Math.Abs(b.position.y) <= 210 + 1e-6
                    || Math.Abs(b.position.y) > 200 && (Math.Abs(b.position.x) < 40 || Math.Abs(b.position.x) > 400),
                    $"ball {b.number} left the table away from a pocket");
        });

        Assert.Equal(8, lua.GetFirstCollisionNumber());
        AssertRestingInside();
    }

    [Theory]
    [InlineData(GamePlay.Eight, Freedom.Full, 100, 50, 100, 50, 0)]
    [InlineData(GamePlay.Eight, Freedom.Full, 600, 0, 430, 0, 0)]
    [InlineData(GamePlay.Eight, Freedom.Half, 100, 50, 0, 50, 0)]
    // On the rack's apex: the nearest free spot touches it.
    [InlineData(GamePlay.Eight, Freedom.Full, 220, 0, 220, 0, 21)]
    // In the corner pocket's hole: pulled out onto the slate beside it.
    [InlineData(GamePlay.Eight, Freedom.Full, 440, 220, 430, 210, 8)]
    [InlineData(GamePlay.Snooker, Freedom.DArea, -400, 0, -340, 0, 0)]
    [InlineData(GamePlay.Snooker, Freedom.DArea, -200, 0, -260, 0, 21)]
    [InlineData(GamePlay.Snooker, Freedom.Half, -100, -40, -260, -40, 0)]
    [InlineData(GamePlay.Snooker, Freedom.Full, 100, 50, 100, 50, 0)]
    public void BallInHandGoesToTheNearestLegalFreeSpot(GamePlay play, Freedom freedom, double x, double y, double ex, double ey, double within)
    {
        TestSupport.Fresh();
        // Works on the static Table directly after GameEngine.Initialize, with no app or LuaView.
        GameEngine.Initialize(play);
        LogicalBall white = Table.guideBall;
        // Eight-ball uses getNearPoint and snooker uses getSnookerNearPoint. Rows show the
        // clamping: Full moves (600, 0) to (430, 0), Half moves x back to 0 in eight-ball and to
        // -260 in snooker, and the D pulls (-400, 0) to 80 from (-260, 0).
        Number2D spot = play == GamePlay.Eight
            ? ResetBall.getNearPoint(white, new Number2D(x, y), freedom)
            : ResetBall.getSnookerNearPoint(white, new Number2D(x, y), freedom);

        // `within` is 0 for exact spots. Where another ball or a pocket is in the way, it lets the
        // spot land up to that far off.
        Assert.InRange(Dist(spot, new Number2D(ex, ey)), 0, within + 1e-6);
        // Skip(1) leaves out the white itself.
        Assert.All(Table.onTableBalls.Skip(1), b => Assert.True(Dist(b.position, spot) >= 2 * R));
        // Put there, the white stays on the slate.
        white.position.reset(spot.x, spot.y);
        // One engine cycle with the white at the spot checks that it is not then pocketed, which
        // covers the corner-hole row.
        GameEngine.Running((float)Config.ENGINE_CYCLE_TIME);
        Assert.Equal((uint)BallState.OnTable, white.state);
    }

    [Fact]
    public void BallInHandHasNoSpotWhenNoneIsAllowedOrTheDIsFull()
    {
        TestSupport.Fresh();
        GameEngine.Initialize(GamePlay.Eight);
        // Freedom.None allows no spot at all.
        Assert.Null(ResetBall.getNearPoint(Table.guideBall, new Number2D(0, 0), Freedom.None));

        GameEngine.Initialize(GamePlay.Snooker);
        // Reds in columns 33 units apart (in y) cover every point of the D within a ball's width.
        int n = 1;
        for (int k = 0; k < 4; k++)
            for (double y = -82.5 + 16.5 * k; y <= 82.5 - 16.5 * k + 1e-9; y += 33)
                Table.onTableBalls[n++].position.reset(-268.6 - 28.6 * k, y);
        Assert.Null(ResetBall.getSnookerNearPoint(Table.guideBall, new Number2D(-300, 0), Freedom.DArea));
        // With Full freedom the rest of the table still has room.
        Assert.NotNull(ResetBall.getSnookerNearPoint(Table.guideBall, new Number2D(-300, 0), Freedom.Full));
    }
}
