using System;
using System.Collections.Generic;

namespace Game.Engine
{
    /// <summary>
    /// Finds and resolves collisions between moving balls, and between balls and cushions or
    /// pocket jaws, continuously: the next collision is found by solving when the paths touch,
    /// so no ball passes through another or through a cushion at any speed. Also counts, per
    /// shot, the first object ball the white hit and the cushion contacts.
    /// </summary>
    public static class CollisionEngine
    {
        /// <summary> Number of the first object ball the white ball hit in the last shot; 0 if none. </summary>
        public static int firstCollistionBall;
        /// <summary> Cushion (and jaw) contacts of all balls in the last shot. </summary>
        public static int collistionSideNum;

        private const double R = Config.BALL_RADIUS;
        /// <summary> Balls this close (gap, units) to a collision share its impact. </summary>
        private const double CLUSTER_GAP = 0.5;
        /// <summary> Depth of the spring squeeze in a shared impact (units). </summary>
        private const double IMPACT_DEPTH = 1;

        internal static void NewShot()
        {
            firstCollistionBall = 0;
            collistionSideNum = 0;
        }

        /// <summary>
        /// The earliest collision within maxTime seconds among the balls on the table, moving at
        /// their present velocities, or null.
        /// </summary>
        internal static CollisionPoint FindFirst(List<LogicalBall> balls, double maxTime)
        {
            CollisionPoint first = null;
            double best = maxTime;
            int count = balls.Count;
            for (int i = 0; i < count; i++)
            {
                LogicalBall a = balls[i];
                if (a.state != (uint)BallState.OnTable)
                    continue;
                bool aMoving = a.velocity.x != 0 || a.velocity.y != 0;
                double speed = a.velocity.length;

                if (aMoving)
                {
                    double[][] cushions = Table.cushions;
                    for (int c = 0; c < cushions.Length; c++)
                    {
                        double[] s = cushions[c];
                        double t = CushionTime(a, s);
                        if (t >= 0 && t <= best)
                        {
                            best = t;
                            first = new BLCollisionPoint(a, (float)Math.Atan2(s[5], s[4]), (float)t, (float)(speed * t));
                        }
                        for (int e = 0; e < 2; e++)
                        {
                            t = PointTime(a, s[e * 2], s[e * 2 + 1]);
                            if (t >= 0 && t <= best)
                            {
                                best = t;
                                first = new BPCollisionPoint(a, new Number2D(s[e * 2], s[e * 2 + 1]), (float)t, (float)(speed * t));
                            }
                        }
                    }
                }

                for (int j = i + 1; j < count; j++)
                {
                    LogicalBall b = balls[j];
                    if (b.state != (uint)BallState.OnTable)
                        continue;
                    if (!aMoving && b.velocity.x == 0 && b.velocity.y == 0)
                        continue;
                    double t = BallTime(a, b);
                    if (t >= 0 && t <= best)
                    {
                        best = t;
                        first = new BBCollisionPoint(a, b, (float)t, (float)(speed * t));
                    }
                }
            }
            return first;
        }

        /// <summary>
        /// When the ball touches the cushion segment s (inside its length), or -1.
        /// </summary>
        private static double CushionTime(LogicalBall ball, double[] s)
        {
            double nx = s[4], ny = s[5];
            double vn = ball.velocity.x * nx + ball.velocity.y * ny;
            if (vn >= 0)
                return -1;
            double gap = (ball.position.x - s[0]) * nx + (ball.position.y - s[1]) * ny - R;
            if (gap < -R)
                return -1;
            double t = Math.Max(0, gap / -vn);
            // Where along the segment the ball touches it.
            double dx = s[2] - s[0], dy = s[3] - s[1];
            double len = Math.Sqrt(dx * dx + dy * dy);
            double along = ((ball.position.x + ball.velocity.x * t - s[0]) * dx
                + (ball.position.y + ball.velocity.y * t - s[1]) * dy) / len;
            if (along < 0 || along > len)
                return -1;
            return t;
        }

        /// <summary>
        /// When the ball touches the point (px, py) (a pocket jaw), or -1.
        /// </summary>
        private static double PointTime(LogicalBall ball, double px, double py)
        {
            return ContactTime(ball.position.x - px, ball.position.y - py, ball.velocity.x, ball.velocity.y, R);
        }

