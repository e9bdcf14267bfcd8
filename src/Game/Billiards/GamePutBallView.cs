/*
 * Plays the cue-ball placement animation when Play_PutBall_Anima arrives. The coroutine waits one
 * frame, puts the box at the configured start x, resets alpha and scale, and tweens the hand's
 * alpha. After half a second it sets the shared PutBallData.isMovePutBallBox flag, so Update
 * slides the box left each frame, and calls Table.putTheBall. One second later the flag is cleared
 * and the box scales and fades out, and half a second after that OnPutBallEnd is called in Lua.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Engine;
using Framework;

namespace Game.Billiards
{
	public class GamePutBallView : LuaView, IMessage
	{
		public GameObject putBallBox;		// 放置母球框
		public GameObject putBallHand;		// 放置母球的手

		void Start ()
		{
			PutBallData.isMovePutBallBox = false;
			Extension.SetVisible(this.putBallBox, false);
		}
					
		public void OnMessage(IEventData<string> data)
		{
			switch (data.eventKey)
			{
				case "Play_PutBall_Anima":
					// Stopping by name first means a repeated message restarts the sequence
					// instead of running two copies at once; StopCoroutine with a string only
					// stops coroutines started with a string, which is why StartCoroutine also
					// uses the name.
					this.StopCoroutine("PlayPutBallAnimation");
					// Cleared so the box does not keep sliding from a stopped run during the frame
					// the new run waits.
					PutBallData.isMovePutBallBox = false;
					this.StartCoroutine("PlayPutBallAnimation");
					break;
			}
		}

		IEnumerator PlayPutBallAnimation()
		{
			yield return new WaitForEndOfFrame();

			this.putBallBox.transform.position = new Vector3((float)Config.PUT_BALL_START_X,0f,0f);
			Extension.SetAlpha(this.putBallHand.transform, 0f);
			Extension.SetScale(this.putBallBox.transform, Vector3.one);
			Extension.SetAlpha(this.putBallBox.transform, 1f);

			Extension.Alpha(this.putBallHand, 0.5f, 1.0f);
			yield return new WaitForSeconds(0.5f);

			PutBallData.isMovePutBallBox = true;
			Table.putTheBall();
			yield return new WaitForSeconds(1.0f);

			this.StopPutBallAnimation();
			yield return new WaitForSeconds(0.5f);
			this.CallLua(OnPutBallEnd);
		}

		private void StopPutBallAnimation()
		{
			PutBallData.isMovePutBallBox = false;
			Extension.Scale(this.putBallBox, 1.0f, new Vector3(1.2f,1.2f,1.2f));
			Extension.Alpha(this.putBallBox, 1.0f, 0f);
		}

		void Update ()
		{
			if(PutBallData.isMovePutBallBox)
			{
				// Each step uses the fixed engine cycle time, not Time.deltaTime, so the distance
				// covered per second depends on the frame rate.
				Move(Config.ENGINE_CYCLE_TIME);
			}
		}

        // 移动
        public void Move(double time = 1f)
        {
            // Moves the box left: x decreases by PUT_BALL_SPEED times time, and y and z are forced
            // to 0.
            var x = this.putBallBox.transform.position.x + -Config.PUT_BALL_SPEED * time;
            this.putBallBox.transform.position = new Vector3((float)x,0,0);
        }
	}

}
