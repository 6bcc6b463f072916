/*
 * Lazily finds or creates the single instance of T and keeps it across scene loads. On first use
 * GetInstance calls CreateInstance, which takes the first object of type T it finds, or else
 * builds a new GameObject named after the type. It destroys every other object of that type. Awake
 * also destroys a later copy once an instance has been set.
 */
using UnityEngine;

namespace NordaVel.Engine
{
    public abstract class Singleton<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        protected static T instance = default(T);

        protected virtual void Awake()
        {
            // Comparing instance IDs spares the chosen instance when its own Awake runs.
            if (null != instance && GetInstanceID() != instance.GetInstanceID())
            {
                Destroy(gameObject);
            }
        }

        protected virtual void Start() {}

        public static T GetInstance()
        {
            if (null == instance)
            {
                instance = CreateInstance();
            }

            return instance;
        }

        protected static T CreateInstance()
        {
            // FindObjectsOfType returns only active objects, so inactive copies are neither reused
            // nor destroyed here.
            var objects = FindObjectsOfType<T>();
            if (objects.Length == 0)
            {
                GameObject o = new GameObject();
                o.AddComponent<T>();
                o.name = typeof(T).ToString();
                objects = new T[]{ o.GetComponent<T>() };
            }
            instance = objects[0];
            DontDestroyOnLoad(instance.gameObject);

            for (int o = 1; o < objects.Length; ++o)
            {
                Destroy(objects[o].gameObject);
            }

            return instance;
        }
    }
}
