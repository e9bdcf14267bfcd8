using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 对象池管理器
    /// Keeps one GameObjectPool per name; pooled objects wait, inactive, under a child of the
    /// manager's object.
    /// </summary>
    public class PoolManager : Manager
    {
        private Dictionary<string, GameObjectPool> _pools = new Dictionary<string, GameObjectPool>();
        private Transform _poolRoot;

        private Transform poolRoot
        {
            get
            {
                if (_poolRoot == null)
                {
                    GameObject go = new GameObject("ObjectPool");
                    go.transform.SetParent(transform, false);
                    _poolRoot = go.transform;
                }
                return _poolRoot;
            }
        }

        /// <summary>
        /// 创建对象池: a pool of that name that exists already is kept
        /// </summary>
        public void CreatePool(string poolName, int initSize, int maxSize, GameObject prefab)
        {
            if (_pools.ContainsKey(poolName))
            {
                return;
            }
            if (prefab == null)
            {
                Extension.XDebug.LogError("CreatePool error, no prefab:" + poolName);
                return;
            }
            _pools.Add(poolName, new GameObjectPool(poolName, prefab, initSize, maxSize, poolRoot));
        }

        /// <summary>
        /// 获取对象 (still inactive; the caller places and shows it), null for an unknown pool
        /// </summary>
        public GameObject Get(string poolName)
        {
            GameObjectPool pool;
            if (_pools.TryGetValue(poolName, out pool))
            {
                return pool.NextAvailableObject();
            }
            Extension.XDebug.LogError("Get pool error, no pool:" + poolName);
            return null;
        }

        /// <summary>
        /// 释放对象到对象池
        /// </summary>
        public void Release(string poolName, GameObject go)
        {
            GameObjectPool pool;
            if (_pools.TryGetValue(poolName, out pool))
            {
                pool.RecycleObjectToPool(poolName, go);
            }
            else
            {
                Extension.XDebug.LogError("Release pool error, no pool:" + poolName);
            }
        }
    }
}
