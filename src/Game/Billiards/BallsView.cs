/*
 * Shows target highlights and a selection effect across the BallView children, driven by
 * broadcasts and game-state changes. isPlayingPrompt records whether highlights are on, so the
 * guarded start runs once per cycle and StopTargetEffect only acts after a start. isMyShoot is
 * refreshed on each Shoot state and cleared on Rolling.
 */
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    public class BallsView : LuaView, IMessage
    {
        public Transform selecteffct;
        public BallView[] balls;

        private bool isPlayingPrompt;
        private bool isMyShoot;

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "GameState_Changed":
                    OnGameStateChanged();
                    break;
                case "Set_Target_Prompt":
                    EventData<string, bool> promptData = (EventData<string, bool>)data;
                    // Set_Target_Prompt comes from BallCueView's aim-target flag.
                    if (promptData.eventData)
                        PlayTargetEffect();
                    else
                        StopTargetEffect();
                    break;
                case "Set_Select_Effct":
                    EventData<string, Vector3> pointData = (EventData<string, Vector3>)data;
                    PlaySelectEffct(pointData.eventData);
                    break;
                case "Set_Ball_Target_Promt":
                    EventData<string, int> ballData = (EventData<string, int>)data;
                    // -1 clears every marker; any other number highlights that ball only.
                    if (ballData.eventData != -1)
                        PlayTargetEffect(ballData.eventData);
                    else
                        StopTargetEffect();
                    break;
            }
        }

        private void OnGameStateChanged()
        {
            switch (ballMgr.gameState)
            {
                case GameState.Shoot:
                    isMyShoot = ballMgr.IsSelfRound();
                    if (isMyShoot)
                        PlayTargetEffect();
                    else
                        StopTargetEffect();
                    break;
                case GameState.Rolling:
                    isMyShoot = false;
                    StopTargetEffect();
                    break;
            }
        }

        private void PlayTargetEffect()
        {
            // Highlights need an online game with a target mode, the display switch on, no prompt
            // already playing, the local player's shot and the aim-target flag set.
            if (ballMgr.gameTarget == GameTarget.None
                || ballMgr.gameType != GameType.Online
                || !switchShowTarget
                || isPlayingPrompt) return;
            if (!isMyShoot || !isAimTarget) return;
            isPlayingPrompt = true;

            int count = balls.Length;
            BallView ball;
            for (int i = 0; i < count; i++)
            {
                ball = balls[i];
                // Every ball is visited, so balls failing VerifyBall have their markers hidden.
                bool isTarget = ballMgr.VerifyBall(ball.ball);
                ball.PlayTargetEffect(isTarget);
            }
        }

        private void StopTargetEffect()
        {
            if (!isPlayingPrompt) return;
            isPlayingPrompt = false;

            int count = balls.Length;
            BallView ball;
            for (int i = 0; i < count; i++)
            {
                ball = balls[i];
                ball.PlayTargetEffect(false);
            }
        }

        private void PlaySelectEffct(Vector3 pos)
        {
            selecteffct.localPosition = pos;
            // Turning the object off and on restarts the effect even if it is already showing.
            selecteffct.gameObject.SetActive(false);
            selecteffct.gameObject.SetActive(true);
            selecteffct.gameObject.PlayAnimationName("selecteffct");
        }

        /// <summary>
        /// Skips every guard and leaves other balls' markers alone, but sets isPlayingPrompt so a
        /// later StopTargetEffect clears it.
        /// </summary>
        private void PlayTargetEffect(int ballNumber)
        {
            isPlayingPrompt = true;

            int count = balls.Length;
            BallView ball;
            for (int i = 0; i < count; i++)
            {
                ball = balls[i];
                if (ball.ball.number == ballNumber)
                {
                    ball.PlayTargetEffect(true);
                }
            }
        }

    }
}
