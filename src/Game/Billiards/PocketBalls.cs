/*
 * Sorts pocketed eight-ball balls into three lists: a common list used before players have groups,
 * then small and large lists. Each added ball gets a basketIndex and a pocketIndex equal to its
 * place in its list, and then DropBasket is called on it. basketIndex is 0 for common balls,
 * otherwise 1 or 2 depending on whether the list matches player1Target. DivideBalls moves common
 * balls into the group lists once targets are known, and Basket_Divide is broadcast after each
 * change. BallManager feeds it through AddPocketBall and empties it with Clear in NextGame.
 */
using DG.Tweening;
using Game.Engine;
using System.Collections.Generic;
using Framework;
using UnityEngine;

namespace Game.Billiards
{
    public class PocketBalls
    {
        public GameTarget player1Target;
        public GameTarget player2Target;

        private List<LogicalBall> _commonBalls = new List<LogicalBall>();
        private List<LogicalBall> _smallBalls = new List<LogicalBall>();
        private List<LogicalBall> _largeBalls = new List<LogicalBall>();


        /// <summary>
        /// 进袋 common球
        /// </summary>
        public List<LogicalBall> commonBalls {
            get { return _commonBalls; }
        }

        /// <summary>
        /// 进袋 Small球
        /// </summary>
        public List<LogicalBall> smallBalls {
            get { return _smallBalls; }
        }

        /// <summary>
        /// 进袋 large球
        /// </summary>
        public List<LogicalBall> largeBalls {
            get { return _largeBalls; }
        }

        /// <summary>
        /// 添加目标球->游戏玩法分类
        /// </summary>
        public void AddBall(LogicalBall ball, GameTarget target)
        {
            // A ball already in the chosen list is ignored, though Basket_Divide is still
            // broadcast at the end.
            if (target == GameTarget.None)
            {
                if (!_commonBalls.Contains(ball))
                {
                    ball.basketIndex = 0;
                    ball.pocketIndex = _commonBalls.Count;
                    _commonBalls.Add(ball);
                    ball.DropBasket();
                }
            }
            else if (ball.number < 8 || (ball.number == 8 && target == GameTarget.Small))    //进小球
            {
                // Balls below 8 go here, and 8 only when the target is Small. For example, with
                // target Large ball 8 goes to the large list, and ball 12 goes to the large list
                // even when the target is Small.
                if (!_smallBalls.Contains(ball))
                {
                    // Basket 1 when player1 owns this group, else 2. For example, player1Target
                    // Large gives small balls basket 2.
                    ball.basketIndex = player1Target == GameTarget.Small ? 1 : 2;
                    ball.pocketIndex = _smallBalls.Count;
                    _smallBalls.Add(ball);
                    ball.DropBasket();
                }
            }
            else if (ball.number > 8 || (ball.number == 8 && target == GameTarget.Large))    //进大球
            {
                if (!_largeBalls.Contains(ball))
                {
                    ball.basketIndex = player1Target == GameTarget.Large ? 1 : 2;
                    ball.pocketIndex = _largeBalls.Count;
                    _largeBalls.Add(ball);
                    ball.DropBasket();
                }
            }
            AppSystem.app.messager.Broadcast(BallEvent.Basket_Divide, target != GameTarget.None);
        }

        /// <summary>
        /// 对小球、大球重新分类
        /// </summary>
        public void DivideBalls(GameTarget target1, GameTarget target2)
        {
            player1Target = target1;
            player2Target = target2;

            // The group lists are emptied first, so pocketIndex is renumbered from 0 in
            // common-list order.
            _smallBalls.Clear();
            _largeBalls.Clear();
            int count = _commonBalls.Count;
            int idx = 0;
            for (idx = 0; idx < count; idx++)
            {
                LogicalBall ball = _commonBalls[idx];
                // Ball 8 matches neither branch, so it is not moved and is gone once the common
                // list is cleared below.
                if (ball.number < 8)
                {
                    if (!_smallBalls.Contains(ball))
                    {
                        ball.basketIndex = player1Target == GameTarget.Small ? 1 : 2;
                        ball.pocketIndex = _smallBalls.Count;
                        _smallBalls.Add(ball);
                        ball.DropBasket();
                    }
                }
                else if (ball.number > 8)
                {
                    if (!_largeBalls.Contains(ball))
                    {
                        ball.basketIndex = player1Target == GameTarget.Large ? 1 : 2;
                        ball.pocketIndex = _largeBalls.Count;
                        _largeBalls.Add(ball);
                        ball.DropBasket();
                    }
                }
            }
            _commonBalls.Clear();
            AppSystem.app.messager.Broadcast(BallEvent.Basket_Divide, true);
        }

        /// <summary>
        /// 获取对应目标的进袋球数
        /// </summary>
        public int GetCount(GameTarget target)
        {
            // Targets not listed return 0.
            switch (target)
            {
                case GameTarget.None:
                    return _commonBalls.Count;
                case GameTarget.Small:
                    return _smallBalls.Count;
                case GameTarget.Large:
                    return _largeBalls.Count;
            }
            return 0;
        }

        //目标状态清理
        public void Clear()
        {
            // Player targets are reset too, so group balls added before the next DivideBalls get
            // basketIndex 2.
            player1Target = GameTarget.None;
            player2Target = GameTarget.None;
            _commonBalls.Clear();
            _smallBalls.Clear();
            _largeBalls.Clear();
        }

        /// <summary>
        /// 删除common球
        /// </summary>
        public void RemoveBall(LogicalBall ball)
        {
            // Only the common list is searched. The pocketIndex of the balls left in it is not
            // renumbered.
            if (_commonBalls.Contains(ball))
            {
                _commonBalls.Remove(ball);
            }
        }
    }
}
