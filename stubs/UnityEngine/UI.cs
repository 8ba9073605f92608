// Stand-in for the Unity engine's UI, events and TextMeshPro (plain, no rendering/physics): state holders; the host taps through OnPointerClick.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract partial class UnityEventBase
    {
        protected readonly List<Delegate> _listeners = new List<Delegate>();
        public void RemoveAllListeners() => _listeners.Clear();
        protected void Call(params object[] args) { foreach (var l in _listeners.ToArray()) l.DynamicInvoke(args); }
    }

    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void Invoke() { foreach (UnityAction l in _listeners.ToArray()) l(); }
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in _listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public partial class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public partial class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public static bool PointerOverUI { get; set; }
        /// <summary>
        /// Both overloads return the settable static PointerOverUI flag and ignore pointerId,
        /// whereas Unity asks the current input module whether that pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;
        protected void OnEnable() { if (current == null) current = this; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public partial class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        private float _fillAmount = 1f;
    }

    public partial class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public partial struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public float fadeDuration { get; set; }

        /// <summary>
        /// Highlighted and pressed are plain white here, while Unity's default block tints them
        /// slightly grey and also sets selected and disabled colours and a colour multiplier.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, fadeDuration = 0.1f };
    }

    public partial class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
        private bool _interactable = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        public bool interactable
        {
            get => _interactable;
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                if (IsActive()) DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        public virtual bool IsInteractable() => _interactable;
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        protected bool Tap()
        {
            if (!IsActive() || !IsInteractable()) return false;
            DoStateTransition(SelectionState.Pressed, false);
            DoStateTransition(SelectionState.Normal, false);
            return true;
        }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }
        /// <summary>
        /// The event data is never read, so every click counts, whereas Unity's Button ignores
        /// clicks that do not come from the left button; Toggle's click below differs in the same
        /// way.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (Tap()) _onClick.Invoke(); }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        public partial class ToggleEvent : UnityEvent<bool> { }
        private bool _isOn = true;
        private ToggleEvent _onValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }

        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; _onValueChanged.Invoke(value); }
        }

        public void SetIsOnWithoutNotify(bool value) => _isOn = value;
        public virtual void OnPointerClick(PointerEventData eventData) { if (Tap()) isOn = !isOn; }
    }

    public partial class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public partial class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}

namespace TMPro
{
    using UnityEngine.Events;
    using UnityEngine.UI;

    public partial class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public partial class TextMeshProUGUI : TMP_Text { }

    public partial class TextMeshPro : TMP_Text { }

    public partial class TMP_InputField : Selectable
    {
        public partial class OnChangeEvent : UnityEvent<string> { }
        public partial class SubmitEvent : UnityEvent<string> { }
        private string _text = "";
        private OnChangeEvent _onValueChanged = new OnChangeEvent();
        private SubmitEvent _onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public SubmitEvent onEndEdit { get => _onEndEdit; set => _onEndEdit = value; }
        public int characterLimit { get; set; }

        public string text
        {
            get => _text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                _onValueChanged.Invoke(v);
            }
        }

        public void SubmitText() => _onEndEdit.Invoke(_text);
    }
}
