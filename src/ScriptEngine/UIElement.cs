/*
 * Gives the script screen's parts a common base: lookup by id or name, showing and hiding through
 * a CanvasGroup, parenting that destroys removed children, and local placement, scale and
 * rotation. Alpha and visibility both end in ApplyAlpha, so the group shows Alpha while visible
 * and 0 while hidden, and hiding never overwrites Alpha. The generic subclass adds a lookup for
 * its engine, searched above the part first and then across the scene.
 */
using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Base of the script screen's parts: an id to find it by, showing and hiding, and placement
    /// on its layer. Hiding (SetVisible) keeps the part active but draws it fully transparent, apart
    /// from its own Alpha.
    /// </summary>
    public class UIElement : MonoBehaviour
    {
        [SerializeField]
        protected string id;

        protected float alpha = 1f;
        protected bool isVisible = true;
        private CanvasGroup _canvasGroup;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The nearest element above this one, or null.
        /// </summary>
        public UIElement Parent
        {
            // The search starts at the parent transform, because GetComponentInParent on this
            // object would return this element itself.
            get { return transform.parent == null ? null : transform.parent.GetComponentInParent<UIElement>(); }
        }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
        }

        public float Alpha
        {
            get { return alpha; }
            set
            {
                alpha = value;
                ApplyAlpha();
            }
        }

        protected CanvasGroup CanvasGroup
        {
            get
            {
                // Fetched or added on first use and then kept, so every later alpha change writes
                // to the same group.
                if (_canvasGroup == null)
                {
                    _canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetVisible(bool isVisible)
        {
            this.isVisible = isVisible;
            ApplyAlpha();
        }

        public void SetAlpha(float alpha)
        {
            Alpha = alpha;
        }

        protected void ApplyAlpha()
        {
            // Example: with Alpha 0.6, SetVisible(false) writes 0, and a later SetVisible(true)
            // writes 0.6 again.
            CanvasGroup.alpha = isVisible ? alpha : 0f;
        }

        public T AddChild<T>(T child) where T : UIElement
        {
            child.transform.SetParent(transform, false);
            return child;
        }

        public void RemoveChild(UIElement child)
        {
            if (child.transform.parent == transform)
            {
                child.transform.SetParent(null, false);
            }
            // The child is detached first because Destroy only takes effect at the end of the
            // frame, so child counts and searches in the same frame no longer see it; a child of
            // another parent is destroyed without being detached.
            Destroy(child.gameObject);
        }

        public void RemoveAllChildren()
        {
            // Walks backwards because each removal detaches a child and shifts the later indices;
            // children without a UIElement stay in place.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                UIElement child = transform.GetChild(i).GetComponent<UIElement>();
                if (child != null)
                {
                    RemoveChild(child);
                }
            }
        }

        /// <summary>
        /// The first element of type T below this one whose Id, or else name, is the given id.
        /// </summary>
        public T GetChildById<T>(string id) where T : UIElement
        {
            foreach (T child in GetComponentsInChildren<T>(true))
            {
                // Inactive children are searched too, and this element is skipped; a name only
                // matches when the child's Id is empty.
                if (child != this && (child.Id == id || (string.IsNullOrEmpty(child.Id) && child.name == id)))
                {
                    return child;
                }
            }
            return null;
        }

        public Vector2 GetPosition()
        {
            return transform.localPosition;
        }

        public void SetPosition(Vector2 position)
        {
            // The current z is kept, so 2D moves leave depth unchanged.
            transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
        }

        public void SetPosition(float x, float y)
        {
            SetPosition(new Vector2(x, y));
        }

        public void SetSize(float width, float height)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }

        public Vector2 GetScale()
        {
            return transform.localScale;
        }

        public void SetScale(float x, float y)
        {
            transform.localScale = new Vector3(x, y, transform.localScale.z);
        }

        /// <summary>
        /// Rotation in degrees about the screen's axis.
        /// </summary>
        public float GetAngle()
        {
            // Unity reports Euler angles in 0 to 360, so SetAngle(-30) reads back here as 330.
            return transform.localEulerAngles.z;
        }

        public void SetAngle(float angle)
        {
            Vector3 euler = transform.localEulerAngles;
            // Only z is replaced; x and y keep their current values.
            transform.localEulerAngles = new Vector3(euler.x, euler.y, angle);
        }
    }

    /// <summary>
    /// An element that works with the engine it sits under.
    /// </summary>
    public class UIElement<T> : UIElement where T : Engine
    {
        private T _engine;

        public T Engine
        {
            get
            {
                if (_engine == null)
                {
                    // A null result is not cached, so the search runs again on each access until
                    // an engine of type T exists.
                    _engine = GetComponentInParent<T>() ?? FindObjectOfType<T>();
                }
                return _engine;
            }
        }
    }
}
