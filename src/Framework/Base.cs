/*
 * Gives every manager and view shared access to the app's managers and message bus. Each manager
 * property fetches its instance from AppSystem.app on first use and caches it in a static field,
 * so all subclasses share one reference per type. messager and GetManager go to AppSystem.app on
 * each call. A View that implements IMessage registers itself as a listener in Awake and removes
 * itself in OnDestroy.
 */
using LuaInterface;
using UnityEngine;

namespace Framework
{
    public abstract class Base : MonoBehaviour
    {
        /// <summary>
        /// Static caches shared by all subclasses. Once set, a cache is only refetched when the
        /// manager compares equal to null, for example after it was destroyed.
        /// </summary>
        private static ResManager _resMgr;
        private static ViewManager _viewMgr;
        private static GameManager _gameMgr;
        private static NetManager _socketMgr;
        private static SoundManager _soundMgr;
        private static PoolManager _poolMgr;
        private static LuaManager _luaMgr;
        private static LoadManager _loadMgr;
        private static Game.Billiards.BallManager _ballMgr;

        protected Messager<string> messager
        {
            // Not cached: reads AppSystem.app on every access.
            get { return AppSystem.app.messager; }
        }

        /// <summary>
        /// Uncached lookup for any Manager type, including types that have no cached property here.
        /// </summary>
        protected T GetManager<T>() where T : Manager
        {
            return AppSystem.app.Get<T>();
        }

        protected static ResManager resMgr
        {
            get
            {
                if (_resMgr == null)
                {
                    _resMgr = AppSystem.app.Get<ResManager>();
                }
                return _resMgr;
            }
        }


        protected static ViewManager viewMgr
        {
            get
            {
                if (_viewMgr == null)
                {
                    _viewMgr = AppSystem.app.Get<ViewManager>();
                }
                return _viewMgr;
            }
        }

        protected static GameManager gameMgr
        {
            get
            {
                if (_gameMgr == null)
                {
                    _gameMgr = AppSystem.app.Get<GameManager>();
                }
                return _gameMgr;
            }
        }

        protected static NetManager socketMgr
        {
            get
            {
                if (_socketMgr == null)
                {
                    _socketMgr = AppSystem.app.Get<NetManager>();
                }
                return _socketMgr;
            }
        }

        protected static SoundManager soundMgr
        {
            get
            {
                if (_soundMgr == null)
                {
                    _soundMgr = AppSystem.app.Get<SoundManager>();
                }
                return _soundMgr;
            }
        }

        protected static PoolManager poolMgr
        {
            get
            {
                if (_poolMgr == null)
                {
                    _poolMgr = AppSystem.app.Get<PoolManager>();
                }
                return _poolMgr;
            }
        }

        protected static LuaManager luaMgr
        {
            get
            {
                if (_luaMgr == null)
                {
                    _luaMgr = AppSystem.app.Get<LuaManager>();
                }
                return _luaMgr;
            }
        }

        protected static LoadManager loadMgr
        {
            get
            {
                if (_loadMgr == null)
                {
                    _loadMgr = AppSystem.app.Get<LoadManager>();
                }
                return _loadMgr;
            }
        }

        protected static Game.Billiards.BallManager ballMgr
        {
            get
            {
                if (_ballMgr == null)
                {
                    _ballMgr = AppSystem.app.Get<Game.Billiards.BallManager>();
                }
                return _ballMgr;
            }
        }
    }

    /// <summary>
    /// Marker base for managers; GetManager only accepts types derived from it.
    /// </summary>
    public abstract class Manager : Base
    {
    }

    public abstract class View : Base
    {
        /// <summary>
        /// Subclasses that override this must call base.Awake, or an IMessage view is never
        /// registered.
        /// </summary>
        protected virtual void Awake()
        {
            IMessage message = this as IMessage;
            if (message != null)
            {
                AppSystem.app.AddListener(message);
            }
        }

        /// <summary>
        /// Pairs with Awake. Overrides must call base.OnDestroy so the listener is removed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            IMessage message = this as IMessage;
            if (message != null)
            {
                AppSystem.app.RemoveListener(message);
            }
        }

        public virtual void Close(float delay = 0f)
        {
            // Destroys the whole GameObject after delay seconds; with 0 it is destroyed at the end
            // of the current frame.
            Destroy(gameObject, delay);
        }
    }
}
