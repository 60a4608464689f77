// Stand-in for the Unity engine: UnityEngine.Object (null semantics, Instantiate as a deep copy, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? (c.gameObject is null ? "" : c.gameObject.name) : objectName; }
            set
            {
                if (this is Component c && !(c.gameObject is null))
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        // A destroyed object and null are the same to the game.
        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a, bAlive = b;
            if (!aAlive || !bAlive)
            {
                return !aAlive && !bAlive;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return (T)(Object)CloneObject(go, parent);
            }
            if (original is Component comp)
            {
                var map = NewMap();
                CloneObject(comp.gameObject, parent, map);
                return (T)map[comp];
            }
            // Any other Object is copied with MemberwiseClone, so every field is copied whether
            // serialized or not, and reference-type fields stay shared with the original; Unity
            // builds the copy from serialized data instead, so nested serializable class fields
            // get their own instances.
            var copy = (Object)original.MemberwiseClone();
            copy.objectName = original.objectName + "(Clone)";
            return (T)copy;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineLoop.QueueDestroy(obj, t);
            }
        }

        // Nothing is ever unloaded by a scene change here.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        private static Dictionary<Object, Object> NewMap()
        {
            return new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        }

        // Copies the hierarchy as an asset (no lifecycle), fixes references into it, then puts it in the scene.
        private static GameObject CloneObject(GameObject original, Transform parent, Dictionary<Object, Object> map = null)
        {
            map = map ?? NewMap();
            GameObject root = CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, (Component)pair.Value, map);
                }
            }
            root.name = original.name + "(Clone)";
            if (parent)
            {
                root.transform.SetParentRaw(parent);
            }
            root.EnterScene();
            return root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, src.transform.GetType(), false);
            dst.activeSelfField = src.activeSelfField;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.transform.CopyFrom(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var comp in src.components.ToArray())
            {
                if (!(comp is Transform))
                {
                    Component c = dst.AddComponentRaw(comp.GetType());
                    if (comp is Behaviour b)
                    {
                        ((Behaviour)c).enabledField = b.enabledField;
                    }
                    map[comp] = c;
                }
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        // Serialized fields (public or [SerializeField]) of the game's and the UI classes; engine bases excluded.
        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclaredFields(t, src, dst, map, 0);
            }
        }

        private static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (Serialization.IsSerialized(f, true))
                {
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    return e.CloneWith(v => Remap(v, map, depth + 1));
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map, depth + 1));
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type != typeof(string) && depth < 8 && Serialization.IsSerializableType(type, true))
            {
                object copy = Serialization.Create(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyDeclaredFields(t, value, copy, map, depth + 1);
                }
                return copy;
            }
            return value;
        }
    }
}
