/*
 * Coordinates one billiards table on top of GameEngine. It holds the game mode, state, round,
 * free-ball and target settings, shares the engine's LogicalBall objects, and turns shots and
 * simulation ticks into state changes. Control runs Initialize once, NextGame per game and
 * NextRound before each shot. ShootBall starts motion, then DoCollision runs each frame, or
 * DoQuickRuning runs once, until the balls stop and drops settle, and OnRoundEnd grants ball in
 * hand. Pocketed balls go to PocketBalls for eight-ball and are marked PocketedRoll for snooker.
 */
using System;
using DG.Tweening;
using Framework;
using Game.Engine;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Generic = System.Collections.Generic;

namespace Game.Billiards
{
    public class BallManager : Manager
    {
        private GamePlay _gamePlay;
        private GameType _gameType;
        private GameState _gameState;
        private GameRound _gameRound;
        private GameTarget _gameTarget;
        private Freedom _freedom;
        private SnookerTarget _snookerTarget;
        private string _usingCueName;
        private float _usingCueAimLine;
        private float _usingCuePower;
        private float _usingCueSpin;   

   
        /// <summary>
        /// _whiteBall and _balls hold the same LogicalBall objects as the engine's Table, so engine
        /// motion shows here without copying.
        /// </summary>
        private LogicalBall _whiteBall;
        private LogicalBall[] _balls;
        /// <summary>
        /// One instance is reused by every DoCollimation call, so a caller holding the returned
        /// object sees it overwritten by the next call.
        /// </summary>
        private CollimationData _aimData;
        private PocketBalls _pocketBalls;
        private SingleObstructBalls _singleObstructBalls;
        private SingleTargetBalls _singleTargetBalls;

        public BallManager()
        {
           
        }

        public GamePlay gamePlay { get { return _gamePlay; } set { _gamePlay = value; } }
        public GameType gameType { get { return _gameType; } set { _gameType = value; } }
        /// <summary>
        /// Assigning broadcasts GameState_Changed; writing _gameState directly, as NextGame does,
        /// skips the broadcast.
        /// </summary>
        public GameState gameState { get { return _gameState; } set { _gameState = value; messager.Broadcast(BallEvent.GameState_Changed); } }
        public string usingCueName { get { return _usingCueName; } set { _usingCueName = value; messager.Broadcast(BallEvent.Set_Using_Cue); } }
        public float usingCueAimLine { get { return _usingCueAimLine; } set { _usingCueAimLine = value; } }
        public float usingCuePower { get { return _usingCuePower; } set { _usingCuePower = value; } }
        public float usingCueSpin { get { return _usingCueSpin; } set { _usingCueSpin = value; } }
        public GameRound gameRound { get { return _gameRound; } set { _gameRound = value; } }
        public GameTarget gameTarget { get { return _gameTarget; } set { _gameTarget = value; } }
        /// <summary>
        /// The field is set before ResetWhiteBall so that the placement search uses the new
        /// freedom. Any value other than None moves the white ball to a legal spot; None leaves it
        /// where it is.
        /// </summary>
        public Freedom freedom { get { return _freedom; } set { _freedom = value; if (_freedom != Freedom.None) ResetWhiteBall(); } }
        public SnookerTarget snookerTarget { get { return _snookerTarget; } set { _snookerTarget = value; } }

        public PocketBalls pocketBalls { get { return _pocketBalls; } }
        public LogicalBall[] balls { get { return _balls; } }

        public SingleObstructBalls singleObstructBalls { get { return _singleObstructBalls; } }
        public SingleTargetBalls singleTargetBalls { get { return _singleTargetBalls; } }

