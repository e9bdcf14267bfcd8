using System;
using System.Collections.Generic;
using Game.Billiards;

namespace Game.Engine
{
    /// <summary>
    /// The physics facade: builds the table, shoots the white ball, steps the motion in fixed
    /// Config.ENGINE_CYCLE_TIME steps and works out the aiming guides.
    /// </summary>
    public static class GameEngine
    {
        private const double R = Config.BALL_RADIUS;
        /// <summary> Below this contact slip (units/s) a ball counts as rolling. </summary>
        private const double ROLL_SLIP = 0.5;
        /// <summary> Collisions resolved within one step at most; the rest of the step then just moves. </summary>
        private const int MAX_EVENTS = 500;
        /// <summary> Steps run by one Running call at most, so a long frame does not stall. </summary>
        private const int MAX_STEPS = 10;

        private static double _pending;

        /// <summary> The first ball on the white ball's aimed path, or null. </summary>
        public static LogicalBall aimBall;
        /// <summary> Where the white ball's centre is when it meets aimBall or a cushion (the ghost ball). </summary>
        public static Number2D endBallPos = new Number2D();
        /// <summary> The cue guide, from the white ball to endBallPos. </summary>
        public static Number2D startPos = new Number2D();
        public static Number2D endPos = new Number2D();
        /// <summary> The white ball's path after hitting aimBall. </summary>
        public static Number2D velocityStartPosA = new Number2D();
        public static Number2D velocityEndPosA = new Number2D();
        /// <summary> aimBall's path after the hit. </summary>
        public static Number2D velocityStartPosB = new Number2D();
        public static Number2D velocityEndPosB = new Number2D();

        /// <summary>
        /// Builds the table and the balls of the game, all on their spots.
        /// </summary>
        public static void Initialize(GamePlay gameplay)
        {
            Table.Build(gameplay);
            _pending = 0;
            aimBall = null;
            CollisionEngine.NewShot();
        }

        /// <summary>
        /// Re-racks for a new game; isPutBall puts the white ball on its spot too.
        /// </summary>
        public static void Reset(bool isPutBall)
        {
            Table.Rack(isPutBall);
            _pending = 0;
            aimBall = null;
            CollisionEngine.NewShot();
        }

        /// <summary>
        /// Strikes the white ball: force (x, y) is its velocity; point is the spin, as the
        /// surface speed it gives: x side spin (right positive), y follow (positive) or draw.
        /// </summary>
        public static void Shoot(Number3D force, Number3D point)
        {
            CollisionEngine.NewShot();
            _pending = 0;
            LogicalBall white = Table.guideBall;
            double speed = Math.Sqrt(force.x * force.x + force.y * force.y);
            if (white.state != (uint)BallState.OnTable || speed == 0)
                return;
            double dx = force.x / speed, dy = force.y / speed;
            white.velocity.reset(force.x, force.y);
            // Follow spins the ball the way it rolls forward, (dy, -dx) / R for unit surface
            // speed; right side spin turns it anticlockwise as the camera sees it, +z here.
            white.w.reset(point.y * dy / R, -point.y * dx / R, point.x / R);
        }

        /// <summary>
        /// Runs the physics for time seconds, in whole fixed steps (the remainder waits for the
        /// next call). Answers true while any ball on the table still moves or spins.
        /// </summary>
        public static bool Running(float time)
        {
            List<LogicalBall> balls = Table.onTableBalls;
            _pending += time;
            int steps = 0;
            while (_pending >= Config.ENGINE_CYCLE_TIME - 1e-7 && steps < MAX_STEPS)
            {
                _pending -= Config.ENGINE_CYCLE_TIME;
                Step(balls, Config.ENGINE_CYCLE_TIME);
                steps++;
            }
            if (steps == MAX_STEPS)
                _pending = 0;
            for (int i = 0; i < balls.Count; i++)
            {
                if (balls[i].state == (uint)BallState.OnTable && balls[i].isMovingOrSpinning)
                    return true;
            }
            return false;
        }

        private static void Step(List<LogicalBall> balls, double dt)
        {
            for (int i = 0; i < balls.Count; i++)
            {
                if (balls[i].state == (uint)BallState.OnTable)
                    Friction(balls[i], dt);
            }
            double left = dt;
            for (int events = 0; left > 0; events++)
            {
                CollisionPoint next = events < MAX_EVENTS ? CollisionEngine.FindFirst(balls, left) : null;
                if (next == null)
                {
                    Move(balls, left);
                    break;
                }
                double t = Math.Min(next.time, left);
                Move(balls, t);
                left -= t;
                CollisionEngine.Resolve(next);
            }
        }

