using System;

namespace Game.Engine
{
    /// <summary>
    /// One ball of the physics. number 0 is the white ball; eight-ball 1-7 small, 8 black,
    /// 9-15 large; snooker 1-15 reds, 16 yellow, 17 green, 18 brown, 19 blue, 20 pink, 21 black.
    /// state holds a BallState value (1 on the table, 2 dropping into a pocket, 3 pocketed).
    /// </summary>
    public class LogicalBall
    {
        public uint number;
        public uint state;
        /// <summary> The pocket that took the ball (Table pocket index 0-5). </summary>
        public uint pocketNum;
        /// <summary> 0 the common basket, 1 player 1's group, 2 the other (set by PocketBalls). </summary>
        public int basketIndex;
        /// <summary> Slot in that basket, in order of arrival. </summary>
        public int pocketIndex;

        public Number2D position = new Number2D();
        public Number2D velocity = new Number2D();
        /// <summary> Angular velocity (radians/s); z points into the table. </summary>
        public Number3D w = new Number3D();
        public Matrix3D rotation = new Matrix3D();

        /// <summary> Where Reset puts the ball (its rack position or colour spot). </summary>
        internal Number2D spot = new Number2D();
        /// <summary> End of the roll started by Table.putTheBall. </summary>
        internal Number2D putTarget = new Number2D();

        public LogicalBall(uint number)
        {
            this.number = number;
        }

        public bool isMovingOrSpinning
        {
            get { return velocity.x != 0 || velocity.y != 0 || w.x != 0 || w.y != 0 || w.z != 0; }
        }

        /// <summary>
        /// Puts the ball at rest on the table at (x, y).
        /// </summary>
        internal void Place(double x, double y)
        {
            state = (uint)BallState.OnTable;
            position.reset(x, y);
            Stop();
        }

        internal void Stop()
        {
            velocity.reset(0, 0);
            w.reset(0, 0, 0);
        }

        /// <summary>
        /// Moves the ball by (dx, dy), turning it as a ball rolling that way would turn.
        /// </summary>
        internal void RollBy(double dx, double dy)
        {
            position.x += dx;
            position.y += dy;
            double d = Math.Sqrt(dx * dx + dy * dy);
            if (d > 0)
                rotation.rotate(dy / d, -dx / d, 0, d / Config.BALL_RADIUS);
        }

        /// <summary>
        /// Moves toward (tx, ty) at speed for one engine step; true once there.
        /// </summary>
        private bool RollToward(double tx, double ty, double speed)
        {
            double dx = tx - position.x;
            double dy = ty - position.y;
            double d = Math.Sqrt(dx * dx + dy * dy);
            double step = speed * Config.ENGINE_CYCLE_TIME;
            if (d <= step)
            {
                RollBy(dx, dy);
                Stop();
                return true;
            }
            RollBy(dx / d * step, dy / d * step);
            velocity.reset(dx / d * speed, dy / d * speed);
            w.reset(velocity.y / Config.BALL_RADIUS, -velocity.x / Config.BALL_RADIUS, 0);
            return false;
        }

        /// <summary>
        /// One step of the drop into the pocket that captured the ball (state 2). Answers true
        /// when the ball has reached the pocket; it is then pocketed (state 3) and at rest.
        /// </summary>
        public bool MakeFreeDrop()
        {
            if (state != (uint)BallState.PocketedDrop)
                return false;
            Number2D pocket = Table.pocketCenters[pocketNum];
            double speed = Math.Max(velocity.length, Config.DROP_SPEED);
            if (!RollToward(pocket.x, pocket.y, speed))
                return false;
            state = (uint)BallState.PocketedRoll;
            return true;
        }

        /// <summary>
        /// The last step of putting the ball back: it lands on the table (JustOnTable to OnTable).
        /// </summary>
        public void MakeFreeDown()
        {
            if (state != (uint)BallState.JustOnTable)
                return;
            state = (uint)BallState.OnTable;
            Stop();
        }

        /// <summary>
        /// One step of the roll-in started by Table.putTheBall (state OnCushion); at its end the
        /// ball is JustOnTable, and MakeFreeDown lands it.
        /// </summary>
        public void PutTheBall()
        {
            if (state != (uint)BallState.OnCushion)
                return;
            if (RollToward(putTarget.x, putTarget.y, Config.PUT_BALL_SPEED))
                state = (uint)BallState.JustOnTable;
        }

        /// <summary>
        /// Back on the table at its own spot, at rest (the white ball before ball in hand places
        /// it).
        /// </summary>
        public void ResetBall()
        {
            Place(spot.x, spot.y);
        }

        /// <summary>
        /// Puts the ball, pocketed (state 3), at the entry of its basket (basketIndex); RollBasket
        /// then rolls it to its slot (pocketIndex).
        /// </summary>
        public void DropBasket()
        {
            Number2D entry = Table.BasketEntry(basketIndex);
            state = (uint)BallState.PocketedRoll;
            position.reset(entry.x, entry.y);
            Stop();
        }

        /// <summary>
        /// Rolls the ball along the basket to its slot.
        /// </summary>
        public void RollBasket()
        {
            Number2D slot = Table.BasketSlot(basketIndex, pocketIndex);
            RollBy(slot.x - position.x, slot.y - position.y);
            Stop();
        }
    }
}