        public void Initialize(GamePlay gameplay)
        {
            _gamePlay = gameplay;
            GameEngine.Initialize(gameplay);
            _whiteBall = Table.guideBall;
            _aimData = new CollimationData();
            _pocketBalls = new PocketBalls();
            _singleObstructBalls = new SingleObstructBalls();
            _singleTargetBalls = new SingleTargetBalls();
            // Index i of _balls matches index i of Table.onTableBalls, and GetBallsPos and
            // SetBallsPos rely on this for their pair layout.
            _balls = new LogicalBall[Table.BALLS_COUNT];
            for (int i = 0; i < Table.BALLS_COUNT; i++)
            {
                // Relies on Table.onTableBalls holding at least BALLS_COUNT entries.
                _balls[i] = Table.onTableBalls[i];
            }
        }

        /// <summary>
        /// 每当一局游戏开始,复位所有数据 isPutBall 是否将白球放到正确的位置
        /// </summary>
        public void NextGame(bool isPutBall = false)
        {
            GameEngine.Reset(isPutBall);
            _pocketBalls.Clear();
            _gameState = GameState.Start;
            _gameRound = GameRound.None;
            // Assigning _freedom directly skips the setter, so ResetWhiteBall is not run here.
            _freedom = Freedom.None;
        }

        /// <summary>
        /// 每局台球击打结束后进入回合,由Roll状态转为From状态
        /// 在ENume.GameState.Shoot状态下,摆放小球位置,显示瞄准线,吃袋等操作.
        /// 然后用户击球,过渡到ENume.GameState.Roll状态
        /// </summary>
        public void NextRound()
        {
            // Practice and single games are always the local player's turn. In other modes
            // gameRound keeps whatever was set elsewhere.
            if (IsSingleGame())
                gameRound = GameRound.Self;

            // Set through the property so that GameState_Changed is broadcast after the round is
            // updated.
            gameState = GameState.Shoot;
        }

        /// <summary>
        /// 根据开杆角度及发力点坐标,进行击球运算
        /// 成功击打台球后,GameState变成Rolling
        /// </summary>
        public void ShootBall(Vector3 force, Vector3 point)
        {
            Number3D nForce = force.ToNumber3D();
            Number3D nPoint = point.ToNumber3D();

            // The shot is handed to GameEngine before gameState changes, so GameState_Changed
            // listeners run after GameEngine.Shoot has returned.
            GameEngine.Shoot(nForce, nPoint);
            gameState = GameState.Rolling; //状态切换成开杆运算,不然会进行台球交互判定
            // Assigning None through the setter does not call ResetWhiteBall.
            freedom = Freedom.None;        //台球进入台面,不能进行自由球处理
        }

        /// <summary>
        /// 执行台球运算的同时监测状态是否改变
        /// </summary>
        public void DoCollision(float time)
        {
            bool moving = false;

            // The engine is stepped only while Rolling; in any other state this call does nothing.
            if (_gameState == GameState.Rolling)
                moving = GameEngine.Running(time);

            // The single & does not short-circuit and binds tighter than &&. So during Rolling,
            // DoChecking runs on every tick even while balls still move, which lets pocket drops
            // advance. The round ends only on the first tick with no motion and no ball still
            // dropping.
            if (_gameState == GameState.Rolling && !moving & !DoChecking())
            {
                // OnRoundEnd runs before the state change, so free-ball placement is already done
                // when GameState_Changed reports Stoping.
                OnRoundEnd();
                gameState = GameState.Stoping;
            }
        }

        /// <summary>
        /// 快速执行台球运算
        /// </summary>
        public void DoQuickRuning()
        {
            // Steps the simulation with the fixed engine cycle until DoCollision leaves Rolling.
            // Called outside Rolling it returns at once; otherwise it ends only when the engine
            // reports no motion and no ball is dropping.
            while (_gameState == GameState.Rolling)
            {
                DoCollision((float)Config.ENGINE_CYCLE_TIME);
            }
        }

