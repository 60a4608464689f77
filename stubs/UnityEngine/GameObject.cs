// Stand-in for the Unity engine: GameObject, Component and Behaviour (activity, components, tags).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        // False for asset objects (loaded prefabs and clones under construction): no lifecycle, not in the scene.
        internal bool inScene;

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool scene)
        {
            this.name = name;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.gameObject = this;
            components.Add(tr);
            if (scene)
            {
                inScene = true;
                EngineLoop.sceneObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField)
                {
                    return false;
                }
                Transform parent = transform.parentField;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField || destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfField = value;
            if (inScene && before != activeInHierarchy)
            {
                Propagate(this, !before);
            }
        }

        /// <summary>
        /// An undefined tag simply finds nothing and gives null here; Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.sceneObjects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Searches this object and its active descendants, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(transform))
                {
                    ReplaceTransform(componentType);
                }
                return transform;
            }
            Component c = AddComponentRaw(componentType);
            if (inScene && c is MonoBehaviour b)
            {
                EngineLoop.behaviours.Add(b);
                if (activeInHierarchy)
                {
                    b.Activate();
                }
            }
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        private void ReplaceTransform(Type transformType)
        {
            Transform old = transform;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.gameObject = this;
            tr.CopyFrom(old);
            tr.parentField = old.parentField;
            tr.children.AddRange(old.children);
            foreach (Transform child in tr.children)
            {
                child.parentField = tr;
            }
            if (!(old.parentField is null))
            {
                List<Transform> siblings = old.parentField.children;
                siblings[siblings.IndexOf(old)] = tr;
            }
            components[0] = tr;
            old.destroyed = true;
        }

        // Runs Awake/OnEnable (or OnDisable) down the subtree whose activity in hierarchy just changed.
        internal static void Propagate(GameObject go, bool active)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (active != go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (active)
                    {
                        b.Activate();
                    }
                    else
                    {
                        b.Deactivate();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfField)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        // Makes a finished asset-mode copy a scene object and wakes it if active.
        internal void EnterScene()
        {
            MarkInScene(this);
            if (activeInHierarchy)
            {
                Propagate(this, true);
            }
        }

        private static void MarkInScene(GameObject go)
        {
            go.inScene = true;
            EngineLoop.sceneObjects.Add(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    EngineLoop.behaviours.Add(b);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkInScene(child.gameObject);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            get { return gameObjectField; }
            internal set { gameObjectField = value; }
        }

        public Transform transform
        {
            get { return gameObjectField?.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value != enabledField)
                {
                    enabledField = value;
                    OnEnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }
}
