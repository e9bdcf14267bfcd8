/*
 * Switches between the login and lobby backgrounds, and between the lobby and extra-game
 * backgrounds, in response to string event keys received through OnMessage. Start must run before
 * any message arrives, since the handlers use the children it finds.
 */
using Framework;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 启动界面
    /// 处理启动界面显示行为、过渡行为
    /// </summary>
    public class StartView : View, IMessage
    {
        private GameObject loginBackground;
        private GameObject lobbyBackground;
        private Transform moreGameBackground;

        public StartView() { }

        void Start()
        {
            loginBackground = transform.Find("LoginBackground").gameObject;
            lobbyBackground = transform.Find("LobbyBackground").gameObject;
            // This one is kept as a Transform without .gameObject, so a missing child leaves it
            // null, which SetMoreView checks for. The two lookups above need their children to
            // exist.
            moreGameBackground = transform.Find("MoreGameBackground");
        }

        public void OnMessage(IEventData<string> message)
        {
            switch (message.eventKey)
            {
                case "enter_lobby":
                    SetView(true);
                    break;
                case "exit_lobby":
                    SetView(false);
                    break;
                // Selection keys are accepted but change nothing.
                case "enter_selections":
                    break;
                case "exit_selections":
                    break;
                case "show_more_game":
                    SetMoreView(true);
                    break;
                case "hide_more_game":
                    SetMoreView(false);
                    break;

                default:
                    break;
            }
        }

        private void SetView(bool isLobby)
        {
            // Exactly one of the two backgrounds is active: true shows the lobby, false shows the
            // login background.
            loginBackground.SetActive(!isLobby);
            lobbyBackground.SetActive(isLobby);
        }

        private void SetMoreView(bool isShow)
        {
            if (moreGameBackground != null)
            {
                if (isShow)
                {
                    // Hiding works by moving a background 100000 units along local z instead of
                    // deactivating it, so the hidden background stays active.
                    lobbyBackground.transform.localPosition = new Vector3(0f, 0f, 100000);
                    moreGameBackground.localPosition = new Vector3(0f, 0f, 0f);
                }
                else
                {
                    lobbyBackground.transform.localPosition = new Vector3(0f, 0f, 0f);
                    moreGameBackground.localPosition = new Vector3(0f, 0f, 100000);
                }
            }
        }
    }
}