        /// <summary>
        /// 检测球是否进袋
        /// </summary>
        public bool DoChecking()
        {
            bool dropping = false;

            for (int i = 0; i < Table.BALLS_COUNT; i++)
            {
                LogicalBall ball = _balls[i];
                // PocketedDrop marks a ball falling into a pocket; the loop reports true while any
                // is still falling.
                if (ball.state != (uint)BallState.PocketedDrop)
                {
                    continue;
                }
                dropping = true;
                // When MakeFreeDrop returns true, Ball_In_Pocket is broadcast for the ball. Balls
                // other than number 0 are also recorded through AddPocketBall; ball 0 gets the
                // broadcast but is never added.
                if (ball.MakeFreeDrop())
                {
                    if (ball.number != 0)
                        AddPocketBall(ball);
                    messager.Broadcast(BallEvent.Ball_In_Pocket, (int)ball.number, (int)ball.pocketNum);
                }
            }
            return dropping;
        }

        /// <summary>
        /// 开杆运动完成后，将当前状态进行变更,让用户可以进行下一次开杆前的操作
        /// </summary>
        public void OnRoundEnd()
        {
            // A white ball not on the table (state other than OnTable) in single play gives ball
            // in hand: anywhere for eight-ball, the D area for snooker.
            if (IsSingleGame() && _whiteBall.state != (uint)BallState.OnTable)
            {
                // Other gameplays leave freedom unchanged. Each assignment goes through the
                // setter, which also repositions the white ball.
                switch (_gamePlay)
                {
                    case GamePlay.Eight:
                        freedom = Freedom.Full;
                        break;
                    case GamePlay.Snooker:
                        freedom = Freedom.DArea;
                        break;
                }
            }
        }

        /// <summary>
        /// 计算瞄准线坐标,矫正指向相反的情况
        /// </summary>
        public CollimationData DoCollimation(Vector3 cuePos, double aimExtLen)
        {
            Vector3 whitePos = GetWhitePosition();
            // The aim point is the cue position reflected through the white ball, so the aim runs
            // from the cue through the white ball. For example, white at (1, 2) and cue at (0, 2)
            // give (2, 2).
            GameEngine.UpdateAim((2f * whitePos.x) - cuePos.x, (2f * whitePos.y) - cuePos.y, aimExtLen);
            // Copies the engine's aim results into the shared _aimData, converting engine vectors
            // to Vector3.
            _aimData.targetBall = GameEngine.aimBall;
            _aimData.signBallPos = GameEngine.endBallPos.ToVector3();
            _aimData.shootStartPos = GameEngine.startPos.ToVector3();
            _aimData.shootEndingPos = GameEngine.endPos.ToVector3();
            _aimData.whiteStartPos = GameEngine.velocityStartPosA.ToVector3();
            _aimData.whiteEndingPos = GameEngine.velocityEndPosA.ToVector3();
            _aimData.targetStartPos = GameEngine.velocityStartPosB.ToVector3();
            _aimData.targetEndingPos = GameEngine.velocityEndPosB.ToVector3();
            return _aimData;
        }

        /// <summary>
        /// 重置白球
        /// </summary>
        public void ResetWhiteBall()
        {
            // Each case passes a zero delta, which snaps the white ball's current position to the
            // nearest point allowed by _freedom. Other gameplays only call ResetBall on it.
            _whiteBall.ResetBall();
            switch (gamePlay)
            {
                case GamePlay.Eight:
                    MoveWhiteBall(Vector3.zero);
                    break;
                case GamePlay.Snooker:
                    PutTheSnookerWhiteBall(Vector3.zero);
                    break;
            }
        }

        /// <summary>
        ///单独放斯诺克白球
        /// </summary>
        public void PutTheSnookerWhiteBall(Vector3 delta)
        {
            // Adds the delta to the current x and y, ignoring z, then asks ResetBall for the
            // nearest snooker point allowed by _freedom. A null answer leaves the ball where it
            // is.
            Number2D actual = new Number2D(_whiteBall.position.x + delta.x, _whiteBall.position.y + delta.y);
            actual = ResetBall.getSnookerNearPoint(_whiteBall, actual, _freedom);
            if (actual != null)
                _whiteBall.position.reset(actual.x, actual.y);
        }

