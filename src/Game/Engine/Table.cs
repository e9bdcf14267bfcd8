using System;
using System.Collections.Generic;
using Game.Billiards;

namespace Game.Engine
{
    /// <summary>
    /// The table and its balls. The table is centred on the origin: cushion noses at
    /// x = ±440 and y = ±220, six pockets numbered clockwise from the top left (0 top left,
    /// 1 top middle, 2 top right, 3 bottom right, 4 bottom middle, 5 bottom left). The white
    /// ball breaks from the left; the rack stands on the right.
    /// </summary>
    public static class Table
    {
        internal const double HALF_W = Config.TABLE_HALF_WIDTH;
        internal const double HALF_H = Config.TABLE_HALF_HEIGHT;

        /// <summary> Eight-ball: the white ball's spot. </summary>
        internal const double HEAD_X = -220;
        /// <summary> Eight-ball: the apex of the rack. </summary>
        internal const double FOOT_X = 220;
        /// <summary> Snooker: the baulk line and the D (a half circle on it, toward the left cushion). </summary>
        internal const double BAULK_X = -260;
        internal const double D_RADIUS = 80;
        internal const double PINK_X = 220;
        internal const double BLACK_X = 360;

        /// <summary> Eight-ball rack, row by row from the apex: the 8 in the middle, a small and a large ball in the back corners. </summary>
        private static readonly uint[][] EIGHT_RACK =
        {
            new uint[] { 1 },
            new uint[] { 9, 2 },
            new uint[] { 3, 8, 10 },
            new uint[] { 11, 4, 12, 5 },
            new uint[] { 6, 13, 7, 14, 15 },
        };

        private static GamePlay _gamePlay;
        private static List<LogicalBall> _balls = new List<LogicalBall>();

        /// <summary> Radii of the pocket holes; a ball whose centre is over a hole falls in. </summary>
        private const double CORNER_HOLE = 24;
        private const double SIDE_HOLE = 16;

        /// <summary> Centres of the pocket holes, where a captured ball drops to. </summary>
        internal static readonly Number2D[] pocketCenters =
        {
            new Number2D(-HALF_W - 4, HALF_H + 4),
            new Number2D(0, HALF_H + 8),
            new Number2D(HALF_W + 4, HALF_H + 4),
            new Number2D(HALF_W + 4, -HALF_H - 4),
            new Number2D(0, -HALF_H - 8),
            new Number2D(-HALF_W - 4, -HALF_H - 4),
        };

        /// <summary>
        /// Cushion noses as segments (ax, ay, bx, by) with the normal (nx, ny) into the table.
        /// They stop at the pocket mouths; their ends are the pocket jaws.
        /// </summary>
        internal static readonly double[][] cushions = BuildCushions();

        /// <summary> Balls in the game, index = number. </summary>
        public static List<LogicalBall> onTableBalls
        {
            get { return _balls; }
        }

        /// <summary> The white (cue) ball. </summary>
        public static LogicalBall guideBall
        {
            get { return _balls.Count > 0 ? _balls[0] : null; }
        }

        /// <summary> 16 for eight-ball, 22 for snooker (white + 15 reds + 6 colours). </summary>
        public static int BALLS_COUNT
        {
            get { return _gamePlay == GamePlay.Snooker ? 22 : 16; }
        }

        private static double[][] BuildCushions()
        {
            double c = Config.CORNER_POCKET_CUT;
            double s = Config.SIDE_POCKET_HALF;
            return new[]
            {
                new[] { -HALF_W + c, HALF_H, -s, HALF_H, 0, -1.0 },
                new[] { s, HALF_H, HALF_W - c, HALF_H, 0, -1.0 },
                new[] { -HALF_W + c, -HALF_H, -s, -HALF_H, 0, 1.0 },
                new[] { s, -HALF_H, HALF_W - c, -HALF_H, 0, 1.0 },
                new[] { -HALF_W, -HALF_H + c, -HALF_W, HALF_H - c, 1.0, 0 },
                new[] { HALF_W, -HALF_H + c, HALF_W, HALF_H - c, -1.0, 0 },
            };
        }

        /// <summary>
        /// Creates the balls of the game; all stand on their spots afterwards.
        /// </summary>
        internal static void Build(GamePlay gamePlay)
        {
            _gamePlay = gamePlay;
            _balls = new List<LogicalBall>();
            for (uint i = 0; i < BALLS_COUNT; i++)
                _balls.Add(new LogicalBall(i));

            double r = Config.BALL_RADIUS + 0.01;
            double row = Math.Sqrt(3) * r;
            if (gamePlay == GamePlay.Snooker)
            {
                _balls[0].spot.reset(BAULK_X - D_RADIUS / 2, D_RADIUS / 3);
                // Reds: a triangle behind the pink, apex toward it.
                uint n = 1;
                double apex = PINK_X + 2 * r + 1;
                for (int k = 0; k < 5; k++)
                    for (int j = 0; j <= k; j++)
                        _balls[(int)n++].spot.reset(apex + k * row, (j - k / 2.0) * 2 * r);
                _balls[16].spot.reset(BAULK_X, -D_RADIUS);
                _balls[17].spot.reset(BAULK_X, D_RADIUS);
                _balls[18].spot.reset(BAULK_X, 0);
                _balls[19].spot.reset(0, 0);
                _balls[20].spot.reset(PINK_X, 0);
                _balls[21].spot.reset(BLACK_X, 0);
            }
            else
            {
                _balls[0].spot.reset(HEAD_X, 0);
                for (int k = 0; k < EIGHT_RACK.Length; k++)
                    for (int j = 0; j <= k; j++)
                        _balls[(int)EIGHT_RACK[k][j]].spot.reset(FOOT_X + k * row, (j - k / 2.0) * 2 * r);
            }
            Rack(true);
        }

