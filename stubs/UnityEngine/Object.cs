// Stand-in for UnityEngine.Object (Unity 5 engine, not available here): the base of everything the engine owns.
// Destroy waits for the end of the frame (or t seconds of scaled time); a destroyed object then tests false and
// == null, as in Unity. Instantiate copies the whole hierarchy (see Engine.Clone).
using System;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool dying, destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                Engine.Doom(obj, t);
            }
        }

        // Keeps the root of the target's hierarchy through Application.LoadLevel.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null))
            {
                go.transform.Root.gameObject.keep = true;
            }
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                return Engine.Clone(original, position, rotation);
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static implicit operator bool(Object exists)
        {
            return !(exists is null) && !exists.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = x, yAlive = y;
            return xAlive && yAlive ? ReferenceEquals(x, y) : xAlive == yAlive;
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }
    }
}
