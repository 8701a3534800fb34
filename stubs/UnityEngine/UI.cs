// Stand-in for Unity's uGUI (UnityEngine.UI), CanvasGroup and TextMesh Pro: components that hold state; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, MiddleCenter = 4 }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] internal float _alpha = 1f;
        [SerializeField] internal bool _interactable = true;
        [SerializeField] internal bool _blocksRaycasts = true;

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public bool blocksRaycasts { get { return _blocksRaycasts; } set { _blocksRaycasts = value; } }
    }

    internal interface IHostInput
    {
        string Text { get; }
        void HostType(string text);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material _defaultMaterial;
        [SerializeField] internal Color _color = Color.white;
        [SerializeField] internal Material _material;

        public static Material defaultGraphicMaterial { get { return _defaultMaterial ?? (_defaultMaterial = new Material { name = "Default UI Material" }); } }

        public virtual Color color { get { return _color; } set { _color = value; } }
        public virtual Material material { get { return _material ?? defaultGraphicMaterial; } set { _material = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] internal Sprite _sprite;
        [SerializeField] internal float _fillAmount = 1f;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        [SerializeField] internal string _text = "";
        [SerializeField] internal TextAnchor _alignment;

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public TextAnchor alignment { get { return _alignment; } set { _alignment = value; } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] internal bool _interactable = true;

        public bool interactable { get { return _interactable; } set { _interactable = value; } }

        /// <summary>
        /// Every enabled CanvasGroup up to the root is checked. Unity stops this walk at a group
        /// with ignoreParentGroups, which this stub lacks.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (var t = transform; t != null; t = t._parent)
                foreach (var c in t._gameObject._components)
                    if (c is CanvasGroup g && g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] internal ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] internal float _horizontal;
        [SerializeField] internal RectTransform _content;
        private bool _dragging;
        private float _lastX;

        public float horizontalNormalizedPosition { get { return _horizontal; } set { _horizontal = value; } }

        /// <summary>
        /// Unity zeroes the scroll velocity here. This stub has no inertia, so it only ends the
        /// current drag.
        /// </summary>
        public void StopMovement() { _dragging = false; }

        // A finger pressed on the view drags the content with it, sideways: the part of the content
        // wider than the view is the whole normalized range.
        private void Update()
        {
            var view = transform as RectTransform;
            if (Input.GetMouseButtonDown(0))
                _dragging = view != null && RectTransformUtility.RectangleContainsScreenPoint(view, Input.mousePosition);
            if (!Input.GetMouseButton(0)) _dragging = false;
            var scrollable = _content == null || view == null ? 0f : _content.ScreenSize.x - view.ScreenSize.x;
            if (_dragging && !Input.GetMouseButtonDown(0) && scrollable > 0f)
                _horizontal = Mathf.Clamp01(_horizontal - (Input.mousePosition.x - _lastX) / scrollable);
            _lastX = Input.mousePosition.x;
        }
    }

    /// <summary>
    /// Lays out nothing, unlike Unity, which arranges the children in a grid.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class TMP_Text : Graphic
    {
        [SerializeField] internal string _text = "";

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }

        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IHostInput
    {
        [SerializeField] internal string _text = "";

        public string text { get { return _text; } set { _text = value ?? ""; } }

        string IHostInput.Text { get { return _text; } }

        void IHostInput.HostType(string t) { text = t; }
    }
}
