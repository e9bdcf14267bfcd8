/*
 * Lets the local player choose where the cue strikes the cue ball. Clicking the hit-point button
 * opens a board. Dragging on the board moves a marker within a radius of 200 and mirrors it on the
 * button at one seventh scale, and each accepted move broadcasts Adjust_Shoot_Point as the marker
 * offset divided by 200. When GameState_Changed reports Shoot, both markers go back to the centre
 * and a zero point is broadcast. Clicking the board closes it.
 */
using UnityEngine;
using Framework;

namespace Game.Billiards
{
    /// <summary>
    /// 母球打球点
    /// </summary>
    public class GamePointView : Framework.View, IMessage
    {
        GameObject btnHitPoint;
        GameObject btnPoint;
        GameObject boardPanel;
        GameObject pointBoard;
        GameObject pointMove;

        /// <summary>
        /// Radius of the board in local units; offsets are divided by it, so the broadcast point
        /// has a length of at most 1.
        /// </summary>
        const float MaxPoint = 200;

        void Start()
        {
            btnHitPoint = this.transform.Find("BtnHitPoint").gameObject;
            btnPoint = btnHitPoint.transform.Find("BtnPoint").gameObject;
            boardPanel = this.transform.Find("HitPointBoard").gameObject;
            pointBoard = boardPanel.transform.Find("SpriteBoard").gameObject;
            pointMove = boardPanel.transform.Find("MoveingPoint").gameObject;

            boardPanel.SetActive(false);

            UIEventListener.Get(btnHitPoint).onClick += OnPointClick;
            UIEventListener.Get(boardPanel).onClick += OnBoardClick;
            UIEventListener.Get(pointBoard).onDrag += OnPointDrag;
        }

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "GameState_Changed":
                    if (ballMgr.gameState == GameState.Shoot)
                    {
                        // Guards against a state change that arrives before Start has looked up
                        // the children.
                        if (pointMove == null) return;

                        var pos = Vector3.zero;
                        pointMove.transform.localPosition = pos;
                        btnPoint.transform.localPosition = pos;

                        messager.Broadcast<Vector3>("Adjust_Shoot_Point", pos);
                    }
                    break;
            }
        }

        private void OnPointClick(GameObject go)
        {
            if (!ballMgr.IsSelfRound())
                return;
            boardPanel.SetActive(true);
        }

        private void OnBoardClick(GameObject go)
        {
            boardPanel.SetActive(false);
        }

        private void OnPointDrag(GameObject go, Vector2 delta)
        {
            Vector3 pos = pointMove.transform.localPosition;
            pos += (Vector3)delta;

            // A move that would carry the marker past the radius is dropped whole, not clamped:
            // from (190, 0), a delta of (20, 0) gives 210 / 200 = 1.05, so the marker stays at
            // (190, 0).
            float p = pos.magnitude / MaxPoint;
            if (p <= 1)
            {
                pointMove.transform.localPosition = pos;
                // The button marker moves at 1/7 scale: a board offset of (140, 0) puts it at (20,
                // 0).
                btnPoint.transform.localPosition = pos / 7.0f;

                messager.Broadcast<Vector3>("Adjust_Shoot_Point", pos / MaxPoint);
            }
        }
    }
}
