/*
 * Keeps the obstacle balls of a single-player layout in the order they were added. Positions move
 * in and out as flat x,y pairs, with 100000 marking a ball off the table. VerifyBall rejects any
 * pocketed ball whose number is on the list, and DoChecking reports movement through the messager.
 */
using Framework;
using Generic = System.Collections.Generic;

using Game.Engine;

using UnityEngine;

namespace Game.Billiards
{
    public class SingleObstructBalls
    {
        private Generic.List<LogicalBall> _obstructBalls = new Generic.List<LogicalBall>();

        public SingleObstructBalls()
        {
            Clear();
        }

        public void AddBall(LogicalBall ball)
        {
            _obstructBalls.Add(ball);
        }

        public Generic.List<LogicalBall> GetBallsList()
        {
            // Returns the live list, so changes made by callers affect this object.
            return _obstructBalls;
        }

        /// <summary>
        /// 检测障碍球是否在移动
        /// </summary>
        public void DoChecking()
        {
            for (int i = 0; i < _obstructBalls.Count; i++)
            {
                LogicalBall ball = _obstructBalls[i];
                // Stops at the first moving ball, so each call broadcasts at most one
                // Single_ObstructBall_Move, and none when all balls are still.
                if (ball.isMovingOrSpinning == true)
                {
                    AppSystem.app.messager.Broadcast(BallEvent.Single_ObstructBall_Move, true);
                    break;
                }
            }
        }

        public bool VerifyBall(LogicalBall ball)
        {
            for (int i = 0; i < _obstructBalls.Count; i++)
            {
                LogicalBall item = _obstructBalls[i];
                // Compared by number, not by reference.
                if (ball.number == item.number)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置障碍球位置信息
        /// </summary>
        public void SetObstructBallsPos(double[] ballsPos)
        {
            var length = ballsPos.Length;
            for (var j = 0; j < length; j += 2)
            {
                // Pair j maps to list index j/2, so the array must be even and at most twice the
                // list length. Unlike BallManager.SetBallsPos, there is no sentinel check, so
                // every pair puts its ball on the table.
                LogicalBall ball = GetBallsList()[j / 2];
                //端开球再拿起放到新位置的坐标
                if (ball.state != (uint)BallState.OnTable)
                {
                    // Listeners get Single_PickUp_Ball while the ball still has its off-table
                    // state.
                    AppSystem.app.messager.Broadcast(BallEvent.Single_PickUp_Ball, ball);
                    ball.state = (uint)BallState.OnTable;
                }
                ball.position.reset(ballsPos[j], ballsPos[j + 1]);
                ball.velocity.reset(0, 0);
                ball.w.reset(0, 0, 0);
            }
        }

        /// <summary>
        /// 获取障碍球位置信息
        /// </summary>
        public double[] GetObstructBallsPos()
        {
            var length = GetBallsList().Count * 2;
            double[] ballsPos = new double[length];
            for (var j = 0; j < length; j += 2)
            {
                LogicalBall ball = GetBallsList()[j / 2];
                if (ball.state == (uint)BallState.OnTable)
                {
                    ballsPos[j] = ball.position.x;
                    ballsPos[j + 1] = ball.position.y;
                }
                else
                {
                    ballsPos[j] = 100000d;
                    ballsPos[j + 1] = 100000d;
                }
            }
            return ballsPos;
        }

        /// <summary>
        /// 清除所有目标状态
        /// </summary>
        public void Clear()
        {
            _obstructBalls.Clear();
        }
    }
}
