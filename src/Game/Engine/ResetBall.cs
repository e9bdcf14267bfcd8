using System;
using Game.Billiards;

namespace Game.Engine
{
    /// <summary>
    /// Ball in hand: the legal free spot nearest to where the player wants the ball. Legal is
    /// inside the cushions (Freedom.Full), in the left half, where the white ball breaks from
    /// (Half), or inside the D (DArea); free is clear of every other ball on the table.
    /// </summary>
    public static class ResetBall
    {
        /// <summary>
        /// Eight-ball placement; null when no spot is legal and free (or freedom is None).
        /// </summary>
        public static Number2D getNearPoint(LogicalBall ball, Number2D point, Freedom freedom)
        {
            return Search(ball, point, freedom);
        }

        /// <summary>
        /// Snooker placement: anything but Full (and None) means the D.
        /// </summary>
        public static Number2D getSnookerNearPoint(LogicalBall ball, Number2D point, Freedom freedom)
        {
            return Search(ball, point, freedom == Freedom.Full || freedom == Freedom.None ? freedom : Freedom.DArea);
        }

        private static Number2D Search(LogicalBall ball, Number2D point, Freedom freedom)
        {
            if (freedom == Freedom.None)
                return null;
            double x = point.x, y = point.y;
            Clamp(freedom, ref x, ref y);
            if (Inside(freedom, x, y) && Table.IsFree(ball, x, y))
                return new Number2D(x, y);

            // Rings of growing radius around the wanted (clamped) point, one unit apart; the
            // first ring with a legal free point holds the nearest one, to within a unit.
            double max = freedom == Freedom.DArea ? 2 * Table.D_RADIUS : 2 * Table.HALF_W;
            for (double r = 1; r <= max; r += 1)
            {
                int n = Math.Max(8, (int)(2 * Math.PI * r));
                for (int k = 0; k < n; k++)
                {
                    double a = 2 * Math.PI * k / n;
                    double cx = x + r * Math.Cos(a);
                    double cy = y + r * Math.Sin(a);
                    if (Inside(freedom, cx, cy) && Table.IsFree(ball, cx, cy))
                        return new Number2D(cx, cy);
                }
            }
            return null;
        }

        private static bool Inside(Freedom freedom, double x, double y)
        {
            double e = 1e-9;
            double mx = Table.HALF_W - Config.BALL_RADIUS;
            double my = Table.HALF_H - Config.BALL_RADIUS;
            if (Math.Abs(x) > mx + e || Math.Abs(y) > my + e || Table.PocketAt(x, y) >= 0)
                return false;
            switch (freedom)
            {
                case Freedom.Half:
                    return x <= e;
                case Freedom.DArea:
                    double dx = x - Table.BAULK_X;
                    return dx <= e && dx * dx + y * y <= Table.D_RADIUS * Table.D_RADIUS + e;
            }
            return true;
        }

        /// <summary>
        /// The nearest point of the area, balls not counted.
        /// </summary>
        private static void Clamp(Freedom freedom, ref double x, ref double y)
        {
            double mx = Table.HALF_W - Config.BALL_RADIUS;
            double my = Table.HALF_H - Config.BALL_RADIUS;
            x = Math.Max(-mx, Math.Min(mx, x));
            y = Math.Max(-my, Math.Min(my, y));
            switch (freedom)
            {
                case Freedom.Half:
                    x = Math.Min(x, 0);
                    break;
                case Freedom.DArea:
                    x = Math.Min(x, Table.BAULK_X);
                    double dx = x - Table.BAULK_X;
                    double d = Math.Sqrt(dx * dx + y * y);
                    if (d > Table.D_RADIUS)
                    {
                        x = Table.BAULK_X + dx * Table.D_RADIUS / d;
                        y = y * Table.D_RADIUS / d;
                    }
                    break;
            }
        }
    }
}
