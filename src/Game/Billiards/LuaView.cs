/*
 * Sits between script-side game logic and the billiards engine. CallLua sends events to the
 * GameCenter.OnGamePlay function through Base.luaMgr. The int properties expose Base.ballMgr's
 * enum state as plain integers. The other methods either call straight into Base.ballMgr or
 * broadcast named messages through messager for listening components. Besides the CallLua throttle
 * timestamp, the only state here is three static settings shared by every instance.
 */
using UnityEngine;
using System.Security.Cryptography;
using Game.Engine;
using Framework;

namespace Game.Billiards
{
    public class LuaView : View
    {
        /// <summary>
        /// Event name strings, reachable from subclasses through protected access.
        /// </summary>
        protected const string OnRolling = "OnRolling";
        protected const string OnStoping = "OnStoping";
        protected const string OnPocket = "OnPocket";
        protected const string OnCueMove = "OnCueMove";
        protected const string OnFreeMove = "OnFreeMove";
        protected const string OnFreeMoveOver = "OnFreeMoveOver";
        protected const string OnGetCueAndWhiteInfo = "OnGetCueAndWhiteInfo";
        protected const string OnConfirmTargetBall = "OnConfirmTargetBall";
        protected const string OnPutBallEnd = "OnPutBallEnd";
        protected const string OnObstructBallOver = "OnObstructBallOver";
        protected const string OnPlayShoot = "OnPlayShoot";
        /// <summary>
        /// Time.time of the last call let through by the filtered CallLua; it starts at 0, so the
        /// first filtered call passes only once game time exceeds 0.5 s.
        /// </summary>
        private float _luaTime;
        /// <summary>
        /// Static, so these settings are shared by every LuaView rather than held per instance;
        /// sensitivity starts at 1.
        /// </summary>
        public static float sensitivity = 1.0f;
        public static bool switchShowTarget = true;
        public static bool isAimTarget;

        /// <summary>
        /// Sends every call with no throttle, passing args as the argument list of
        /// GameCenter.OnGamePlay.
        /// </summary>
        protected void CallLua(params object[] args)
        {
            Base.luaMgr.CallFunction("GameCenter.OnGamePlay", args);
        }

        /// <summary>
        /// A call goes through only when filter is true and more than 0.5 s of game time has passed
        /// since the last accepted one: calls at 1.0, 1.3 and 1.6 s send at 1.0 and 1.6 and drop
        /// 1.3. Any call whose first argument is a bool binds to this overload, so that bool is
        /// read as the filter, not sent as data.
        /// </summary>
        protected void CallLua(bool filter, params object[] args)
        {
            if (filter && (Time.time - _luaTime) > 0.5f)
            {
                // The timestamp moves only on an accepted call, so a dropped call does not push
                // back the next allowed one.
                _luaTime = Time.time;
                Base.luaMgr.CallFunction("GameCenter.OnGamePlay", args);
            }
        }

        /// <summary>
        /// Each int property casts straight to and from a Base.ballMgr enum; C# does not
        /// range-check such casts, so an int with no matching member is stored as is.
        /// </summary>
        public int gamePlay
        {
            get
            {
                return (int)Base.ballMgr.gamePlay;
            }
            set
            {
                Base.ballMgr.gamePlay = (GamePlay)value;
            }
        }

        public int gameType
        {
            get
            {
                return (int)Base.ballMgr.gameType;
            }
            set
            {
                Base.ballMgr.gameType = (GameType)value;
            }
        }

        public int gameState
        {
            get
            {
                return (int)Base.ballMgr.gameState;
            }
            set
            {
                Base.ballMgr.gameState = (GameState)value;
            }
        }

        public int gameRound
        {
            get
            {
                return (int)Base.ballMgr.gameRound;
            }
            set
            {
                Base.ballMgr.gameRound = (GameRound)value;
            }
        }

        public int gameTarget
        {
            get
            {
                return (int)Base.ballMgr.gameTarget;
            }
            set
            {
                Base.ballMgr.gameTarget = (GameTarget)value;
            }
        }

        public int snookerTarget
        {
            get
            {
                return (int)Base.ballMgr.snookerTarget;
            }
            set
            {
                Base.ballMgr.snookerTarget = (SnookerTarget)value;
            }
        }

        public int freedom
        {
            get
            {
                return (int)Base.ballMgr.freedom;
            }
            set
            {
                Base.ballMgr.freedom = (Freedom)value;
            }
        }

        /// <summary>
        /// Cue settings pass through to Base.ballMgr unchanged; nothing is cached in this class.
        /// </summary>
        public string usingCueName
        {
            get
            {
                return Base.ballMgr.usingCueName;
            }
            set
            {
                Base.ballMgr.usingCueName = value;
            }
        }

        public float usingCueAimLine
        {
            get
            {
                return Base.ballMgr.usingCueAimLine;
            }
            set
            {
                Base.ballMgr.usingCueAimLine = value;
            }
        }

        public float usingCuePower
        {
            get
            {
                return Base.ballMgr.usingCuePower;
            }
            set
            {
                Base.ballMgr.usingCuePower = value;
            }
        }

        public float usingCueSpin
        {
            get
            {
                return Base.ballMgr.usingCueSpin;
            }
            set
            {
                Base.ballMgr.usingCueSpin = value;
            }
        }

