/*
 * Holds one application-wide instance that owns a GameObject, the framework managers attached to
 * it as components, and a Messager<string>. Start creates the instance once, hooks the messager so
 * each message fans out to the registered IMessage listeners, and then adds the managers. Callers
 * then reach the managers through app and Get.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 游戏应用程序总接口
    /// </summary>
    public class AppSystem
    {
        static AppSystem _app = null;
        private GameObject _object = null;
        List<Manager> _managers = new List<Manager>();

        private Messager<string> _messager = new Messager<string>();
        private List<IMessage> _listeners = new List<IMessage>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gameObject"></param>
        AppSystem(GameObject gameObject)
        {
            _object = gameObject;
        }

        /// <summary>
        /// 获取游戏应用程序总接口
        /// </summary>
        public static AppSystem app
        {
            get
            {
                return _app;
            }
        }

        /// <summary>
        /// 启动应用程序总接口
        /// </summary>
        /// <param name="gameObject"></param>
        public static void Start(GameObject gameObject)
        {
            // Repeated calls are ignored, so the first GameObject passed is the one the managers
            // attach to. The messager hook is installed before any manager is added.
            if (_app == null)
            {
                _app = new AppSystem(gameObject);
                _app.InitMessager();
                _app.InitManagers();
            }
        }

        /// <summary>
        /// 初始化框架各类管理器
        /// </summary>
        private void InitManagers()
        {
            // Managers are stored in this order and Get searches in this order, so when more than
            // one entry matches a type the earlier one is returned.
            Add<LuaManager>();
            Add<NetManager>();
            Add<ResManager>();
            Add<PoolManager>();
            Add<SoundManager>();
            Add<ViewManager>();
            Add<GameManager>();
            Add<AppManager>();
            Add<LoadManager>();
            Add<Game.Billiards.BallManager>();
        }

        /// <summary>
        /// 初始化自定义的消息监听器
        /// </summary>
        private void InitMessager()
        {
            messager.AddListener(OnMessage);
        }

        /// <summary>
        /// 触发消息
        /// </summary>
        /// <param name="data"></param>
        private void OnMessage(IEventData<string> data)
        {
            // The count is read once before the loop, so a listener added while a message is being
            // delivered is not called for that message. Null entries are skipped.
            int len = _listeners.Count;
            for (int n = 0; n < len; n++)
            {
                var listener = _listeners[n];
                if (listener != null)
                {
                    listener.OnMessage(data);
                }
            }
        }

        /// <summary>
        /// 添加管理器接口
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void Add<T>() where T : Manager, new()
        {
            // Each call adds a new component and a new list entry, even when a manager of that
            // type already exists.
            T mgr = _object.AddComponent<T>();
            _managers.Add(mgr);
        }

        /// <summary>
        /// 获取管理器接口
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Get<T>() where T : Manager
        {
            // Searches the list in order using as, so asking for a base type returns the first
            // manager derived from it, and null when nothing matches.
            int len = _managers.Count;
            for (int n = 0; n < len; n++)
            {
                T mgr = _managers[n] as T;
                if (mgr != null)
                {
                    return mgr;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取自定义消息监听器
        /// </summary>
        public Messager<string> messager
        {
            get { return _messager; }
        }

        /// <summary>
        /// 增加自定义消息监听器
        /// </summary>
        /// <param name="listener"></param>
        public void AddListener(IMessage listener)
        {
            _listeners.Add(listener);
        }

        /// <summary>
        /// 移除自定义消息监听器
        /// </summary>
        /// <param name="listener"></param>
        public void RemoveListener(IMessage listener)
        {
            // Remove deletes only the first occurrence, so a listener added twice must be removed
            // twice.
            if (_listeners.Contains(listener))
            {
                _listeners.Remove(listener);
            }
        }
    }
}
