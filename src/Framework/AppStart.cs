/*
 * Hands the host object to AppSystem.Start on Awake, then creates the debug view only when
 * AppConfig.IsDebug.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 游戏启动入口：挂在首个场景的对象上
    /// </summary>
    public class AppStart : MonoBehaviour
    {
        void Awake()
        {
            AppSystem.Start(gameObject);
            if (AppConfig.IsDebug)
            {
                UIDebugView.Create();
            }
        }
    }
}
