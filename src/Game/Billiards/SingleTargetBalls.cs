/*
 * Holds the target balls for a single-player layout and reads or writes their positions as flat
 * x,y pairs, with 100000 for balls off the table. Writing is selective: only balls whose numbers
 * are listed get placed.
 */
using Framework;
using Generic = System.Collections.Generic;

using Game.Engine;

using UnityEngine;
namespace Game.Billiards
{
    public class SingleTargetBalls
    {
        private Generic.List<LogicalBall> _targetBalls = new Generic.List<LogicalBall>();

        public SingleTargetBalls()
        {
            Clear();
        }

        /// <summary>
        /// 清除所有目标状态
        /// </summary>
        public void Clear()
        {
            _targetBalls.Clear();
        }

        public void AddBall(LogicalBall ball)
        {
            _targetBalls.Add(ball);
        }

        /// <summary>
        /// 获取目标球中指定球的位置信息
        /// </summary>
        public double[] GetTargetBallsPos()
        {
            var length = _targetBalls.Count * 2;
            double[] ballsPos = new double[length];
            for (var j = 0; j < length; j += 2)
            {
                LogicalBall ball = _targetBalls[j / 2];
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
        /// 设置指定一个球的数据信息
        /// </summary>
        public void SetTargetBallsPos(int[] numbers, double[] ballsPos)
        {
            var length = ballsPos.Length;
            LogicalBall ball;
            int idx = 0;
            for (var j = 0; j < length; j += 2)
            {
                ball = _targetBalls[j / 2];

                // numbers must follow list order, because idx advances only on a match. For
                // example, with list [3, 5, 9] and numbers [5, 9], slot 0 skips ball 3, slot 1
                // places ball 5 and slot 2 places ball 9. ballsPos still needs a pair for every
                // slot scanned.
                if (idx < numbers.Length && ball.number == numbers[idx])
                {
                    if (ball.state != (uint)BallState.OnTable)
                    {
                        // As in SingleObstructBalls, an off-table ball announces
                        // Single_PickUp_Ball before being set OnTable.
                        AppSystem.app.messager.Broadcast(BallEvent.Single_PickUp_Ball, ball);
                        ball.state = (uint)BallState.OnTable;
                    }

                    ball.position.reset(ballsPos[j], ballsPos[j + 1]);
                    ball.velocity.reset(0, 0);
                    ball.w.reset(0, 0, 0);
                    idx++;
                }
            }
        }
    }
}
