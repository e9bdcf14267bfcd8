/*
 * Records for collisions; every type passes a time and a distance to CollisionPoint.
 * BallCollisionPoint adds one ball, with BLCollisionPoint also storing an angle and
 * BPCollisionPoint a Number2D point. BBCollisionPoint holds two balls.
 */
namespace Game.Engine
{
    public class BallCollisionPoint : CollisionPoint
    {
        private LogicalBall _ball;

        /// <summary>
        /// base gets (time, dist), the order CollisionPoint takes and BBCollisionPoint passes.
        /// </summary>
        public BallCollisionPoint(LogicalBall ball, float time, float dist) : base(time, dist)
        {
            _ball = ball;
        }

        #region Public Properties 

        public LogicalBall ball
        {
            get { return _ball; }
        }

        #endregion Public Properties 
    }


    /// <summary>
    /// Derives from CollisionPoint directly, not from BallCollisionPoint, so a type test for
    /// BallCollisionPoint does not match it.
    /// </summary>
    public class BBCollisionPoint : CollisionPoint
    {
        private LogicalBall _ballB;
        private LogicalBall _ballA;

        public BBCollisionPoint(LogicalBall ballA, LogicalBall ballB, float time, float dist)
            : base(time, dist)
        {
            _ballA = ballA;
            _ballB = ballB;
        }

        #region Public Properties

        public LogicalBall ballA
        {
            get { return _ballA; }
        }

        public LogicalBall ballB
        {
            get { return _ballB; }
        }

        public bool ballCollided(LogicalBall ball)
        {
            // Uses reference equality and returns true when the ball is either participant.
            return (ball == _ballA) || (ball == _ballB);
        }

        #endregion
    }

    public class BLCollisionPoint : BallCollisionPoint
    {
        private float _angle;

        public BLCollisionPoint(LogicalBall ball, float angle, float time, float dist)
            : base(ball, time, dist)
        {
            _angle = angle;
        }

        #region Public Properties

        public float angle
        {
            get { return _angle; }
        }

        #endregion
    }

    public class BPCollisionPoint : BallCollisionPoint
    {
        private Number2D _point;

        public BPCollisionPoint(LogicalBall ball, Number2D point, float time, float dist)
            : base(ball, time, dist)
        {
            _point = point;
        }

        #region Public Properties

        public Number2D point
        {
            get { return _point; }
        }

        #endregion
    }

}
