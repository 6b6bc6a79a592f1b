// Stand-in for UnityEngine.EventSystems: pointer handler interfaces, PointerEventData, EventSystem,
// and PointerEvents.Click, the host's way to deliver a tap to a UI object.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
                current = null;
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        /// <summary>
        /// Here pointerId is ignored and the check always hit-tests the current mouse position,
        /// whereas Unity checks the last raycast of the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var p = Input.mousePosition;
            return PointerEvents.Raycast(new Vector2(p.x, p.y)) != null;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is discarded here, whereas Unity keeps it to reach the current
        /// input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public GameObject pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public static class PointerEvents
    {
        // Presses and releases at screenPosition over target: each event goes to the nearest object,
        // from target up through its parents, that has an active handler for it (as the EventSystem does).
        public static void Click(GameObject target, Vector2 screenPosition)
        {
            var data = new PointerEventData(EventSystem.current) { position = screenPosition, pressPosition = screenPosition };
            var down = Find<IPointerDownHandler>(target);
            data.pointerPress = down;
            Send<IPointerDownHandler>(down, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(Find<IPointerUpHandler>(target), h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(Find<IPointerClickHandler>(target), h => h.OnPointerClick(data));
        }

        // The topmost raycast-target Graphic under a screen point, for screen-space overlay canvases
        // (screen and world coordinates coincide); parent CanvasGroups may block raycasts.
        public static GameObject Raycast(Vector2 screenPosition)
        {
            GameObject hit = null;
            int hitDepth = -1;
            foreach (var g in Object.FindObjectsOfType<UnityEngine.UI.Graphic>())
            {
                var rt = g.transform as RectTransform;
                if (rt == null || !g.raycastTarget || !g.isActiveAndEnabled || Blocked(rt))
                    continue;
                Vector3 local = rt.InverseTransformPoint(new Vector3(screenPosition.x, screenPosition.y, rt.position.z));
                Rect r = rt.rect;
                if (local.x < r.x || local.y < r.y || local.x > r.x + r.width || local.y > r.y + r.height)
                    continue;
                int depth = 0;
                for (var t = rt.parent; t != null; t = t.parent)
                    depth++;
                if (depth >= hitDepth)
                {
                    hit = g.gameObject;
                    hitDepth = depth;
                }
            }
            return hit;
        }

        private static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts)
                    return true;
            }
            return false;
        }

        private static GameObject Find<T>(GameObject go) where T : class
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<Component>())
                    if (c is T && Live(c))
                        return t.gameObject;
            return null;
        }

        private static void Send<T>(GameObject go, System.Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && Live(c))
                    call(h);
        }

        private static bool Live(Component c)
        {
            return c != null && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }
    }
}