        /// <summary>
        ///移动白球
        /// </summary>
        public void MoveWhiteBall(Vector3 delta)
        {
            Number2D actual = new Number2D(_whiteBall.position.x + delta.x, _whiteBall.position.y + delta.y);
            // Works like PutTheSnookerWhiteBall but uses ResetBall.getNearPoint.
            actual = ResetBall.getNearPoint(_whiteBall, actual, _freedom);
            if (actual != null)
                _whiteBall.position.reset(actual.x, actual.y);
        }

        public Vector3 GetWhitePosition()
        {
            return _whiteBall.position.ToVector3();
        }

        public void SetWhitePosition(Vector3 pos)
        {
            // Writes x and y with no legality check and without going through ResetBall.
            _whiteBall.position.reset(pos.x, pos.y);
        }

        public bool VerifyBall(LogicalBall ball)
        {
            // Number 0 is never a valid pocketed ball. Single games check the obstruct list, every
            // other game type goes by gameplay, and an unknown gameplay returns false.
            if (ball.number == 0)
                return false;
            switch (_gameType)
            {
                case GameType.Single:
                    return SingleVerifyBall(ball);
                default:
                    switch (_gamePlay)
                    {
                        case GamePlay.Eight:
                            return EightVerifyBall(ball);
                        case GamePlay.Snooker:
                            return SnookerVerifyBall(ball);
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// 八球进球数据验证
        /// </summary>
        private bool EightVerifyBall(LogicalBall ball)
        {
            switch (_gameTarget)
            {
                case GameTarget.None:
                    // Before groups exist, any ball but 8 is valid, and 8 only once 14 balls sit
                    // in the common list.
                    return !(ball.number == 8 && _pocketBalls.GetCount(_gameTarget) != 14);//还在错乱状态
                case GameTarget.Small:
                    // For Small, balls 9 and up are invalid, and 8 is valid only after seven small
                    // balls are pocketed. For example, ball 3 gives true, ball 11 gives false, and
                    // ball 8 with six small balls pocketed gives false.
                    return !(ball.number >= 8 && !(ball.number == 8 && _pocketBalls.GetCount(_gameTarget) == 7));
                case GameTarget.Large:
                    // The mirror case for Large: balls 1 to 7 are invalid, and 8 is valid only
                    // with seven large balls already pocketed.
                    return !(ball.number <= 8 && !(ball.number == 8 && _pocketBalls.GetCount(_gameTarget) == 7));
            }
            return false;
        }

        /// <summary>
        /// 斯诺克进球数据验证
        /// </summary>
        private bool SnookerVerifyBall(LogicalBall ball)
        {
            // In this numbering, red balls are 1 to 15 and the colours are 16 to 21. None and
            // AllBall accept any ball.
            switch (_snookerTarget)
            {
                case SnookerTarget.None:
                    return true;
                case SnookerTarget.RedBall:
                    return ball.number <= 15 && ball.number >= 1;
                case SnookerTarget.ColorBall:
                    return ball.number >= 16;
                case SnookerTarget.YellowBall:
                    return ball.number == 16;
                case SnookerTarget.GreenBall:
                    return ball.number == 17;
                case SnookerTarget.BrownBall:
                    return ball.number == 18;
                case SnookerTarget.BlueBall:
                    return ball.number == 19;
                case SnookerTarget.PinkBall:
                    return ball.number == 20;
                case SnookerTarget.BlackBall:
                    return ball.number == 21;
                case SnookerTarget.AllBall:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 单球进球数据验证
        /// </summary>
        private bool SingleVerifyBall(LogicalBall ball)
        {
            // A ball is valid unless its number matches a ball in the obstruct list.
            return singleObstructBalls.VerifyBall(ball);
        }

        /// <summary>
        /// 是否自己轮次
        /// </summary>
        public bool IsSelfRound()
        {
            return _gameState == GameState.Shoot && _gameRound == GameRound.Self;
        }

        /// <summary>
        /// 是否自由球版图 8球：犯规|斯诺克开始球
        /// </summary>
        public bool IsFreedom()
        {
            return freedom != Freedom.None;
        }

        /// <summary>
        /// IsSingleGame
        /// </summary>
        public bool IsSingleGame()
        {
            // Practice counts as single play as well, which affects NextRound and OnRoundEnd.
            return _gameType == GameType.Practice || _gameType == GameType.Single;
        }

        /// <summary>
        /// IsGuideGame
        /// </summary>
        public bool IsGuideGame()
        {
            return _gameType == GameType.Guide;
        }

        /////////////single gameplay

        /// <summary>
        /// 获取所有球位置信息
        /// </summary>
        public double[] GetBallsPos()
        {
            var length = Table.BALLS_COUNT * 2;
            double[] ballsPos = new double[length];
            // Ball i fills slots 2i and 2i+1. A ball that is not OnTable is written as the
            // sentinel 100000 in both slots.
            for (var j = 0; j < length; j += 2)
            {
                LogicalBall ball = _balls[j / 2];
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
        /// 设置所有球位置信息
        /// </summary>
        public void SetBallsPos(double[] ballsPos)
        {
            var length = ballsPos.Length;
            // Reads pairs in the same layout as GetBallsPos. The array must have an even length
            // and at most two slots per ball.
            for (var j = 0; j < length; j += 2)
            {
                LogicalBall ball = _balls[j / 2];

                // Only the x value is compared with the 100000 sentinel. A placed ball is forced
                // OnTable, with its velocity and w zeroed.
                if (ballsPos[j] != 100000d)
                {
                    if (ball.state != (uint)BallState.OnTable)
                    {
                        ball.state = (uint)BallState.OnTable;
                    }
                    ball.position.reset(ballsPos[j], ballsPos[j + 1]);
                    ball.velocity.reset(0, 0);
                    ball.w.reset(0, 0, 0);
                }
                else
                {
                    // A sentinel pair sends a non-zero ball through AddPocketBall; ball 0 keeps
                    // its current state.
                    if (ball.number != 0)
                    {
                        AddPocketBall(ball);
                    }
                }
            }
        }

        public LogicalBall GetLogicalBall(int number)
        {
            var length = _balls.Length;
            // Linear search by number; returns null when no ball matches.
            for (var j = 0; j < length; j++)
            {
                var ball = _balls[j];
                if (ball.number == number)
                    return ball;
            }
            return null;
        }

        /// <summary>
        /// 进指定袋口
        /// </summary>
        public void AddPocketBall(int number)
        {
            LogicalBall ball = GetLogicalBall(number);
            if (ball != null)
                AddPocketBall(ball);
            else
                Debug.LogError("Invalid ball number:" + number);
        }

        /// <summary>
        /// 按游戏规则进相应的袋口
        /// </summary>
        public void AddPocketBall(LogicalBall ball)
        {
            if (ball == null)
                return;
            switch (_gamePlay)
            {
                case GamePlay.Eight:
                    // Eight-ball balls are sorted by the current _gameTarget. Gameplays other than
                    // Eight and Snooker do nothing here.
                    _pocketBalls.AddBall(ball, _gameTarget);
                    break;
                case GamePlay.Snooker:
                    // Snooker balls go straight to PocketedRoll instead of into baskets.
                    ball.state = (uint)BallState.PocketedRoll;//斯诺克球直接进袋，不用腾出，太空间
                    break;
            }
        }

        /// <summary>
        /// 获取击出的第一个球的球数
        /// </summary>
        public int GetFirstCollisionNumber()
        {
            // Reads a static field of CollisionEngine rather than state kept by this manager.
            return CollisionEngine.firstCollistionBall;
        }

        /// <summary>
        /// 获取击出的球第一次碰库的库边数
        /// </summary>
        public int GetCollisionSideCount()
        {
            return CollisionEngine.collistionSideNum;
        }
    }
}
