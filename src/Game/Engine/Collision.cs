namespace Game.Engine
{
    /// <summary>
    /// Base cue values (the equipped cue adds its bonuses to them) and the collision
    /// coefficients.
    /// </summary>
    public static class Collision
    {
        /// <summary> Speed of the white ball (units/s) at full power, centre hit. </summary>
        public const double BASIC_POWER = 1500;
        /// <summary> Length of the two deflection guides for a full (straight) hit. </summary>
        public const double BASIC_AIMEXTLEN = 100;
        /// <summary> Surface speed of the spin (units/s) at full power, spin point at the board's edge. </summary>
        public const double BASIC_SPINVALUE = 1000;

        /// <summary> Ball-ball: share of the normal speed kept. </summary>
        public const double BALL_RESTITUTION = 0.95;
        /// <summary> Ball-cushion: share of the normal speed kept. </summary>
        public const double CUSHION_RESTITUTION = 0.75;
        /// <summary> Ball-cushion friction, which lets side spin bend the rebound. </summary>
        public const double CUSHION_FRICTION = 0.2;
    }
}
