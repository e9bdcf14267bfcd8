/*
 * Shows the table's trays for pocketed balls. When GameState_Changed reports Start, or when
 * Basket_Divide arrives, it shows either the single shared tray or the two side trays, except in
 * Snooker. It then restarts coroutines that call RollBasket on each ball still in the PocketedRoll
 * state, half a second apart. Server_NoSeatPromt_Active shows or hides the no-seat prompt. The
 * child transforms are found in Awake, so messages must arrive after it.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Engine;

namespace Game.Billiards
{
    /// <summary>
    /// 桌子
    /// </summary>
    public class GameTableView : View, IMessage
    {
        private Transform basket0;	//无子袋
        private Transform basket1;	//大球子袋
        private Transform basket2;	//小球子袋
        private Transform noSeatPromt; //没座提示

        protected override void Awake()
        {
            base.Awake();
            basket0 = transform.Find("GolfBag/Public");
            basket1 = transform.Find("GolfBag/Left");
            basket2 = transform.Find("GolfBag/Right");

            noSeatPromt = transform.Find("DeskView/NoSeatPromt");
        }

        #region Implementation of IMessage

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "GameState_Changed":
                    if (ballMgr.gameState == GameState.Start)
                    {
                        SetBasketView(false);
                    }
                    break;
                case "Basket_Divide":
                    // The as cast expects an EventData<string, bool> payload; any other payload
                    // type gives null here.
                    var eventData0 = data as EventData<string, bool>;
                    SetBasketView(eventData0.eventData);
                    break;
                case "Server_NoSeatPromt_Active":
                    var eventData1 = data as EventData<string, bool>;
                    ActiveNoSeatPromt(eventData1.eventData);
                    break;
            }
        }

        #endregion

        private void SetBasketView(bool isDivide)
        {
            if (ballMgr.gamePlay == GamePlay.Snooker)
                return;

            // A divided table shows the two side trays and hides the shared one; an undivided
            // table does the reverse.
            this.basket0.SetVisible(!isDivide);
            this.basket1.SetVisible(isDivide);
            this.basket2.SetVisible(isDivide);

            // Stops every coroutine this view runs, including walks left from a previous call,
            // before new ones start.
            this.StopAllCoroutines();
            if (isDivide)
            {
                // The small-ball and large-ball lists are walked side by side, each with its own
                // half-second spacing.
                this.StartCoroutine(TraverseBasket(ballMgr.pocketBalls.smallBalls));
                this.StartCoroutine(TraverseBasket(ballMgr.pocketBalls.largeBalls));
            }
            else
            {
                this.StartCoroutine(TraverseBasket(ballMgr.pocketBalls.commonBalls));
            }
        }

        private IEnumerator TraverseBasket(List<LogicalBall> balls)
        {
            // The walk starts only after the current frame has finished rendering.
            yield return new WaitForEndOfFrame();

            // The count is read once, so balls added to the list during the walk are not visited.
            int len = balls.Count;
            for (int i = 0; i < len; i++)
            {
                var ball = balls[i];
                if (ball.state == (int)BallState.PocketedRoll)//进袋掉落
                {
                    ball.RollBasket();
                    // Only rolling balls add a wait, so other balls are passed at once: rolling
                    // balls at indices 0 and 3 start 0.5 s apart.
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        private void ActiveNoSeatPromt(bool isActive)
        {
            noSeatPromt.SetVisible(isActive);
        }
    }
}
