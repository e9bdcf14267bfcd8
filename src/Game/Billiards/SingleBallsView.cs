/*
 * Lays out the balls for single-player mode. Awake gathers template objects from BallsPool into
 * resBalls: balls 0 to 15 under their own numbers, plus red, black, shadow, specular and target
 * under keys 20, 50, 100, 200 and 300. A Single_Layout_Balls message carries a flat array of
 * (type, x, y) triples. InitSingeBalls resets each physics ball from its triple or parks it off
 * the table, clones a template and overlays for each placed ball, and registers black balls as
 * obstructions and red balls as targets. Other messages call Lua when an obstruct-ball move
 * reports true, and remove a picked-up ball from the pocketed set.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Engine;
using Framework;

namespace Game.Billiards
{
    /// <summary>
    /// 单机模式台球界面.
    /// </summary>
    public class SingleBallsView : LuaView, IMessage
    {
        private const int WhiteValue = 0;
        /// <summary>
        /// RedValue and BlackValue are both resBalls keys and type codes read from the layout
        /// array; ShadowValue, SpecularValue and TargetValue are keys only, and all three lie above
        /// 15, clear of ball keys 0 to 15.
        /// </summary>
        private const int RedValue = 20;
        private const int BlackValue = 50;
        private const int ShadowValue = 100;
        private const int SpecularValue = 200;
        private const int TargetValue = 300;

        /// <summary>
        /// Templates found in Awake, keyed by ball number or by the constants above; Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        public Dictionary<int, GameObject> resBalls;
        /// <summary>
        /// Views of the clones made by the current layout; ClearBalls destroys them and empties the
        /// list.
        /// </summary>
        public List<SingleBallView> desBalls;

        protected override void Awake()
        {
            base.Awake();
            resBalls = new Dictionary<int, GameObject>();
            // Templates ball_0 to ball_15 must all exist under BallsPool; if Find returns null,
            // reading .gameObject throws.
            for (int i = 0; i < 16; i++)
            {
                var go = transform.Find("BallsPool/ball_" + i).gameObject;
                resBalls.Add(i, go);
            }
            var red = transform.Find("BallsPool/ball_" + RedValue).gameObject;
            resBalls.Add(RedValue, red);

            var black = transform.Find("BallsPool/ball_" + BlackValue).gameObject;
            resBalls.Add(BlackValue, black);

            var shadow = transform.Find("BallsPool/shadow").gameObject;
            resBalls.Add(ShadowValue, shadow);

            var specular = transform.Find("BallsPool/specular").gameObject;
            resBalls.Add(SpecularValue, specular);

            var target = transform.Find("BallsPool/target").gameObject;
            resBalls.Add(TargetValue, target);

            this.desBalls = new List<SingleBallView>();
        }

        /// <summary>
        /// Ball i reads triple i: with a ballsPos of length 6, balls 0 and 1 take (type, x, y) from
        /// indices 0–2 and 3–5, and balls 2 and up are parked. The array length must be a multiple
        /// of three for each started triple to be complete.
        /// </summary>
        protected void InitSingeBalls(double[] ballsPos)
        {
            // Old clones go first, so desBalls holds only the balls of this layout.
            ClearBalls();

            var ballsLen = ballsPos.Length;
            var balls = ballMgr.balls;
            {
                var len = balls.Length;
                for (int i = 0; i < len; i++)
                {
                    LogicalBall ball = balls[i];
                    var index = i * 3;
                    // Ball i is laid out only when its triple starts inside the array.
                    if (ballsLen > index) //init center balls  
                    {
                        ball.state = (int)BallState.OnTable;
                        ball.position.reset(ballsPos[index + 1], ballsPos[index + 2]);
                        ball.velocity.reset(0, 0);
                        ball.rotation.reset();
                        ball.w.reset(0, 0, 0);

                        var ballType = (int)ballsPos[index]; //20 red,50 black
                        // The type picks the template: 20 or 50 gives red or black, and any other
                        // value n uses ball_n, which must be a resBalls key. The clone is named
                        // ball_i, so SingleBallView binds it to physics ball i.
                        CreateBall(i, ballType, new Vector2((float)ballsPos[index + 1], (float)ballsPos[index + 2]));
                        // Types other than 20 and 50 join neither list.
                        switch (ballType)
                        {
                            case BlackValue: //障碍
                                ballMgr.singleObstructBalls.AddBall(ball);
                                break;
                            case RedValue: //目标
                                ballMgr.singleTargetBalls.AddBall(ball);
                                break;
                        }
                    }
                    else
                    {
                        ball.state = (int)BallState.None;
                        // Parked balls are set to None and moved to (100000, 100000) with motion
                        // and spin cleared.
                        ball.position.reset(100000, 100000);
                        ball.velocity.reset(0, 0);
                        ball.rotation.reset();
                        ball.w.reset(0, 0, 0);
                    }
                }
            }
        }

        protected void CreateBall(int number, int ballType, Vector2 pos)
        {
            this.CreateRes("shadow_", number, ShadowValue, pos);
            this.CreateRes("specular_", number, SpecularValue, pos);
            this.CreateRes("target_", number, TargetValue, pos);

            var res = resBalls[ballType];
            var go = GameObject.Instantiate(res);
            // The parent is set first, so the scale copied next is the template's local scale
            // under this view.
            go.transform.parent = base.transform;
            go.transform.localScale = res.transform.localScale;
            go.transform.rotation = res.transform.rotation;
            // The Vector2 position becomes the world position (x, y, 0).
            go.transform.position = pos;
            go.name = "ball_" + number;

            var ball = go.GetComponent<SingleBallView>();
            // The clone's SingleBallView is enabled here; its Start runs later and binds to the
            // physics ball named by the number set above.
            ball.enabled = true;
            desBalls.Add(ball);
        }

        /// <summary>
        /// 生成资源
        /// </summary>
        /// <param name="resName"></param>
        /// <param name="number"></param>
        /// <param name="resValue"></param>
        /// <param name="pos"></param>
        private void CreateRes(string resName, int number, int resValue, Vector2 pos)
        {
            // Overlays are made once per number and reused by later layouts: an existing shadow_3
            // is left where it is, and the ball view places it on its first update.
            if (base.transform.Find(resName + number) == null)
            {
                var res = resBalls[resValue];
                var go = GameObject.Instantiate(res);
                go.transform.parent = base.transform;
                go.transform.localScale = res.transform.localScale;
                go.transform.rotation = res.transform.rotation;
                go.transform.position = pos;
                go.name = resName + number;
            }
        }

        #region Implementation of IMessage

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "Single_Layout_Balls":
                    var eventData0 = data as EventData<string, double[]>;
                    InitSingeBalls(eventData0.eventData);
                    break;
                case "Single_ObstructBall_Move":
                    var eventData1 = data as EventData<string, bool>;
                    if (eventData1.eventData)
                    {
                        // Only a true payload notifies Lua; false is ignored.
                        CallLua(OnObstructBallOver);
                    }
                    break;
                case "Single_PickUp_Ball":
                    var eventData2 = data as EventData<string, LogicalBall>;
                    // The payload is the physics ball to take out of the pocketed set.
                    ballMgr.pocketBalls.RemoveBall(eventData2.eventData);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 清除界面桌球
        /// </summary>
        private void ClearBalls()
        {
            // This destroys only the ball objects. The shadow, specular and target overlays stay
            // in place, hidden until a ball of the next layout shows its own again.
            int len = this.desBalls.Count;
            for (int i = 0; i < len; i++)
            {
                // The number is read back from the clone name set in CreateBall.
                string number = desBalls[i].name.Split('_')[1];
                base.transform.Find("shadow_" + number).SetVisible(false);
                base.transform.Find("specular_" + number).SetVisible(false);
                base.transform.Find("target_" + number).SetVisible(false);
                Destroy(desBalls[i].gameObject);
            }
            this.desBalls.Clear();
        }
    }
}
