/*
 * Keeps inactive instances of one prefab under a root transform so they can be reused instead of
 * being created and destroyed each time. The constructor fills the pool with initCount instances.
 * NextAvailableObject hands out the most recently stored instance, or instantiates a new one when
 * none is idle. RecycleObjectToPool takes an instance back under the matching pool name, or
 * destroys it once maxSize instances are already idle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class GameObjectPool
    {
        /// <summary>
        /// Idle instances keyed by instance id; the list below holds the same ids in storage order,
        /// so the last stored id is handed out first.
        /// </summary>
        private Dictionary<int, GameObject> _dicAvailableObjs = new Dictionary<int, GameObject>();
        private List<int> _lstAvailableIds = new List<int>();

        private int _maxSize;
        private int _poolSize;
        private string _poolName;
        private Transform _poolRoot;
        private GameObject _poolPrefab;

        public GameObjectPool(string poolName, GameObject poolObjectPrefab, int initCount, int maxSize, Transform poolRoot)
        {
            _poolName = poolName;
            _poolSize = initCount;
            _maxSize = maxSize;
            _poolRoot = poolRoot;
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
            // An instance that is already idle is ignored, so recycling it twice neither
            // duplicates its id nor reparents it again.
            if (!_dicAvailableObjs.TryGetValue(id, out target))
            {
                _lstAvailableIds.Add(id);
                _dicAvailableObjs.Add(id, go);
                go.SetActive(false);
                // Passing false keeps the object's local transform values instead of its world
                // position when it moves under the root.
                go.transform.SetParent(_poolRoot, false);
            }
        }

        private GameObject GameObjectInstance()
        {
            return GameObject.Instantiate(_poolPrefab);
        }

        public GameObject NextAvailableObject()
        {
            int count = _lstAvailableIds.Count;
            if (count == 0)
            {
                AddObjectToPool(GameObjectInstance());
                ++count;
            }

            // Taking the last id avoids shifting the list on removal.
            int id = _lstAvailableIds[count - 1];

            GameObject go;
            // An id with no dictionary entry is still removed from the list, and null is returned
            // in that case.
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

        public void RecycleObjectToPool(string poolName, GameObject go)
        {
            // With maxSize 5 and five idle instances, a sixth object that is not already idle is
            // destroyed. One that is already idle falls to the next branch, where AddObjectToPool
            // leaves it unchanged.
            if(_poolName.Equals(poolName) && _lstAvailableIds.Count >= _maxSize && !_dicAvailableObjs.ContainsKey(go.GetInstanceID()))
                GameObject.Destroy(go); // the pool is full
            else if(_poolName.Equals(poolName))
                AddObjectToPool(go);
            else
                Debug.LogError("ReturnObjectToPool Error:" + _poolName);
        }
    }
}
