namespace Game.Engine
{
    /// <summary>
    /// Engine constants. Lengths are table units, times seconds. The cushion noses are the
    /// lines x = ±TABLE_HALF_WIDTH and y = ±TABLE_HALF_HEIGHT; the table is centred on the origin.
    /// </summary>
    public static class Config
    {
        /// <summary> One fixed engine step. </summary>
        public const double ENGINE_CYCLE_TIME = 1.0 / 60.0;

        public const double BALL_RADIUS = 10;

        public const double TABLE_HALF_WIDTH = 440;
        public const double TABLE_HALF_HEIGHT = 220;

        /// <summary> The cushions stop this far from a corner; the gap is the corner pocket's mouth. </summary>
        public const double CORNER_POCKET_CUT = 28;
        /// <summary> Half the mouth of a middle pocket. </summary>
        public const double SIDE_POCKET_HALF = 20;

        /// <summary> Deceleration of the contact point while a ball slides on the cloth (units/s²). </summary>
        public const double SLIDE_FRICTION = 600;
        /// <summary> Deceleration of a rolling ball (units/s²). </summary>
        public const double ROLL_FRICTION = 150;
        /// <summary> Decay of side spin (radians/s²). </summary>
        public const double SPIN_FRICTION = 40;
        /// <summary> Below this speed (units/s) a rolling ball stops. </summary>
        public const double STOP_SPEED = 2;

        /// <summary> Speed of the white ball rolling in after Table.putTheBall, the put-ball box's speed. </summary>
        public const double PUT_BALL_SPEED = 500;
        /// <summary> Start of the white ball's roll-in, where the put-ball box starts. </summary>
        public const double PUT_BALL_START_X = 378;
        /// <summary> Speed of a ball rolling along its basket. </summary>
        public const double DROP_SPEED = 300;
    }
}
