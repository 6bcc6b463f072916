// Stand-in for the Unity engine (UnityEngine): Object (identity, destroyed-equals-null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        static int nextId;
        internal static readonly SortedDictionary<int, Object> live = new SortedDictionary<int, Object>();
        int id;
        internal bool destroyed;
        string objectName = "";

        public Object() { Register(); }
        internal void Register() { id = ++nextId; destroyed = false; live[id] = this; }
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.Register(); return o; }

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Lifecycle.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Lifecycle.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Objects that are neither GameObject nor Component, such as a Material, pass the last
        /// test and are returned. Unity's FindObjectsOfType leaves assets out.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => live.Values.Where(o => type.IsInstanceOfType(o) && !o.destroyed &&
            (o is GameObject g ? g.activeInHierarchy : o is Component c ? c.gameObject != null && c.gameObject.activeInHierarchy : !(o is GameObject))).ToArray();
    }
}
