// Stand-in for UnityEngine.UI.Graphic and UIBehaviour: the base of drawn UI elements; holds the values the code sets.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public CanvasRenderer canvasRenderer
        {
            // Adds a CanvasRenderer when there is none; in Unity a Graphic requires one, so it is
            // already on the object.
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float _alpha = 1f;

        public bool cull { get; set; }

        public float GetAlpha()
        {
            return _alpha;
        }

        public void SetAlpha(float alpha)
        {
            _alpha = alpha;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
