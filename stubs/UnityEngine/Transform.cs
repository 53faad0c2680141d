// Stand-in for UnityEngine.Transform and RectTransform: hierarchy and the positions the game sets and reads (no rotation math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Quaternion rotation
        {
            // World rotation equals the local one in this stub, ignoring parents; Unity combines
            // the rotations of every parent.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 position
        {
            // World position is the plain sum of local positions up the chain; Unity also applies
            // each parent's scale and rotation.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                gameObject.MoveToScene(newParent.gameObject._scene);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (newParent != null && newParent.gameObject._registered && !gameObject._registered)
            {
                gameObject.Register();
            }
            else if (gameObject._registered && wasActive != gameObject.activeInHierarchy)
            {
                EngineHost.ActivationChanged(gameObject, gameObject.activeInHierarchy);
            }
        }

        public Transform Find(string name)
        {
            // Looks only at direct children and takes no path; Unity's Find also accepts
            // slash-separated paths to deeper descendants.
            foreach (Transform child in Children)
            {
                if (child.name == name || child.gameObject.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void SetAsLastSibling()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles += eulers;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(Children).GetEnumerator();
        }

        internal virtual void CopyFrom(Transform other)
        {
            name = other.name;
            _parent = other._parent;
            if (_parent != null)
            {
                _parent.Children[_parent.Children.IndexOf(other)] = this;
            }
            Children.AddRange(other.Children);
            foreach (Transform child in Children)
            {
                child._parent = this;
            }
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            // Size comes from sizeDelta alone; Unity adds the parent's size times the anchor
            // spread, so stretched anchors give a different rect there.
            get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
