/*
 * Keeps one ball's sprite, shadow, highlight and target marker in step with the LogicalBall picked
 * by the number in its GameObject name. Update switches on the ball's state each frame. On-table
 * and free balls are repositioned every frame, while pocketed, dropping and resetting balls move
 * only while moving or spinning, and some states also step the ball's own logic. The table sits at
 * z 0, and pocketed, free and dropping balls sit at z -50.
 */
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    public class BallView : View
    {
        private LogicalBall _ball;
        private Transform _transform;
        private Transform _shadow;
        private Transform _target;
        private Transform _specular;
        private Vector3 _position;

        public LogicalBall ball
        {
            get
            {
                return _ball;
            }
        }

        void Start()
        {
            // A name such as "ball_5" gives 5, used as the list index and to find shadow_5,
            // target_5 and specular_5 under the same parent; a name without '_' throws.
            int number = int.Parse(name.Split('_')[1]);
            _ball = Table.onTableBalls[number];
            _transform = transform;
            _shadow = transform.parent.Find("shadow_" + number);
            _target = transform.parent.Find("target_" + number);
            _specular = transform.parent.Find("specular_" + number);
            _position.z = 0;
            UpdateTransform(true);
        }

        void Update()
        {
            switch (_ball.state)
            {
                case (uint)BallState.OnTable:
                    //初始化球放在桌面状态
                    _position.z = 0;
                    UpdateTransform(true);
                    break;
                case (uint)BallState.Pocket:
                    _position.z = -50;
                    UpdateTransform(false);
                    break;
                case (uint)BallState.Free:
                    //桌球底部浮空状态
                    _position.z = -50;
                    UpdateTransform(true);
                    // In Snooker a freed ball other than number 0 is switched to Reset at once.
                    if (_ball.number != 0 && ballMgr.gamePlay == GamePlay.Snooker)
                        _ball.state = (uint)BallState.Reset;
                    break;
                case (uint)BallState.FreeDown:
                    //放回桌面的过程中
                    _ball.MakeFreeDown();
                    _position.z = -50;
                    UpdateTransform(false);
                    break;
                case (uint)BallState.Reseting:
                    //台球归位中
                    _ball.PutTheBall();
                    UpdateTransform(false);
                    break;
            }
        }

        private void UpdateTransform(bool update = false)
        {
            // With update false, the transform moves only while the ball is moving or spinning.
            if (update || _ball.isMovingOrSpinning)
            {
                _position = Extension.ToVector3(_ball.position, _position.z);
                _transform.position = _position;
                double[] rotate = Matrix3D.Matrix2Quat(_ball.rotation);
                _transform.rotation = new Quaternion((float)rotate[0], (float)rotate[1], (float)rotate[2], (float)rotate[3]);

                _shadow.position = _transform.position;
                // The shadow shifts further toward the table edges. x maps -450..450 onto -5..5
                // and y maps -220..220 onto -3..3, clamped, so x 225 gives t 0.75 and a +2.5
                // shift.
                float tX = Mathf.InverseLerp(-450, 450, _shadow.position.x);
                float tY = Mathf.InverseLerp(-220, 220, _shadow.position.y);

                float offsetX = Mathf.Lerp(-5, 5, tX);
                float offsetY = Mathf.Lerp(-3, 3, tY);

                _shadow.position += new Vector3(offsetX, offsetY, 0);

                _specular.position = _transform.position;
                // The highlight is pinned at local z 30 whatever the ball's depth.
                _specular.SetLocalZ(30);

                if (_target.gameObject.activeSelf)
                {
                    _target.localPosition = _transform.position;
                }
                // Off-table balls hide shadow and highlight; back on the table, the positions set
                // above (z 0 and 30) show them again.
                if (_position.z < 0)
                {
                    _shadow.SetVisible(false);
                    _specular.SetVisible(false);
                }
            }
        }

        public void PlayTargetEffect(bool isTarget)
        {
            // Only an on-table ball can show the marker; any other request hides it.
            if (isTarget && ball.state == (uint)BallState.OnTable)
            {
                _target.gameObject.SetActive(true);
                _target.localPosition = _transform.position;
            }
            else
            {
                _target.gameObject.SetActive(false);
            }
        }

    }
}
