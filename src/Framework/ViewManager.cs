using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 界面管理器
    /// The main views are the start view's backgrounds (login, lobby, more games). They are
    /// hidden while a game scene is shown (GameManager.EnterGame) and shown again when the game
    /// is left (GameManager.ExitGame).
    /// </summary>
    public class ViewManager : Manager
    {
        private GameObject _mainView;

        private GameObject mainView
        {
            get
            {
                // Found while it is still active (Find skips inactive objects) and kept from then on.
                if (_mainView == null)
                {
                    _mainView = GameObject.Find("StartView");
                }
                return _mainView;
            }
        }

        /// <summary>
        /// 显示或隐藏主界面
        /// </summary>
        public void SetViewActive(bool active)
        {
            GameObject view = mainView;
            if (view != null)
            {
                view.SetActive(active);
            }
        }
    }
}