        /// <summary>
        /// The int is cast to GamePlay before Base.ballMgr.Initialize receives it.
        /// </summary>
        public void Initialize(int gameplay)
        {
            Base.ballMgr.Initialize((GamePlay)gameplay);
        }
        //　下一杆
        public void DoNextGame(int gameType, bool isPutBall)
        {
            // The type is stored before NextGame runs, so NextGame already sees the new value.
            Base.ballMgr.gameType = (GameType)gameType;
            Base.ballMgr.NextGame(isPutBall);
        }
        //　下一回合
        public void DoNextRound(int gameRound)
        {
            // The round is stored first so NextRound works from it.
            Base.ballMgr.gameRound = (GameRound)gameRound;
            Base.ballMgr.NextRound();
            // This reads gameRound after NextRound returns; outside single-game mode, when the
            // round is anything but GameRound.Self, the cue fire control is switched off.
            if (!Base.ballMgr.IsSingleGame() && Base.ballMgr.gameRound != GameRound.Self)
            {
                messager.Broadcast<bool>("Active_CueFire", false);
            }
        }

        public void DoShoot(Vector3 force, Vector3 point)
        {
            Base.ballMgr.ShootBall(force, point);
        }

        public void SetCueVector(float angle)
        {
            // Only broadcasts the angle; whichever listener handles Server_Cue_Vector applies it.
            messager.Broadcast<float>("Server_Cue_Vector", angle);
        }

        public void HideCue()
        {
            messager.Broadcast("Server_Hide_Cue");
        }

        public void ShowCue()
        {
            messager.Broadcast("Server_Show_Cue");
        }

        /// <summary>
        /// Always broadcasts true on Server_Freedom_Drag; no method here sends false on that
        /// message.
        /// </summary>
        public void SetFreedomMoveOver()
        {
            messager.Broadcast<bool>("Server_Freedom_Drag", true);
        }

        public void SetWhitePosition(Vector3 point)
        {
            messager.Broadcast<Vector3>("Server_Freedom_Move", point);
        }

        /// <summary>
        /// Reads the white ball position from Base.ballMgr; SetWhiteBallPosition below writes it
        /// there directly, whereas SetWhitePosition only broadcasts.
        /// </summary>
        public Vector3 GetWhiteBallPosition()
        {
            return Base.ballMgr.GetWhitePosition();
        }

        public void SetWhiteBallPosition(Vector3 pos)
        {
            Base.ballMgr.SetWhitePosition(pos);
        }

        /// <summary>
        /// Positions travel as flat double arrays whose layout is set by Base.ballMgr, not here.
        /// </summary>
        public double[] GetBallsPos()
        {
            return Base.ballMgr.GetBallsPos();
        }


        public void SetBallsPos(double[] ballsPos)
        {
            Base.ballMgr.SetBallsPos(ballsPos);
        }

        public void AddPocketBall(int number)
        {
            Base.ballMgr.AddPocketBall(number);
        }

        public void DivideBalls(int target1, int target2)
        {
            // Both ints are cast to GameTarget and handed to pocketBalls.DivideBalls in the same
            // order.
            Base.ballMgr.pocketBalls.DivideBalls((GameTarget)target1, (GameTarget)target2);
        }

        public int GetFirstCollisionNumber()
        {
            return Base.ballMgr.GetFirstCollisionNumber();
        }

        public int GetCollisionSideCount()
        {
            return Base.ballMgr.GetCollisionSideCount();
        }

        public void DoQuickRuning()
        {
            Base.ballMgr.DoQuickRuning();
        }

        public void SetCueAndWhiteInfo()
        {
            // Only requests the info by broadcast; nothing is returned to the caller.
            messager.Broadcast("Server_GetInfo_CueAndWhiteBall");
        }

        public void SetCueLineAlpha(float cueAlpha, float lineAlpha)
        {
            messager.Broadcast<float, float>("Server_CueAndLine_Alpha", cueAlpha, lineAlpha);
        }

        public void NoSeatPromtActive(bool isActive)
        {
            messager.Broadcast<bool>("Server_NoSeatPromt_Active", isActive);
        }

        public void SetPutBall()
        {
            messager.Broadcast("Play_PutBall_Anima");
        }

        public void ActiveCueAndAim(bool isActive)
        {
            messager.Broadcast<bool>("Active_Cue_And_Aim", isActive);
        }

        public void SetTargetPrompt(bool isShow)
        {
            messager.Broadcast<bool>("Set_Target_Prompt", isShow);
        }

        public void LayoutSingleBalls(double[] ballsPos)
        {
            messager.Broadcast<double[]>("Single_Layout_Balls", ballsPos);
        }

        public void SetObstructBallsPos(double[] ballsPos)
        {
            // Obstruct and target ball positions go to the single-mode helpers on Base.ballMgr
            // rather than to the main ball set.
            Base.ballMgr.singleObstructBalls.SetObstructBallsPos(ballsPos);
        }

        public double[] GetObstructBallsPos()
        {
            return Base.ballMgr.singleObstructBalls.GetObstructBallsPos();
        }

        public double[] GetTargetBallsPos()
        {
            return Base.ballMgr.singleTargetBalls.GetTargetBallsPos();
        }

        public void SetTargetBallsPos(int[] numbers, double[] ballsPos)
        {
            // numbers and ballsPos are passed on together; pairing them is left to
            // singleTargetBalls.
            Base.ballMgr.singleTargetBalls.SetTargetBallsPos(numbers, ballsPos);
        }

        public void ActiveFreedomView(bool active)
        {
            messager.Broadcast<bool>("Freedom_Active", active);
        }

        public void SetVisebleAimLine(bool isAim)
        {
            messager.Broadcast<bool>("Viseble_AimLine", isAim);
        }

        /// <summary>
        /// Overloads the bool SetTargetPrompt: an int argument sends Set_Ball_Target_Promt and a
        /// bool sends Set_Target_Prompt, so the argument type picks the message.
        /// </summary>
        public void SetTargetPrompt(int ballNumber)
        {
            messager.Broadcast<int>("Set_Ball_Target_Promt", ballNumber);
        }
    }
}