        /// <summary>
        /// Every object ball back on its spot, at rest. The white ball goes to its spot when
        /// isPutBall; otherwise it stays where it is, unless it is off the table or in the way of
        /// the rack.
        /// </summary>
        internal static void Rack(bool isPutBall)
        {
            for (int i = 1; i < _balls.Count; i++)
            {
                LogicalBall ball = _balls[i];
                ball.Place(ball.spot.x, ball.spot.y);
                ball.rotation.reset();
                ball.pocketNum = 0;
                ball.basketIndex = 0;
                ball.pocketIndex = 0;
            }
            LogicalBall white = guideBall;
            white.Stop();
            if (isPutBall || white.state != (uint)BallState.OnTable || !IsFree(white, white.position.x, white.position.y))
                white.ResetBall();
        }

        /// <summary>
        /// The pocket a ball centred at (x, y) falls into, or -1 while it is on the slate: its
        /// centre is over a hole, or past a cushion line (only possible through a mouth).
        /// </summary>
        internal static int PocketAt(double x, double y)
        {
            bool off = Math.Abs(x) > HALF_W || Math.Abs(y) > HALF_H;
            int nearest = -1;
            double best = double.MaxValue;
            for (int p = 0; p < pocketCenters.Length; p++)
            {
                double dx = pocketCenters[p].x - x;
                double dy = pocketCenters[p].y - y;
                double d = dx * dx + dy * dy;
                double hole = p % 3 == 1 ? SIDE_HOLE : CORNER_HOLE;
                if (d < best && (off || d < hole * hole))
                {
                    best = d;
                    nearest = p;
                }
            }
            return nearest;
        }

        /// <summary>
        /// True when a ball centred at (x, y) touches no other ball on the table.
        /// </summary>
        internal static bool IsFree(LogicalBall ball, double x, double y)
        {
            double min = 4 * Config.BALL_RADIUS * Config.BALL_RADIUS;
            for (int i = 0; i < _balls.Count; i++)
            {
                LogicalBall other = _balls[i];
                if (other == ball)
                    continue;
                if (other.state != (uint)BallState.OnTable && other.state != (uint)BallState.JustOnTable
                    && other.state != (uint)BallState.OnCushion)
                    continue;
                double dx = other.position.x - x;
                double dy = other.position.y - y;
                if (dx * dx + dy * dy < min)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Starts rolling the white ball in from the right (where the put-ball box starts) to its
        /// spot, or the nearest free place to it; LogicalBall.PutTheBall moves it each frame.
        /// </summary>
        public static void putTheBall()
        {
            LogicalBall white = guideBall;
            Number2D target = Game.Engine.ResetBall.getNearPoint(white, white.spot, Freedom.Full) ?? white.spot;
            white.putTarget.reset(target.x, target.y);
            white.position.reset(Config.PUT_BALL_START_X, target.y);
            white.Stop();
            white.state = (uint)BallState.OnCushion;
        }

        /// <summary>
        /// Baskets lie below the table: 0 (common) in the middle, 1 on the left, 2 on the right.
        /// A ball enters at the inner end and rolls to its slot; slot 0 is the far end.
        /// </summary>
        internal static Number2D BasketSlot(int basketIndex, int pocketIndex)
        {
            double d = 2 * Config.BALL_RADIUS + 2;
            switch (basketIndex)
            {
                case 1:
                    return new Number2D(-HALF_W + pocketIndex * d, BASKET_Y);
                case 2:
                    return new Number2D(HALF_W - pocketIndex * d, BASKET_Y);
                default:
                    return new Number2D(-7 * d + pocketIndex * d, BASKET_Y);
            }
        }

        internal static Number2D BasketEntry(int basketIndex)
        {
            switch (basketIndex)
            {
                case 1:
                    return new Number2D(-HALF_W + 8 * (2 * Config.BALL_RADIUS + 2), BASKET_Y);
                case 2:
                    return new Number2D(HALF_W - 8 * (2 * Config.BALL_RADIUS + 2), BASKET_Y);
                default:
                    return new Number2D(8 * (2 * Config.BALL_RADIUS + 2), BASKET_Y);
            }
        }

        private const double BASKET_Y = -HALF_H - 70;
    }
}
