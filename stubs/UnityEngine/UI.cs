// Stand-in for the Unity engine's UI: UnityEvent, the UI controls, the event system's pointer raycasts and TextMeshProUGUI.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Persistent calls are set in the scene and copied by Instantiate; listeners are added at run time.</summary>
    public abstract class UnityEventBase
    {
        internal class PersistentCall { public Object target; public string method; public object argument; }
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Host-side: a call saved in the scene, to a public method of a component, with an optional fixed argument.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        internal UnityEventBase CopyWith(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, argument = p.argument }).ToList();
            return copy;
        }

        protected void InvokePersistent(object dynamicArgument, bool hasDynamic)
        {
            foreach (PersistentCall call in persistent.ToList())
            {
                if (!call.target) continue;
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == call.method && x.GetParameters().Length <= 1);
                ParameterInfo[] ps = m.GetParameters();
                object arg = call.argument ?? (hasDynamic ? dynamicArgument : null);
                object[] args = ps.Length == 0 ? null : new[] { ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Only persistent calls run: this stub has no AddListener, which Unity's
        /// UnityEvent&lt;T0&gt; has.
        /// </summary>
        public void Invoke(T0 arg0) { InvokePersistent(arg0, true); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public override Texture mainTexture { get { return texture; } }
        public void SetNativeSize() { if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    /// <summary>A click does nothing while the button is not interactable.</summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host-side: the player's click.</summary>
        public void Click() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public float minValue, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        private float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        private float h, v;
        /// <summary>
        /// Setting these only stores the clamped value; Unity's ScrollRect also moves the content.
        /// </summary>
        public float horizontalNormalizedPosition { get { return h; } set { h = Mathf.Clamp01(value); } }
        public float verticalNormalizedPosition { get { return v; } set { v = Mathf.Clamp01(value); } }
    }

    /// <summary>
    /// Empty here; Unity's CanvasGroup is a Behaviour with alpha, interactable and blocksRaycasts.
    /// </summary>
    public class CanvasGroup : Component { }

    public class Canvas : Behaviour { }

    public class LayoutElement : Behaviour
    {
        public float minWidth, minHeight;
    }

    /// <summary>
    /// Lays out nothing; Unity's layout group arranges its children.
    /// </summary>
    public class HorizontalLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position, delta;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            // Ignores pointerId, which Unity uses to choose the mouse or touch pointer.
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        /// <summary>Active graphics with raycastTarget under the point, topmost (last drawn) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Order follows the hierarchy only, with no Canvas sorting or CanvasGroup blocking as
            // in Unity's raycasters.
            IEnumerable<Transform> drawOrder = Engine.SceneObjects().Where(g => g.transform.parent == null).SelectMany(g => g.transform.Descendants());
            foreach (Transform t in drawOrder.Reverse())
            {
                UI.Graphic g = t.gameObject.GetComponent<UI.Graphic>();
                if (g != null && g.raycastTarget && g.isActiveAndEnabled && ((RectTransform)t).Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public UnityEngine.Material fontMaterial;
    }
}
