using System;
using UnityEngine;

namespace LansaDex.Utility
{
    /// <summary>
    /// A fixed number of inactive copies of a prefab. An object is handed out while inactive and goes
    /// back by being deactivated.
    /// </summary>
    public class GameObjectPool
    {
        private GameObject[] _objects;

        public static GameObjectPool CreateNewPool(GameObject prefab, int size)
        {
            return CreateNewPool(prefab, size, null);
        }

        /// <summary>
        /// Makes size copies and calls init once on each.
        /// </summary>
        public static GameObjectPool CreateNewPool(GameObject prefab, int size, Action<GameObject> init)
        {
            GameObjectPool pool = new GameObjectPool();
            pool._objects = new GameObject[size];
            for(int i = 0; i < size; i++)
            {
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                go.SetActive(false);
                if(init != null)
                {
                    init(go);
                }
                pool._objects[i] = go;
            }
            return pool;
        }

        /// <summary>
        /// Returns an inactive copy, or null when all are in use.
        /// </summary>
        public GameObject GetGameObject()
        {
            foreach(GameObject go in _objects)
            {
                if(go != null && !go.activeSelf)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
