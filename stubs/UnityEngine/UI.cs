// Stand-in for Unity's UI (UnityEngine.UI) and UnityEvent (UnityEngine.Events).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();
        // Persistent calls set in a prefab (object, method name); Instantiate keeps them, remapped.
        internal readonly List<KeyValuePair<GameObject, string>> _persistent = new List<KeyValuePair<GameObject, string>>();

        public void AddListener(UnityAction call) => _calls.Add(call);

        internal void Invoke()
        {
            foreach (var p in _persistent.ToArray()) p.Key.SendMessage(p.Value);
            foreach (var call in _calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _calls.Add(call);

        internal void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Only the own flag counts here; Unity's IsInteractable is also false under a CanvasGroup
        /// that blocks interaction.
        /// </summary>
        internal bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here, since eventData is ignored; Unity's Button reacts only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        internal ToggleGroup group;
        private bool m_IsOn;

        // Setting a new value fires onValueChanged; within a group, switching on turns the others off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (group != null && group.IsActive() && IsActive())
                {
                    if (m_IsOn || !group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>
        /// As with Button, eventData is ignored, where Unity's Toggle reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    internal class ToggleGroup : UIBehaviour
    {
        private IEnumerable<Toggle> Toggles()
        {
            foreach (var c in Engine._components.ToArray())
                if (c is Toggle t && t.group == this && !t._destroyed) yield return t;
        }

        internal bool AnyTogglesOn()
        {
            foreach (var t in Toggles())
                if (t.isOn) return true;
            return false;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Toggles())
                if (t != toggle) t.isOn = false;
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        protected LayerMask m_BlockingMask = -1;
    }
}
