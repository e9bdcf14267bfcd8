/*
 * Drives the billiards cue stick and its aiming guides from string-keyed messages, posing the cue
 * relative to ballMgr.GetWhitePosition(). After each pose change, UpdateLineView redraws the lines
 * and signs from ballMgr.DoCollimation. PlayShoot turns a power value and the last stored
 * shootPoint into strike and spin vectors and passes them to Lua. Show and Hide handle local
 * visibility, while ServerShow and ServerHide only act on rounds that are neither single-player
 * nor the local player's own.
 */
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    public class BallCueView : LuaView, IMessage
    {
        public Transform ballCue;
        public Transform ballSignOn;
        public Transform ballSignOff;
        public Transform aimLine;
        public UISprite shootLine;
        public UISprite whiteLine;
        public UISprite targetLine;
        public Transform cueFrie;

        /// <summary>
        /// Gap between the white ball and the cue at rest; the cue is placed this far along -x from
        /// the ball, and UpdatePowerView adds power*150 to it.
        /// </summary>
        private float CueOffset = 15;

        /// <summary>
        /// Set from Collision constants in Initialize; PlayShoot and UpdateLineView recompute them
        /// with the current cue's bonuses before use.
        /// </summary>
        private double MaxPower;
        private double AimExtLen;
        private double MaxSpin;

        /// <summary>
        /// Hit point on the cue ball, stored by "Adjust_Shoot_Point"; a zero value gives full power
        /// and no spin in PlayShoot.
        /// </summary>
        private Vector3 shootPoint;

        void Start()
        {
            // Limits are set first, so Show's line drawing already uses them.
            Initialize();
            Show();
        }

        void Initialize()
        {
            MaxPower = Collision.BASIC_POWER;
            AimExtLen = Collision.BASIC_AIMEXTLEN;
            MaxSpin = Collision.BASIC_SPINVALUE;
            CueOffset = 15;
        }

        public void OnMessage(IEventData<string> data)
        {
            // Each case casts data to the payload shape its key carries; a sender using another
            // type for a key makes the cast throw.
            switch (data.eventKey)
            {
                case "Quick_Cue_Vector":
                    QuickAngleView();
                    break;
                case "Billiards_Cue_Drag":
                    EventData<string, bool> dragData = (EventData<string, bool>)data;
                    // Reports the cue pose and the drag flag to Lua; GameAdjustView sends false
                    // here when its ruler is released.
                    CallLua(OnCueMove, ballCue.localEulerAngles, ballCue.localPosition, dragData.eventData);
                    break;
                case "Rotate_Cue_Vector":
                    EventData<string, Vector3> rotData = (EventData<string, Vector3>)data;
                    UpdateAngleView(rotData.eventData);
                    break;
                case "Adjust_Cue_Vector":
                    EventData<string, Vector3> adjData = (EventData<string, Vector3>)data;
                    // The payload is a drag delta from GameAdjustView, applied as a small
                    // fixed-rate rotation instead of a touch-based one.
                    UpdateAngleView(adjData.eventData, true);
                    break;
                case "Adjust_Shoot_Power":
                    EventData<string, float> powerData = (EventData<string, float>)data;
                    UpdatePowerView(powerData.eventData);
                    break;
                case "Adjust_Shoot_Point":
                    EventData<string, Vector3> pointData = (EventData<string, Vector3>)data;
                    shootPoint = pointData.eventData;
                    break;
                case "Play_Shoot_Ball":
                    EventData<string, float> shootData = (EventData<string, float>)data;
                    PlayShoot(shootData.eventData);
                    break;
                case "GameState_Changed":
                    OnGameStateChanged();
                    break;
                case "Freedom_Drag":
                    EventData<string, bool> freeData = (EventData<string, bool>)data;
                    // While the flag is true the cue and guides are hidden; false places them
                    // again around the white ball's new spot.
                    if (freeData.eventData) Hide();
                    else Show();
                    break;
                case "Server_Freedom_Drag":
                    EventData<string, bool> serverFreeData = (EventData<string, bool>)data;
                    // Opposite sense to Freedom_Drag: false hides and true shows, and both calls
                    // return early in single games and on the local round.
                    if (!serverFreeData.eventData) ServerHide();
                    else ServerShow();
                    break;
                case "Ball_In_Pocket":
                    EventData<string, int, int> pocketData = (EventData<string, int, int>)data;
                    // The number sound is skipped in Snooker, in single games and for ball 0, but
                    // Lua is told about every pocketing.
                    if (ballMgr.gamePlay != GamePlay.Snooker && ballMgr.gameType != GameType.Single && pocketData.eventData1 != 0) SoundHelper.PlayNumber(pocketData.eventData1);
                    CallLua(OnPocket, pocketData.eventData1, pocketData.eventData2);
                    break;
                case "Server_Cue_Vector":
                    EventData<string, float> angleData = (EventData<string, float>)data;
                    // The server angle is absolute: the cue is reset to its rest pose first, so
                    // repeated messages do not add up.
                    ballCue.localEulerAngles = Vector3.zero;
                    ballCue.localPosition = ballMgr.GetWhitePosition() - new Vector3(CueOffset, 0, 0);
                    ballCue.RotateAround(ballMgr.GetWhitePosition(), Vector3.forward, angleData.eventData);
                    UpdateLineView();
                    break;
                case "Server_Show_Cue":
                    // Ignored while balls are rolling, so the cue does not reappear mid-shot.
                    if (ballMgr.gameState != GameState.Rolling) Show();
                    break;
                case "Server_Hide_Cue":
                    Hide();
                    break;
                case "Viseble_AimLine":
                    EventData<string, bool> aimLineData = (EventData<string, bool>)data;
                    VisebleAimLine(aimLineData.eventData);
                    break;
                case "Server_GetInfo_CueAndWhiteBall":
                    CallLua(OnGetCueAndWhiteInfo, ballCue.localPosition);
                    break;
                case "Server_CueAndLine_Alpha":
                    EventData<string, float, float> alphaData = (EventData<string, float, float>)data;
                    SetCueAndLineAlpha(alphaData.eventData1, alphaData.eventData2);
                    break;
                case "Active_CueFire":
                    EventData<string, bool> fireData = (EventData<string, bool>)data;
                    ActiveCueFire(fireData.eventData);
                    break;
                case "Active_Cue_And_Aim":
                    EventData<string, bool> aimData = (EventData<string, bool>)data;
                    ActiveCueAndAimLine(aimData.eventData);
                    break;
                case "Set_Using_Cue":
                    ballCue.gameObject.SetSprite(ballMgr.usingCueName, false);
                    break;
            }
        }

        /// <summary>
        /// Resets the cue to an unrotated pose CueOffset units along -x from the white ball,
        /// re-shows the aim line and redraws the guides.
        /// </summary>
        public void Show()
        {
            ballCue.localEulerAngles = Vector3.zero;
            ballCue.localPosition = ballMgr.GetWhitePosition() - new Vector3(CueOffset, 0, 0);
            aimLine.SetVisible(true);
            UpdateLineView();
        }

        public void Hide()
        {
            cueFrie.gameObject.SetActive(false);
            ballCue.SetVisible(false);
            ballSignOn.SetVisible(false);
            ballSignOff.SetVisible(false);
            aimLine.SetVisible(false);
            // Clearing the flag also broadcasts Set_Target_Prompt false, which makes BallsView
            // drop its highlights.
            SetIsAimTarget(false);
        }

        public void ServerShow()
        {
            // Server messages only pose the cue while another player's round is being watched.
            if (ballMgr.IsSingleGame() || ballMgr.IsSelfRound()) return;
            ballCue.localEulerAngles = Vector3.zero;
            ballCue.localPosition = ballMgr.GetWhitePosition() - new Vector3(CueOffset, 0, 0);
            aimLine.SetVisible(true);
            UpdateLineView();
        }

        public void ServerHide()
        {
            // Same guard as ServerShow; unlike Hide it leaves cueFrie untouched.
            if (ballMgr.IsSingleGame() || ballMgr.IsSelfRound()) return;
            ballCue.SetVisible(false);
            ballSignOn.SetVisible(false);
            ballSignOff.SetVisible(false);
            aimLine.SetVisible(false);
            SetIsAimTarget(false);
        }

        public void ActiveCueAndAimLine(bool isActive)
        {
            ballCue.gameObject.SetActive(isActive);
            aimLine.gameObject.SetActive(isActive);
        }

        public void VisebleAimLine(bool isAim)
        {
            // Only whiteLine and targetLine are toggled; shootLine stays as UpdateLineView left
            // it.
            whiteLine.gameObject.SetActive(isAim);
            targetLine.gameObject.SetActive(isAim);
        }

        /// <summary>
        /// The direction is the unit vector from the cue to the white ball. The magnitude is
        /// power*MaxPower*(1 - 0.6*|shootPoint|²) and the spin is shootPoint*MaxSpin*power². For
        /// example, power 0.5 with a squared hit length of 0.5 gives 0.35 of MaxPower and 0.25 of
        /// the spin scale.
        /// </summary>
        public void PlayShoot(float power)
        {
            Vector3 toPos = ballMgr.GetWhitePosition() - ballCue.localPosition;
            toPos.Normalize();

            MaxPower = Collision.BASIC_POWER + ballMgr.usingCuePower;
            MaxSpin = Collision.BASIC_SPINVALUE + ballMgr.usingCueSpin;

            toPos = toPos * (power * (float)MaxPower * (1 - shootPoint.sqrMagnitude * 0.6f));
            Vector3 rotPos = shootPoint * (float)MaxSpin * Mathf.Pow(power, 2);
            CallLua(OnPlayShoot, toPos, rotPos);
        }

        /// <summary>
        /// Pulls the cue back along its current line to power*150 + CueOffset from the white ball,
        /// so 0.5 gives 90 and 1 gives 165.
        /// </summary>
        public void UpdatePowerView(float power)
        {
            Vector3 whitePos = ballMgr.GetWhitePosition();
            Vector3 toPos = whitePos - ballCue.localPosition;
            toPos.Normalize();
            ballCue.localPosition = whitePos - toPos * (power * 150 + CueOffset);
            // The fire effect shows only at power 1 or above.
            if (power >= 1)
            {
                ActiveCueFire(true);
            }
            else
            {
                ActiveCueFire(false);
            }
        }

        /// <summary>
        /// With isAdjust the cue turns by -vector.y*0.01 degrees, so a 30-unit upward delta gives
        /// -0.3. Otherwise it turns by the angle between the previous and current touch points as
        /// seen from the white ball, times sensitivity, signed by the cross product's z.
        /// </summary>
        public void UpdateAngleView(Vector3 vector, bool isAdjust = false)
        {
            Vector3 whitePos = ballMgr.GetWhitePosition();
            if (isAdjust)
            {
                ballCue.RotateAround(whitePos, Vector3.forward, -vector.y * 0.01f);
                UpdateLineView();
            }
            else
            {
                UICamera.MouseOrTouch touch = UICamera.currentTouch;
                // With no touch or no main camera there is no rotation and no Lua call.
                if (touch == null || Camera.main == null) return;

                Vector3 last = Camera.main.ScreenToWorldPoint(touch.pos - touch.delta);
                Vector3 current = Camera.main.ScreenToWorldPoint(touch.pos);
                // Both points are flattened to z 0 so the angle and cross product use only the
                // table plane.
                last.z = current.z = 0;

                Vector3 toLast = last - whitePos;
                Vector3 toCurrent = current - whitePos;

                Vector3 cross = Vector3.Cross(toLast, toCurrent);
                float angle = Vector3.Angle(toLast, toCurrent) * sensitivity;
                ballCue.RotateAround(whitePos, Vector3.forward, cross.z < 0 ? -angle : angle);
                UpdateLineView();
            }

            CallLua(true, OnCueMove, ballCue.localEulerAngles, ballCue.localPosition);
        }

        /// <summary>
        /// Snaps the cue behind the white ball, opposite the touch. Example: with the cue at
        /// (-15,0) from the ball and a touch straight above, cross.z &lt; 0 gives angle -90, and
        /// the 90-degree turn moves the cue to (0,-15).
        /// </summary>
        public void QuickAngleView()
        {
            UICamera.MouseOrTouch touch = UICamera.currentTouch;
            if (touch == null || Camera.main == null) return;
            Vector3 front = ballCue.localPosition;

            Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.pos);
            front.z = touchPos.z = 0;

            Vector3 whitePos = ballMgr.GetWhitePosition();
            Vector3 toFront = front - whitePos;
            Vector3 toTouch = touchPos - whitePos;

            Vector3 cross = Vector3.Cross(toFront, toTouch);
            float angle = Vector3.Angle(toFront, toTouch);
            angle = cross.z < 0 ? -angle : angle;
            ballCue.RotateAround(whitePos, Vector3.forward, angle + 180);
            UpdateLineView();

            CallLua(OnCueMove, ballCue.localEulerAngles, ballCue.localPosition);

            TouchPointNearData data = SearchTouchPointNearBall(touchPos);
            // A z of 100000 is SearchTouchPointNearBall's marker for no ball near the touch.
            if (data.Pos.z != 100000)
            {
                messager.Broadcast<Vector3>("Set_Select_Effct", data.Pos);
                CallLua(OnConfirmTargetBall, data.ballNumber);
            }
        }

        /// <summary>
        /// Returns the nearest on-table ball other than number 0 whose squared distance from the
        /// touch is at most 2*BALL_RADIUS², a radius of about 1.41 balls. Because of &lt;=, a later
        /// ball at an equal distance wins. If none qualifies, Pos keeps z 100000 and ballNumber
        /// stays unset.
        /// </summary>
        public TouchPointNearData SearchTouchPointNearBall(Vector3 touch)
        {
            double captureMinDis = double.MaxValue;
            TouchPointNearData data = new TouchPointNearData();
            data.Pos = new Vector3(0f, 0f, 100000);
            double range = Config.BALL_RADIUS * Config.BALL_RADIUS * 2;
            var balls = Table.onTableBalls;
            int ballCount = balls.Count;
            for (int i = 0; i < ballCount; i++)
            {
                LogicalBall ball = balls[i];
                if (ball.number == 0 || ball.state != (uint)BallState.OnTable) continue;

                Number2D pBall = ball.position;
                double dx = touch.x - pBall.x;
                double dy = touch.y - pBall.y;
                double distance = dx * dx + dy * dy;

                if (distance <= range && distance <= captureMinDis)
                {
                    data.Pos = Extension.ToVector3(pBall);
                    data.ballNumber = ball.number;
                    captureMinDis = distance;
                }
            }
            return data;
        }

        /// <summary>
        /// The aim length includes the cue's aim-line bonus, and the drawing takes one of three
        /// branches. A first-hit ball passing VerifyBall gets the on sign and all three lines. A
        /// failing ball gets the off sign and only shootLine, and no hit gets the on sign and only
        /// shootLine. The last two set the aim-target flag so BallsView can highlight valid balls.
        /// </summary>
        public void UpdateLineView()
        {
            AimExtLen = Collision.BASIC_AIMEXTLEN + ballMgr.usingCueAimLine;
            CollimationData collData = ballMgr.DoCollimation(ballCue.localPosition, AimExtLen);

            if (collData.targetBall != null)
            {
                if (ballMgr.VerifyBall(collData.targetBall))
                {
                    ballSignOn.SetVisible(true);
                    ballSignOff.SetVisible(false);
                    ballSignOn.localPosition = collData.signBallPos;

                    // LookAt receives a direction vector (end minus start) and the line is then
                    // moved to its start point.
                    shootLine.LookAt(collData.shootEndingPos - collData.shootStartPos);
                    shootLine.transform.localPosition = collData.shootStartPos;
                    whiteLine.LookAt(collData.whiteEndingPos - collData.whiteStartPos);
                    whiteLine.transform.localPosition = collData.whiteStartPos;
                    targetLine.LookAt(collData.targetEndingPos - collData.targetStartPos);
                    targetLine.transform.localPosition = collData.targetStartPos;
                    SetIsAimTarget(false);
                }
                else
                {
                    ballSignOn.SetVisible(false);
                    ballSignOff.SetVisible(true);
                    ballSignOff.localPosition = collData.signBallPos;

                    shootLine.LookAt(collData.shootEndingPos - collData.shootStartPos);
                    shootLine.transform.localPosition = collData.shootStartPos;
                    whiteLine.transform.SetVisible(false);
                    targetLine.transform.SetVisible(false);
                    SetIsAimTarget(true);
                }
            }
            else
            {
                ballSignOn.SetVisible(true);
                ballSignOff.SetVisible(false);
                ballSignOn.localPosition = collData.signBallPos;

                shootLine.LookAt(collData.shootEndingPos - collData.shootStartPos);
                shootLine.transform.localPosition = collData.shootStartPos;
                whiteLine.gameObject.SetVisible(false);
                targetLine.gameObject.SetVisible(false);
                SetIsAimTarget(true);
            }
        }

        /// <summary>
        /// In single games the cue is shown when a shot begins and the round advances once balls
        /// stop; Rolling always hides the cue and tells Lua.
        /// </summary>
        public void OnGameStateChanged()
        {
            switch (ballMgr.gameState)
            {
                case GameState.Shoot:
                    if (ballMgr.IsSingleGame())
                    {
                        Show();
                    }
                    break;
                case GameState.Rolling:
                    Hide();
                    CallLua(OnRolling);
                    break;
                case GameState.Stoping:
                    if (ballMgr.IsSingleGame())
                    {
                        ballMgr.NextRound();
                    }
                    CallLua(OnStoping);
                    break;
            }
        }

        public void SetCueAndLineAlpha(float cueAlpha, float lineAlpha)
        {
            ballCue.SetAlpha(cueAlpha);
            aimLine.SetAlpha(lineAlpha);
        }

        public void SetIsAimTarget(bool isAim)
        {
            // Also broadcasts Set_Target_Prompt, which BallsView uses to start or stop target
            // highlights.
            isAimTarget = isAim;
            messager.Broadcast<bool>("Set_Target_Prompt", isAim);
        }

        public void ActiveCueFire(bool active)
        {
            cueFrie.gameObject.SetActive(active);
        }
    }
}
