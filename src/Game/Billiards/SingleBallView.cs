/*
 * Keeps one ball's scene object in step with its physics ball in single-player mode. Start takes
 * the ball number from the text after the first underscore of the object name, looks the ball up
 * in Table.onTableBalls, and finds the shadow, target and specular siblings with the same number.
 * Each frame, Update chooses a depth and a redraw rule from the ball state. UpdateTransform then
 * copies position and rotation and lays the overlays over the ball.
 */
using System;
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    /// <summary> 桌球 </summary>
    public class SingleBallView : Framework.View
    {
        private LogicalBall _ball;
        private Transform _transform;
        private Transform _shadow;
        private Transform _target;
        private Transform _specular;

        /// <summary>
        /// Kept between frames: Update sets only its z, and UpdateTransform replaces x and y from
        /// the physics ball.
        /// </summary>
        private Vector3 _position;

        /// <summary> 物理数据 </summary>
        public LogicalBall ball
        {
            get { return _ball; }
        }

        private void Start()
        {
            // A name such as ball_7 gives 7; SingleBallsView names each clone ball_ followed by
            // its index.
            int number = int.Parse(base.name.Split('_')[1]);
            _ball = Table.onTableBalls[number];
            _transform = base.transform;
            _shadow = base.transform.parent.Find("shadow_" + number);
            _target = base.transform.parent.Find("target_" + number);
            _specular = base.transform.parent.Find("specular_" + number);

            _position.z = 0f;

            UpdateTransform(true);
            _target.SetVisible(false);
        }

        /// <summary> each cycle </summary>
        private void Update()
        {
            // States without a case here leave the view untouched.
            switch (_ball.state)
            {
                case (int)BallState.OnTable:
                    _position.z = 0f;
                    UpdateTransform(true);
                    break;
                case (int)BallState.PocketedDrop:
                    // Pocketed balls are drawn at z -50; a dropping ball is redrawn only while its
                    // physics ball still moves or spins.
                    _position.z = -50f;
                    UpdateTransform(false);
                    break;
                case (int)BallState.PocketedRoll:
                    _position.z = -50f;
                    UpdateTransform(true);
                    break;
                case (int)BallState.JustOnTable:
                    // MakeFreeDown is called on every frame the ball stays in this state.
                    _ball.MakeFreeDown();
                    _position.z = -50f;
                    UpdateTransform(false);
                    break;
                case (int)BallState.OnCushion:
                    // OnCushion keeps whatever z the previous state set.
                    _ball.PutTheBall();
                    UpdateTransform(false);
                    break;
            }
        }

        /// <summary> 更新布局 </summary>
        /// <param name="update"></param>
        private void UpdateTransform(bool update = false)
        {
            // Passing update as true forces a redraw even for a resting ball; false redraws only a
            // ball that is moving or spinning.
            if (update || _ball.isMovingOrSpinning)
            {
                _position = _ball.position.ToVector3(_position.z);
                _transform.position = _position;
                // The four values from Matrix2Quat are read in x, y, z, w order.
                double[] rotate = Matrix3D.Matrix2Quat(_ball.rotation);
                _transform.rotation = new Quaternion((float)rotate[0],
                    (float)rotate[1], (float)rotate[2], (float)rotate[3]);
                _shadow.position = _transform.position;
                //表现阴影
                float tX = Mathf.InverseLerp(-450f, 450f, _shadow.position.x);
                float tY = Mathf.InverseLerp(-220f, 220f, _shadow.position.y);
                float offsetX = Mathf.Lerp(-5f, 5f, tX);
                float offsetY = Mathf.Lerp(-3f, 3f, tY);
                _shadow.position += new Vector3(offsetX, offsetY, 0f);

                _specular.position = _transform.position;
                // The specular takes the ball's world position and is then set to local z 30.
                _specular.SetLocalZ(30f);

                if (_target.IsVisible())
                {
                    // The target uses the ball's world position as its local position.
                    _target.localPosition = _transform.position;
                }

                // Hidden here while the ball is off the table; back on it, the positions set above
                // (z 0 and 30) show the shadow and specular again.
                if (_position.z < 0f)
                {
                    _shadow.SetVisible(false);
                    _specular.SetVisible(false);
                }
            }
        }
    }
}
