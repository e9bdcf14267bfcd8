/*
 * Shows which snooker balls the local player may aim at, and plays a selection effect. When
 * GameState_Changed reports Shoot, the target markers are shown on the local player's shot and
 * hidden otherwise; Rolling hides them. Set_Target_Prompt shows or hides the markers on request,
 * and Set_Select_Effct moves the selection effect and replays its animation. isPlayingPrompt lets
 * each show or hide act only once until the other has run.
 */
using UnityEngine;
using Game.Engine;
using Framework;

namespace Game.Billiards
{
    /// <summary>
    /// 斯诺克台球界面
    /// </summary>
    public class SnookerBallsView : LuaView, IMessage
    {
        public Transform selecteffct;
        /// <summary>
        /// Views whose markers are driven; VerifyBall on each physics ball decides which ones are
        /// targets.
        /// </summary>
        public SnookerBallView[] balls;

        /// <summary>
        /// True from a show that reached the balls until the next hide; it blocks a repeated show
        /// and skips a hide when nothing is shown.
        /// </summary>
        private bool isPlayingPrompt;
        /// <summary>
        /// Set only when the state becomes Shoot and cleared on Rolling, so a Set_Target_Prompt
        /// show before the first Shoot finds it false.
        /// </summary>
        private bool isMyShoot;

        #region Implementation of IMessage

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "GameState_Changed":
                    this.OnGameStateChanged();
                    break;
                case "Set_Target_Prompt":
                    var eventData0 = data as EventData<string, bool>;
                    if (eventData0.eventData)
                    {
                        this.PlayTargetEffect();
                    }
                    else
                    {
                        StopTargetEffect();
                    }
                    break;
                case "Set_Select_Effct":
                    var eventData1 = data as EventData<string, Vector3>;
                    this.PlaySelectEffct(eventData1.eventData);
                    break;
            }
        }

        #endregion

        private void OnGameStateChanged()
        {
            switch (ballMgr.gameState)
            {
                case GameState.Shoot:  //击球 
                    this.isMyShoot = ballMgr.IsSelfRound();
                    if (this.isMyShoot)
                    {
                        this.PlayTargetEffect();
                    }
                    else
                    {
                        this.StopTargetEffect();
                    }
                    break;
                case GameState.Rolling:  //滚动状态 
                    isMyShoot = false;
                    this.StopTargetEffect();
                    break;
            }
        }

        private void PlayTargetEffect()
        {
            // Shows nothing when there is no snooker target, when the game is not online, when
            // switchShowTarget is false, or while a prompt is already showing.
            if (ballMgr.snookerTarget == SnookerTarget.None ||
                ballMgr.gameType != GameType.Online ||
                !switchShowTarget ||
                this.isPlayingPrompt) 
            {
                return;
            }

            // A request when it is not the local player's shot, or when isAimTarget is false, does
            // nothing.
            if (!this.isMyShoot || !isAimTarget)
            {
                return;
            }

            // The flag is set before the loop, and each ball gets either true or false, so markers
            // on non-targets are hidden in the same pass.
            this.isPlayingPrompt = true; 
            int len = this.balls.Length;
            for (int i = 0; i < len; i++)
            {
                var ball = this.balls[i];
                var isTarget = ballMgr.VerifyBall(ball.ball);
                ball.PlayTargetEffect(isTarget);
            }
        }

        private void StopTargetEffect()
        {
            if (!this.isPlayingPrompt)
            {
                return;
            }
            
            this.isPlayingPrompt = false; 
            int len = this.balls.Length;
            for (int i = 0; i < len; i++)
            {
                var ball = balls[i];
                ball.PlayTargetEffect(false);
            }
        }

        private void PlaySelectEffct(Vector3 pos)
        {
            selecteffct.localPosition = pos;

            // Turning the object off and then on re-enables it even when it was already active,
            // before the named animation is played.
            selecteffct.gameObject.SetActive(false);
            selecteffct.gameObject.SetActive(true);

            Extension.PlayAnimationName(selecteffct.gameObject, "selecteffct");
        }
    }
}
