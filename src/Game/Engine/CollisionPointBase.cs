namespace Game.Engine
{
    /// <summary>
    /// A coming collision found by CollisionEngine: when it happens (seconds from the start of
    /// the search) and how far the ball travels until then.
    /// </summary>
    public class CollisionPoint
    {
        private float _time;
        private float _dist;

        public CollisionPoint(float time, float dist)
        {
            _time = time;
            _dist = dist;
        }

        public float time
        {
            get { return _time; }
        }

        public float dist
        {
            get { return _dist; }
        }
    }
}
