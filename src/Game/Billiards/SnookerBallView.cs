/*
 * Keeps one snooker ball's scene object in step with its physics ball and drives its target
 * marker. Start reads the ball number from the object name, takes the physics ball from
 * Table.onTableBalls, and finds its overlays in the ShadowView, TargetView and SpecularView
 * children of its grandparent. Update chooses depth and redraw from the ball state, and
 * UpdateTransform copies position and rotation and places shadow, specular and target.
 * PlayTargetEffect, called by SnookerBallsView, shows the target only on a ball that is on the
 * table.
 */
using Framework;
using System;
using UnityEngine;
using Game.Engine;

namespace Game.Billiards
{
    /// <summary> 斯诺克桌球 </summary>
    public class SnookerBallView :Framework.View
    {
        private LogicalBall _ball;
        private Transform _transform;
        private Transform _shadow;
        private Transform _target;
        private Transform _specular;

        private Vector3 _position;

        /// <summary> 物理数据 </summary>
        public LogicalBall ball
        {
            get { return _ball; }
        }

        private void Start()
        {
            int number = int.Parse(base.name.Split('_')[1]);
            _ball = Table.onTableBalls[number];
            _transform = base.transform;

            // The overlays sit under the view two levels up, not beside the ball, so the ball must
            // sit inside a container under the view that holds the three overlay groups.
            var view = base.transform.parent.parent;
            var overlayView = view.Find("ShadowView");
            _shadow = overlayView.Find("shadow_" + number);

            overlayView = view.Find("TargetView");
            _target = overlayView.Find("target_" + number);

            overlayView = view.Find("SpecularView");
            _specular = overlayView.Find("specular_" + number);

            _position.z = 0f;

            // The first draw happens here whatever the state, so the ball appears at its physics
            // position before the first Update.
            UpdateTransform(true);
        }

        /// <summary> each cycle </summary>
        private void Update()
        {
            // BallState.OnCushion has no case here, so a ball in that state is not redrawn by this
            // view.
            switch (_ball.state)
            {
                case (int)BallState.OnTable:
                    _position.z = 0f;
                    UpdateTransform(true);
                    break;
                case (int)BallState.PocketedDrop:
                    // Drawn at z -50, below the table; the ball is moved only while its physics
                    // ball still moves or spins.
                    _position.z = -50f;
                    UpdateTransform(false);
                    break;
                case (int)BallState.PocketedRoll:
                    _position.z = -50f;
                    UpdateTransform(true);
                    //母球不进袋子
                    if (_ball.number != 0 && ballMgr.gamePlay == GamePlay.Snooker)
                    {
                        this._ball.state = (int)BallState.None;
                    }
                    break;
                case (int)BallState.JustOnTable:
                    // MakeFreeDown is called on every frame the ball stays in JustOnTable.
                    _ball.MakeFreeDown();
                    _position.z = -50f;
                    UpdateTransform(false);
                    break;
            }
        }

        //更新布局
        private void UpdateTransform(bool update = false)
        {
            if (update || _ball.isMovingOrSpinning)
            {
                _position = _ball.position.ToVector3(this._position.z);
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
                _specular.SetLocalZ(30f);

                // activeSelf checks only the target's own flag, which PlayTargetEffect sets.
                if (this._target.gameObject.activeSelf)
                {
                    _target.localPosition = _transform.position;
                }

                if (_position.z < 0f)
                {
                    _shadow.SetVisible(false);
                    _specular.SetVisible(false);
                }
            }
        }

        /// <param name="isTarget"></param>
        public void PlayTargetEffect(bool isTarget)
        {
            // A ball in any state other than OnTable has its marker hidden even when it is a
            // target; a shown marker is placed at once instead of waiting for the next redraw.
            if (isTarget&&this.ball.state == (int)BallState.OnTable)
            {
                this._target.gameObject.SetActive(true);
                _target.localPosition = _transform.position;
            }
            else
            {
                this._target.gameObject.SetActive(false);
            }
        }
    }
}
