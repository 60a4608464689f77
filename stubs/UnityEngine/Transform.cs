// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and local values only, no world space).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentField;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root transform gives 0 here, whereas Unity gives its index among the scene's root
            // objects. Likewise the sibling setters below do nothing for a root, where Unity
            // reorders the roots.
            return parentField is null ? 0 : parentField.children.IndexOf(this);
        }

        public void SetAsFirstSibling()
        {
            if (!(parentField is null))
            {
                parentField.children.Remove(this);
                parentField.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (!(parentField is null))
            {
                parentField.children.Remove(this);
                parentField.children.Add(this);
            }
        }

        // Path of direct child names separated by '/', first match at each step (inactive children too).
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // Local values are kept either way: there is no world space here.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool before = go.activeInHierarchy;
            SetParentRaw(p);
            if (go.inScene && before != go.activeInHierarchy)
            {
                GameObject.Propagate(go, !before);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            if (!p)
            {
                p = null;
            }
            if (ReferenceEquals(p, parentField) || ReferenceEquals(p, this))
            {
                return;
            }
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
        }
    }

    public sealed class RectTransform : Transform
    {
        // Anchors are taken as centered, so the anchored position is the local x/y.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rt)
            {
                sizeDelta = rt.sizeDelta;
            }
        }
    }
}
