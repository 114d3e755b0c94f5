/*
 * Reuses instances of the Object prefab. GetObject hands out pooled objects in list order and
 * creates more when the cursor passes the end. Reset rewinds the cursor and reparents every object
 * under a hidden holder, so the same instances are handed out again. Awake parks the
 * PreInstantiate copies there first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.evnetec.minigames.util
{
    public class ObjectPool : MonoBehaviour
    {
        public Transform Object;
        public int PreInstantiate;
        private readonly List<Transform> _pool = new List<Transform>();
        private int _nextIndex;
        private Transform _objectsParent;

        private void Awake()
        {
            var poolObject = new GameObject("Pool");
            _objectsParent = poolObject.transform;
            poolObject.transform.parent = transform;
            // Deactivating the holder hides every object parked under it without disabling each
            // one.
            poolObject.SetActive(false);

            for (var i = 0; i < PreInstantiate; i++)
            {
                var obj = CreateNewObject();
                obj.parent = _objectsParent;
            }
        }

        public Transform GetObject()
        {
            // Objects are never removed, so the list only grows: with 3 pooled and _nextIndex at
            // 3, a fourth is created and added.
            var result = _nextIndex >= _pool.Count ? CreateNewObject() : _pool[_nextIndex];
            _nextIndex++;
            return result;
        }

        private Transform CreateNewObject()
        {
            var result = Instantiate(Object);

            if (result == null)
            {
                throw new Exception("Could not instantiate object " + Object + " in the pool.");
            }

            _pool.Add(result);
            return result;
        }

        public void Reset()
        {
            _nextIndex = 0;
            foreach (Transform poolObject in _pool)
            {
                poolObject.parent = _objectsParent;
            }
        }
    }
}