        private static double BallTime(LogicalBall a, LogicalBall b)
        {
            return ContactTime(b.position.x - a.position.x, b.position.y - a.position.y,
                b.velocity.x - a.velocity.x, b.velocity.y - a.velocity.y, 2 * R);
        }

        /// <summary>
        /// First time at which |d + v t| = dist while closing in; 0 if already that close and
        /// closing in; -1 if never.
        /// </summary>
        private static double ContactTime(double dx, double dy, double vx, double vy, double dist)
        {
            double b = dx * vx + dy * vy;
            if (b >= 0)
                return -1;
            double c = dx * dx + dy * dy - dist * dist;
            if (c <= 0)
                return 0;
            double a = vx * vx + vy * vy;
            double disc = b * b - a * c;
            if (disc < 0)
                return -1;
            return (-b - Math.Sqrt(disc)) / a;
        }

        internal static void Resolve(CollisionPoint point)
        {
            BBCollisionPoint bb = point as BBCollisionPoint;
            if (bb != null)
            {
                if (!Cluster(bb.ballA, bb.ballB))
                    BallBall(bb.ballA, bb.ballB);
                FirstHit(bb.ballA, bb.ballB);
                return;
            }
            BLCollisionPoint bl = point as BLCollisionPoint;
            if (bl != null)
            {
                Cushion(bl.ball, Math.Cos(bl.angle), Math.Sin(bl.angle));
                return;
            }
            BPCollisionPoint bp = point as BPCollisionPoint;
            if (bp != null)
            {
                double nx = bp.ball.position.x - bp.point.x;
                double ny = bp.ball.position.y - bp.point.y;
                double d = Math.Sqrt(nx * nx + ny * ny);
                Cushion(bp.ball, nx / d, ny / d);
            }
        }

        /// <summary>
        /// Balls resting against (or nearly against) the two that met, such as a rack, take the
        /// hit together: the impact is played out as stiff damped springs at every contact of
        /// the cluster, with the positions held, until every contact separates. The push then
        /// spreads through the cluster as it does on a real table, instead of running down a
        /// single chain as one-pair-at-a-time collisions would make it.
        /// </summary>
        private static bool Cluster(LogicalBall first, LogicalBall second)
        {
            List<LogicalBall> balls = Table.onTableBalls;
            List<LogicalBall> cluster = new List<LogicalBall>();
            cluster.Add(first);
            cluster.Add(second);
            for (int k = 0; k < cluster.Count; k++)
            {
                for (int i = 0; i < balls.Count; i++)
                {
                    LogicalBall ball = balls[i];
                    if (ball.state != (uint)BallState.OnTable || cluster.Contains(ball))
                        continue;
                    if (Gap(cluster[k], ball) <= CLUSTER_GAP)
                        cluster.Add(ball);
                }
            }
            if (cluster.Count == 2)
                return false;

            // Contacts: ball indices, unit normal, gap.
            List<int> ia = new List<int>(), ib = new List<int>();
            List<double> cnx = new List<double>(), cny = new List<double>(), cgap = new List<double>();
            double vmax = 0;
            for (int i = 0; i < cluster.Count; i++)
            {
                vmax = Math.Max(vmax, cluster[i].velocity.length);
                for (int j = i + 1; j < cluster.Count; j++)
                {
                    double gap = Gap(cluster[i], cluster[j]);
                    if (gap > CLUSTER_GAP)
                        continue;
                    double nx = cluster[j].position.x - cluster[i].position.x;
                    double ny = cluster[j].position.y - cluster[i].position.y;
                    double d = Math.Sqrt(nx * nx + ny * ny);
                    ia.Add(i);
                    ib.Add(j);
                    cnx.Add(nx / d);
                    cny.Add(ny / d);
                    cgap.Add(Math.Max(0, gap));
                }
            }

            // Spring stiffness scaled so the deepest squeeze is about IMPACT_DEPTH; damping for
            // the ball restitution (e = exp(-zeta pi / sqrt(1 - zeta^2))).
            int n = cluster.Count;
            double omega = vmax / IMPACT_DEPTH;
            double stiff = omega * omega;
            double lnE = Math.Log(Collision.BALL_RESTITUTION);
            double zeta = -lnE / Math.Sqrt(Math.PI * Math.PI + lnE * lnE);
            double damp = 2 * zeta * Math.Sqrt(stiff * 0.5);
            double h = 2 * Math.PI / omega / 200;
            double[] ux = new double[n], uy = new double[n], vx = new double[n], vy = new double[n];
            for (int i = 0; i < n; i++)
            {
                vx[i] = cluster[i].velocity.x;
                vy[i] = cluster[i].velocity.y;
            }
            for (int step = 0; step < 100000; step++)
            {
                bool active = false;
                for (int c = 0; c < ia.Count; c++)
                {
                    int i = ia[c], j = ib[c];
                    double squeeze = (ux[i] - ux[j]) * cnx[c] + (uy[i] - uy[j]) * cny[c] - cgap[c];
                    double closing = (vx[i] - vx[j]) * cnx[c] + (vy[i] - vy[j]) * cny[c];
                    if (squeeze <= 0)
                    {
                        active |= closing > 1e-3 * vmax && squeeze > -IMPACT_DEPTH;
                        continue;
                    }
                    active = true;
                    double f = Math.Max(0, stiff * squeeze + damp * closing) * h;
                    vx[i] -= f * cnx[c];
                    vy[i] -= f * cny[c];
                    vx[j] += f * cnx[c];
                    vy[j] += f * cny[c];
                }
                if (!active)
                    break;
                for (int i = 0; i < n; i++)
                {
                    ux[i] += vx[i] * h;
                    uy[i] += vy[i] * h;
                }
            }
            for (int i = 0; i < n; i++)
                cluster[i].velocity.reset(vx[i], vy[i]);
            return true;
        }