        /// <summary>
        /// The cloth for one step: a sliding ball's contact slip falls at 3.5 times the sliding
        /// deceleration (the spin takes the rest) until it rolls; a rolling ball slows at the
        /// rolling deceleration and stops below Config.STOP_SPEED; side spin decays.
        /// </summary>
        private static void Friction(LogicalBall ball, double dt)
        {
            Number2D v = ball.velocity;
            Number3D w = ball.w;
            double ux = v.x + R * w.y;
            double uy = v.y - R * w.x;
            double slip = Math.Sqrt(ux * ux + uy * uy);
            if (slip > ROLL_SLIP)
            {
                // Velocity change f along -slip; the spin changes so the slip falls by 3.5 f.
                double f = Math.Min(Config.SLIDE_FRICTION * dt, slip / 3.5);
                double fx = -ux / slip * f, fy = -uy / slip * f;
                v.x += fx;
                v.y += fy;
                w.x += -2.5 * fy / R;
                w.y += 2.5 * fx / R;
            }
            else
            {
                double speed = v.length;
                double slow = Config.ROLL_FRICTION * dt;
                if (speed <= Math.Max(slow, Config.STOP_SPEED))
                    v.reset(0, 0);
                else
                    v.reset(v.x * (speed - slow) / speed, v.y * (speed - slow) / speed);
                w.x = v.y / R;
                w.y = -v.x / R;
            }
            double spin = Config.SPIN_FRICTION * dt;
            w.z = Math.Abs(w.z) <= spin ? 0 : w.z - Math.Sign(w.z) * spin;
        }

        /// <summary>
        /// Moves the balls on the table along their velocities for t seconds, turning them by
        /// their spin; a ball that comes over a pocket hole is captured (state 2).
        /// </summary>
        private static void Move(List<LogicalBall> balls, double t)
        {
            for (int i = 0; i < balls.Count; i++)
            {
                LogicalBall ball = balls[i];
                if (ball.state != (uint)BallState.OnTable)
                    continue;
                ball.position.x += ball.velocity.x * t;
                ball.position.y += ball.velocity.y * t;
                double spin = ball.w.length;
                if (spin > 0)
                    ball.rotation.rotate(ball.w.x / spin, ball.w.y / spin, ball.w.z / spin, spin * t);
                int pocket = Table.PocketAt(ball.position.x, ball.position.y);
                if (pocket >= 0)
                {
                    ball.pocketNum = (uint)pocket;
                    ball.state = (uint)BallState.PocketedDrop;
                }
            }
        }

        /// <summary>
        /// Aim guides for the white ball aimed at (x, y): the first ball on its path (aimBall),
        /// the ghost ball where it meets that ball or a cushion, and the two paths after the
        /// hit; each path is aimExtLen long times the share of speed that ball takes (sin and
        /// cos of the cut angle).
        /// </summary>
        public static void UpdateAim(float x, float y, double aimExtLen)
        {
            LogicalBall white = Table.guideBall;
            double px = white.position.x, py = white.position.y;
            double dx = x - px, dy = y - py;
            double d = Math.Sqrt(dx * dx + dy * dy);
            if (d == 0)
            {
                dx = 1;
                dy = 0;
            }
            else
            {
                dx /= d;
                dy /= d;
            }

            // Distance to the cushions (centre line R inside the noses).
            double mx = Table.HALF_W - R, my = Table.HALF_H - R;
            double best = double.MaxValue;
            if (dx > 0) best = Math.Min(best, (mx - px) / dx);
            if (dx < 0) best = Math.Min(best, (-mx - px) / dx);
            if (dy > 0) best = Math.Min(best, (my - py) / dy);
            if (dy < 0) best = Math.Min(best, (-my - py) / dy);
            best = Math.Max(0, best);

            aimBall = null;
            List<LogicalBall> balls = Table.onTableBalls;
            for (int i = 0; i < balls.Count; i++)
            {
                LogicalBall ball = balls[i];
                if (ball == white || ball.state != (uint)BallState.OnTable)
                    continue;
                double bx = ball.position.x - px, by = ball.position.y - py;
                double along = bx * dx + by * dy;
                if (along <= 0)
                    continue;
                double across2 = bx * bx + by * by - along * along;
                if (across2 >= 4 * R * R)
                    continue;
                double t = Math.Max(0, along - Math.Sqrt(4 * R * R - across2));
                if (t < best)
                {
                    best = t;
                    aimBall = ball;
                }
            }

            double gx = px + dx * best, gy = py + dy * best;
            endBallPos.reset(gx, gy);
            startPos.reset(px, py);
            endPos.reset(gx, gy);
            velocityStartPosA.reset(gx, gy);
            velocityEndPosA.reset(gx, gy);
            if (aimBall == null)
            {
                velocityStartPosB.reset(gx, gy);
                velocityEndPosB.reset(gx, gy);
                return;
            }
            Number2D target = aimBall.position;
            double nx = target.x - gx, ny = target.y - gy;
            double n = Math.Sqrt(nx * nx + ny * ny);
            nx /= n;
            ny /= n;
            double cos = dx * nx + dy * ny;
            // The white keeps the part of its direction across the line of centres.
            velocityEndPosA.reset(gx + (dx - cos * nx) * aimExtLen, gy + (dy - cos * ny) * aimExtLen);
            velocityStartPosB.reset(target.x, target.y);
            velocityEndPosB.reset(target.x + nx * cos * aimExtLen, target.y + ny * cos * aimExtLen);
        }
    }
}
