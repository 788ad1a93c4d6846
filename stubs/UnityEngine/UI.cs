// A stand-in of the Unity engine API: events, the UI controls and the event system that takes the
// host's pointer to them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                Dispatch.Safely(() => call());
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                Dispatch.Safely(() => call(arg0));
            }
        }
    }

    internal static class Dispatch
    {
        // An exception from a handler is logged and the other handlers still run, as in the engine.
        public static void Safely(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the event system argument, while Unity's event data keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// Takes the host's pointer to the UI: it sends enter and exit to the handlers on the element
    /// under the pointer and its parents, and a left click on a Button invokes its onClick.
    /// </summary>
    public class EventSystem : Behaviour
    {
        private readonly List<GameObject> hovered = new List<GameObject>();
        private Button pressed;

        /// <summary>
        /// Each read searches the scene in this stub, while Unity keeps a static current system
        /// that is set as systems are enabled.
        /// </summary>
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        /// <summary>Every active graphic whose screen rectangle holds the point, topmost first.</summary>
        public static List<Graphic> GraphicsAt(Vector2 point, Transform under)
        {
            List<Graphic> all = new List<Graphic>();
            foreach (Graphic g in Host.InHierarchy<Graphic>())
            {
                if (g.enabled && g.raycastTarget && (under == null || g.transform.IsChildOf(under)) && g.rectTransform != null && g.rectTransform.ScreenRect.Contains(point))
                {
                    all.Add(g);
                }
            }
            all.Reverse();
            return all;
        }

        /// <summary>
        /// Unlike Unity, where input modules and raycasters send clicks to any click handler, this
        /// stub hit-tests every enabled raycast-target graphic with a RectTransform, whether or not
        /// a canvas or raycaster is present. It clicks only a Button found from the topmost graphic
        /// up through its parents, and only when the left button goes down and comes up on that
        /// same Button.
        /// </summary>
        private void Update()
        {
            Vector2 pointer = Input.mousePosition;
            List<Graphic> under = GraphicsAt(pointer, null);
            GameObject top = under.Count > 0 ? under[0].gameObject : null;
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = top != null ? top.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            PointerEventData data = new PointerEventData(this) { position = pointer };
            foreach (GameObject go in hovered.ToArray())
            {
                if (go != null && !chain.Contains(go))
                {
                    foreach (IPointerExitHandler handler in go.GetComponents<IPointerExitHandler>())
                    {
                        Dispatch.Safely(() => handler.OnPointerExit(data));
                    }
                }
            }
            foreach (GameObject go in chain)
            {
                if (!hovered.Contains(go))
                {
                    foreach (IPointerEnterHandler handler in go.GetComponents<IPointerEnterHandler>())
                    {
                        Dispatch.Safely(() => handler.OnPointerEnter(data));
                    }
                }
            }
            hovered.Clear();
            hovered.AddRange(chain);

            Button button = top != null ? top.GetComponentInParent<Button>() : null;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = button;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed != null && pressed == button && pressed.isActiveAndEnabled)
                {
                    pressed.onClick.Invoke();
                }
                pressed = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] private float sliderValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => sliderValue;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != sliderValue)
                {
                    sliderValue = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Toggle : Behaviour
    {
        [SerializeField] private bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] private int selected;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => selected;
            set
            {
                int clamped = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (clamped != selected)
                {
                    selected = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            foreach (Graphic g in EventSystem.GraphicsAt(eventData.position, transform))
            {
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
