using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class GameObjectPool
    {
        private Dictionary<int, GameObject> _dicAvailableObjs = new Dictionary<int, GameObject>();
        private List<int> _lstAvailableIds = new List<int>();

        private int _maxSize;
        private int _poolSize;
        private string _poolName;
        private Transform _poolRoot;
        private GameObject _poolPrefab;

        public GameObjectPool(string poolName, GameObject poolObjectPrefab, int initCount, int maxSize, Transform pool)
        {
            _poolName = poolName;
            _poolSize = initCount;
            _maxSize = maxSize;
            _poolRoot = pool;
            _poolPrefab = poolObjectPrefab;

            for (int i = 0; i < initCount; i++)
            {
                AddObjectToPool(GameObjectInstance());
            }
        }

        private void AddObjectToPool(GameObject go)
        {
            int id = go.GetInstanceID();
            GameObject target;
            if (!_dicAvailableObjs.TryGetValue(id, out target))
            {
                _lstAvailableIds.Add(id);
                _dicAvailableObjs.Add(id, go);
                go.SetActive(false);
                go.transform.SetParent(_poolRoot, false);
            }
        }

        private GameObject GameObjectInstance()
        {
            return GameObject.Instantiate(_poolPrefab) as GameObject;
        }

        public GameObject NextAvailableObject()
        {
            int count = _lstAvailableIds.Count;
            if (count == 0)
            {
                AddObjectToPool(GameObjectInstance());
                ++count;
            }

            int id = _lstAvailableIds[count - 1];

            GameObject go;
            if (_dicAvailableObjs.TryGetValue(id, out go))
            {
                _lstAvailableIds.RemoveAt(count - 1);
                _dicAvailableObjs.Remove(id);
            }
            else
            {
                _lstAvailableIds.RemoveAt(count - 1);
            }
            return go;
        }

        public void RecycleObjectToPool(string pool, GameObject po)
        {
            if(_poolName.Equals(pool) && _lstAvailableIds.Count >= _maxSize && !_dicAvailableObjs.ContainsKey(po.GetInstanceID()))
                GameObject.Destroy(po); // the pool is full
            else if(_poolName.Equals(pool))
                AddObjectToPool(po);
            else
                Debug.LogError("ReturnObjectToPool Error:" + _poolName);
        }
    }
}