        private static double Gap(LogicalBall a, LogicalBall b)
        {
            double dx = b.position.x - a.position.x;
            double dy = b.position.y - a.position.y;
            return Math.Sqrt(dx * dx + dy * dy) - 2 * R;
        }

        /// <summary>
        /// Equal masses: the normal parts of the velocities are exchanged (less the restitution
        /// loss); spins are untouched, so follow and draw act afterwards through the cloth.
        /// </summary>
        private static void BallBall(LogicalBall a, LogicalBall b)
        {
            double nx = b.position.x - a.position.x;
            double ny = b.position.y - a.position.y;
            double d = Math.Sqrt(nx * nx + ny * ny);
            nx /= d;
            ny /= d;
            double closing = (a.velocity.x - b.velocity.x) * nx + (a.velocity.y - b.velocity.y) * ny;
            if (closing <= 0)
                return;
            double j = (1 + Collision.BALL_RESTITUTION) / 2 * closing;
            a.velocity.x -= j * nx;
            a.velocity.y -= j * ny;
            b.velocity.x += j * nx;
            b.velocity.y += j * ny;
        }

        private static void FirstHit(LogicalBall a, LogicalBall b)
        {
            if (firstCollistionBall != 0)
                return;
            if (a.number == 0)
                firstCollistionBall = (int)b.number;
            else if (b.number == 0)
                firstCollistionBall = (int)a.number;
        }

        /// <summary>
        /// Rebound from a cushion or jaw with normal (nx, ny) into the table. Friction at the
        /// contact lets side spin bend the rebound; afterwards the ball rolls away from the
        /// cushion.
        /// </summary>
        private static void Cushion(LogicalBall ball, double nx, double ny)
        {
            Number2D v = ball.velocity;
            Number3D w = ball.w;
            double vn = v.x * nx + v.y * ny;
            if (vn >= 0)
                return;
            collistionSideNum++;
            v.x -= (1 + Collision.CUSHION_RESTITUTION) * vn * nx;
            v.y -= (1 + Collision.CUSHION_RESTITUTION) * vn * ny;

            // Slip of the contact point along the cushion (tangent (-ny, nx)); a tangential
            // impulse j changes it by 3.5 j, so it is capped at slip / 3.5.
            double tx = -ny, ty = nx;
            double slip = v.x * tx + v.y * ty - R * w.z;
            double j = Math.Min(Collision.CUSHION_FRICTION * (1 + Collision.CUSHION_RESTITUTION) * -vn, Math.Abs(slip) / 3.5);
            j *= Math.Sign(slip);
            v.x -= j * tx;
            v.y -= j * ty;
            w.z += 2.5 * j / R;

            // Roll equivalent of the horizontal spin, (-R wy, R wx): its normal part now follows
            // the new normal speed, its tangential part stays.
            double rx = -R * w.y, ry = R * w.x;
            double rn = rx * nx + ry * ny;
            double newN = v.x * nx + v.y * ny;
            rx += (newN - rn) * nx;
            ry += (newN - rn) * ny;
            w.x = ry / R;
            w.y = -rx / R;
        }
    }
}
