namespace Game.Engine
{
    /// <summary>
    /// A coming collision found by CollisionEngine: when it happens (seconds from the start of
    /// the search). The distance the ball travels until then is passed too, but nothing reads it.
    /// </summary>
    public class CollisionPoint
    {
        private float _time;

        public CollisionPoint(float time, float dist)
        {
            _time = time;
        }

        public float time
        {
            get { return _time; }
        }
    }
}
