/*
 * Runs the ball physics while balls are rolling: each FixedUpdate advances collisions by
 * Time.deltaTime, which Unity returns as the fixed step there, and single-player games also check
 * the obstruct balls.
 */
using System;
using System.Linq;
using UnityEngine;
using Game.Engine;

namespace Game.Billiards
{
    /// <summary>
    /// 游戏容器
    /// </summary>
    public class GameView : Framework.View
    {
        private void FixedUpdate()
        {
            if (ballMgr.gameState == GameState.Rolling)
            {
                ballMgr.DoCollision(Time.deltaTime);

                if (ballMgr.gameType == GameType.Single)
                {
                    ballMgr.singleObstructBalls.DoChecking();
                }
            }
        }
    }
}
