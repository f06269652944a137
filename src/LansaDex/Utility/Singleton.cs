using UnityEngine;

namespace LansaDex.Utility
{
    /// <summary>
    /// Base of behaviours that live once. Instance is the one registered in Awake, or else the live
    /// object of type T found in the scene.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                return _instance;
            }
        }

        public Singleton()
        {
        }

        protected void Awake()
        {
            _instance = this as T;
        }
    }
}
