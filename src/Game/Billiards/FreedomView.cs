/*
 * Shows the white-ball drag area and hints when a Shoot state grants freedom, and moves the white
 * ball for local drags and server updates. Start caches the children and deactivates the view.
 * OnGameStateChanged reactivates it for Half, Full or DArea freedom and deactivates it otherwise.
 * Local drags go through UpdatePosition and MoveWhiteBall, and remote moves go through FreedomMove
 * and SetWhitePosition.
 */
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    public class FreedomView : LuaView, IMessage
    {
        private GameObject dragAreaFull;
        private GameObject dragAreaHalf;
        private GameObject dragSign;
        private GameObject dragHand;
        private GameObject dragArrow;

        void Start()
        {
            // Each child must exist at these paths, or Find returns null and the .gameObject
            // access throws.
            dragAreaFull = transform.Find("DragAreaFull").gameObject;
            dragAreaHalf = transform.Find("DragAreaHalf").gameObject;
            dragSign = transform.Find("DragSign").gameObject;
            dragHand = dragSign.transform.Find("DragHand").gameObject;
            dragArrow = dragSign.transform.Find("DragArrow").gameObject;

            gameObject.SetActive(false);
        }

        public void OnMessage(IEventData<string> data)
        {
            switch (data.eventKey)
            {
                case "Freedom_Drag":
                    EventData<string, bool> dragData = (EventData<string, bool>)data;
                    // Only the end of a drag is handled: the arrow returns and Lua gets the white
                    // ball's final spot.
                    if (!dragData.eventData)
                    {
                        dragArrow.SetVisible(true);
                        CallLua(OnFreeMoveOver, ballMgr.GetWhitePosition());
                    }
                    break;
                case "Freedom_Move":
                    EventData<string, Vector3> freeMoveData = (EventData<string, Vector3>)data;
                    UpdatePosition(freeMoveData.eventData);
                    break;
                case "GameState_Changed":
                    OnGameStateChanged();
                    break;
                case "Server_Freedom_Move":
                    EventData<string, Vector3> moveData = (EventData<string, Vector3>)data;
                    FreedomMove(moveData.eventData);
                    break;
                case "Server_Freedom_Drag":
                    EventData<string, bool> serverDragData = (EventData<string, bool>)data;
                    // When another player's drag starts, the hand hint is hidden.
                    if (serverDragData.eventData && !ballMgr.IsSelfRound())
                    {
                        dragHand.SetVisible(false);
                    }
                    break;
                case "Freedom_Active":
                    EventData<string, bool> activeData = (EventData<string, bool>)data;
                    ActiveFreedom(activeData.eventData);
                    break;
            }
        }

        public void OnGameStateChanged()
        {
            if (ballMgr.gameState == GameState.Shoot)
            {
                switch (ballMgr.freedom)
                {
                    // Half and DArea show the same half area, and Full shows the full area. On
                    // another player's round in a non-single game, the area and both hints are
                    // hidden while the sign still follows the white ball.
                    case Freedom.Half:
                        gameObject.SetActive(true);
                        dragSign.transform.position = ballMgr.GetWhitePosition();
                        dragAreaHalf.SetVisible(true);
                        dragAreaFull.SetVisible(false);
                        if (!ballMgr.IsSingleGame() && !ballMgr.IsSelfRound())
                        {
                            dragAreaHalf.SetVisible(false);
                            dragArrow.SetVisible(false);
                            dragHand.SetVisible(false);
                        }
                        else
                        {
                            dragArrow.SetVisible(true);
                            dragHand.transform.SetLocalZ(60);
                        }
                        break;
                    case Freedom.Full:
                        gameObject.SetActive(true);
                        dragSign.transform.position = ballMgr.GetWhitePosition();
                        dragAreaHalf.SetVisible(false);
                        dragAreaFull.SetVisible(true);
                        if (!ballMgr.IsSingleGame() && !ballMgr.IsSelfRound())
                        {
                            dragAreaFull.SetVisible(false);
                            dragArrow.SetVisible(false);
                            dragHand.SetVisible(false);
                        }
                        else
                        {
                            dragArrow.SetVisible(true);
                            dragHand.transform.SetLocalZ(60);
                        }
                        break;
                    case Freedom.DArea:
                        gameObject.SetActive(true);
                        dragSign.transform.position = ballMgr.GetWhitePosition();
                        dragAreaHalf.SetVisible(true);
                        dragAreaFull.SetVisible(false);
                        if (!ballMgr.IsSingleGame() && !ballMgr.IsSelfRound())
                        {
                            dragAreaHalf.SetVisible(false);
                            dragArrow.SetVisible(false);
                            dragHand.SetVisible(false);
                        }
                        else
                        {
                            dragArrow.SetVisible(true);
                            dragHand.transform.SetLocalZ(60);
                        }
                        break;
                    default:
                        // Any other freedom value, like any non-Shoot state, deactivates the view.
                        if (gameObject.activeSelf)
                        {
                            gameObject.SetActive(false);
                        }
                        break;
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void UpdatePosition(Vector3 pos)
        {
            // y is negated before the move; the sign and Lua read GetWhitePosition afterwards
            // instead of the raw pos.
            pos.y = -pos.y;
            ballMgr.MoveWhiteBall(pos);
            dragSign.transform.position = ballMgr.GetWhitePosition();
            dragHand.SetVisible(false);
            dragArrow.SetVisible(false);
            CallLua(true, OnFreeMove, ballMgr.GetWhitePosition());
        }

        /// <summary>
        /// Applies a server position directly and then broadcasts Server_Freedom_Drag false, which
        /// BallCueView handles with ServerHide.
        /// </summary>
        public void FreedomMove(Vector3 pos)
        {
            ballMgr.SetWhitePosition(pos);
            dragSign.transform.position = pos;
            SetFreedomDragSign();
            messager.Broadcast<bool>("Server_Freedom_Drag", false);
        }

        public void SetFreedomDragSign()
        {
            // On the local round both hints are hidden; otherwise only the arrow is hidden and the
            // hand is set to local z 60.
            if (ballMgr.IsSelfRound())
            {
                dragHand.SetVisible(false);
                dragArrow.SetVisible(false);
            }
            else
            {
                dragArrow.SetVisible(false);
                dragHand.transform.SetLocalZ(60);
            }
        }

        private void ActiveFreedom(bool active)
        {
            gameObject.SetActive(active);
        }

    }
}
