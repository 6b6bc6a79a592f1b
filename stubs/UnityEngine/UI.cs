// Stand-in for UnityEngine.UI (Graphic, Image, Text, Button, Toggle, ToggleGroup, LayoutElement) and
// UnityEngine.RectTransformUtility: plain state; Button.Press() is the host's way to click a button.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Casts the screen point onto the rect's plane. No camera means a screen-space overlay
        // canvas, where screen and world coordinates coincide (the ray runs along +z).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            Vector3 direction = Vector3.forward;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                origin = ray.origin;
                direction = ray.direction;
            }
            else
            {
                // Without a camera the ray here starts 1 unit in front of the rect, so it reaches
                // the plane at any rect depth. Unity instead starts it at z = -100, so a rect
                // lying further back than that misses.
                origin.z = rect.position.z - 1f;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(normal, direction);
            if (Mathf.Abs(denom) < 1e-6f)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            float distance = Vector3.Dot(normal, rect.position - origin) / denom;
            worldPoint = origin + direction * distance;
            return distance >= 0f;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                if (rt != null)
                    return rt;
                rt = GetComponent<RectTransform>();
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        // Unset, it is the Graphic on the same object, as the editor would have assigned it.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        // Interactable, active, and no parent CanvasGroup has switched interaction off.
        public bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // Every CanvasGroup up the parent chain counts here, a disabled one included, and the
            // climb never stops early. Unity skips disabled groups and stops climbing at a group
            // that ignores parent groups.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }

        protected bool CanPress()
        {
            return this != null && isActiveAndEnabled && IsInteractable();
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        public void Press()
        {
            if (CanPress())
                m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null)
                    m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn)
                        m_Group.NotifyToggleOn(this);
                }
            }
        }

        private void OnEnable()
        {
            if (m_Group != null)
                m_Group.RegisterToggle(this);
        }

        private void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            // A group that forbids switching off keeps its last toggle on.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this))
                return;
            m_IsOn = value;
            if (value && m_Group != null)
                m_Group.NotifyToggleOn(this, sendCallback);
            if (sendCallback)
                onValueChanged.Invoke(value);
        }

        public void Press()
        {
            if (CanPress())
                isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => m_AllowSwitchOff;
            set => m_AllowSwitchOff = value;
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            return m_Toggles.Exists(t => t != toggle && t != null && t.isOn);
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Any toggle is accepted here, registered or not. Unity throws an ArgumentException
            // when the toggle is not part of the group.
            foreach (var other in m_Toggles.ToArray())
                if (other != toggle && other != null)
                    other.Set(false, sendCallback);
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private float m_PreferredHeight = -1f;

        public virtual float preferredHeight
        {
            get => m_PreferredHeight;
            set => m_PreferredHeight = value;
        }
    }
}
