using System;
using UnityEngine;

namespace Extensions.Pattern
{
    /// <summary>
    /// Gives a component type a single shared instance. The instance is the last one to wake;
    /// without one, Instance creates a GameObject named by the type's Prefab attribute (or the
    /// type name) and adds the component to it.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T instance;

        /// <summary>
        /// Gets the instance, creating it when none exists or the last one was destroyed.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                    var singletonObject = new GameObject(prefab != null ? prefab.Name : typeof(T).Name);

                    // Awake assigns the instance inside AddComponent.
                    singletonObject.AddComponent<T>();

                    if (prefab != null && prefab.Persistent)
                    {
                        DontDestroyOnLoad(singletonObject);
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Registers this component as the instance.
        /// </summary>
        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
