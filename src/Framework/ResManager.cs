using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 资源管理器
    /// Engine content (prefabs, textures, atlases, clips) comes from the engine's asset API by
    /// name. Loaded assets are kept by name until UnloadAsset, and Initialize forgets them all so
    /// that content changed by an unpack or a hot update is loaded afresh.
    /// </summary>
    public class ResManager : Manager
    {
        private Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>
        /// 初始化资源: called at start and again after resources were unpacked or hot-fixed
        /// </summary>
        public void Initialize()
        {
            _assets.Clear();
        }

        /// <summary>
        /// 载入预设, null when there is none of that name
        /// </summary>
        public GameObject LoadPrefab(string name)
        {
            return LoadAsset<GameObject>(name);
        }

        /// <summary>
        /// 载入资源, null when there is none of that name or it is not a T
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            return Load(name) as T;
        }

        /// <summary>
        /// 载入对象 (an atlas may come as the atlas itself or as a GameObject carrying it)
        /// </summary>
        public T LoadObject<T>(string name) where T : Object
        {
            return Load(name) as T;
        }

        /// <summary>
        /// 是否有该资源
        /// </summary>
        public bool HasBundle(string name)
        {
            return Load(name) != null;
        }

        /// <summary>
        /// 卸载资源: forgets the asset loaded under that name. The engine owns the content
        /// itself, so nothing more is released, whatever unloadAll says.
        /// </summary>
        public void UnloadAsset(string name, bool unloadAll)
        {
            if (!string.IsNullOrEmpty(name))
            {
                _assets.Remove(name);
            }
        }

        private Object Load(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Object asset;
            if (_assets.TryGetValue(name, out asset) && asset != null)
            {
                return asset;
            }
            asset = Resources.Load(name);
            if (asset != null)
            {
                _assets[name] = asset;
            }
            else
            {
                _assets.Remove(name);
            }
            return asset;
        }
    }
}
