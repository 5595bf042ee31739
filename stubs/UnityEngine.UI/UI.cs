// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// selectables and buttons with click events, images, scroll views, a vertical layout group, sliders,
// the event system's selection with its OnSelect messages, and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        public GameObject selectedObject { get; set; }
    }

    /// <summary>Holds the current UI selection and tells the selected object's ISelectHandlers.</summary>
    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentSystem;
        GameObject selected;

        public static EventSystem current { get => currentSystem ? currentSystem : null; set => currentSystem = value; }
        public GameObject currentSelectedGameObject => selected ? selected : null;

        private void OnEnable() => currentSystem = this;

        /// <summary>
        /// Only the new object hears of the change: Unity also sends OnDeselect to the object that
        /// was selected before, and this stub sends nothing to it.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected) return;
            this.selected = selected;
            if (selected == null) return;
            foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
                handler.OnSelect(new BaseEventData(this) { selectedObject = selected });
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
    }
}

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Navigation navigation;

        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);

        /// <summary>What a pointer click or a submit does to this selectable.</summary>
        public virtual void Click() { }

        /// <summary>What a left or right move does while this is selected; false lets navigation move on.</summary>
        public virtual bool Move(float direction) => false;

        /// <summary>A click on the object: its first interactable selectable takes it, as the pointer does.</summary>
        public static bool PointerClick(GameObject target)
        {
            var selectable = target.GetComponents<Selectable>().FirstOrDefault(s => s.enabled && s.interactable);
            if (selectable == null || !target.activeInHierarchy) return false;
            try
            {
                selectable.Select();
                selectable.Click();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Exception in the click on {target.name}: {e}");
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public override void Click() => onClick.Invoke();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : Events.UnityEvent<float> { }

        public float minValue, maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        public override bool Move(float direction)
        {
            value += Math.Sign(direction) * (maxValue - minValue) * 0.1f;
            return true;
        }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    /// <summary>Shows its content through its own rect: 1 puts the content's top at the top, 0 its bottom at the bottom.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        float normalizedPosition = 1f;

        public float verticalNormalizedPosition
        {
            get => normalizedPosition;
            set => normalizedPosition = Mathf.Clamp(value, 0, 1);
        }

        private void LateUpdate()
        {
            float view = ((RectTransform)transform).sizeDelta.y, height = content.sizeDelta.y;
            float y = view / 2 - height / 2 + (1 - normalizedPosition) * Math.Max(0, height - view);
            content.localPosition = new Vector3(content.localPosition.x, y, content.localPosition.z);
        }
    }

    /// <summary>Places its active children one under another from its top, and sizes itself to them as a content size fitter would.</summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Children are stacked edge to edge with no padding or spacing, unlike Unity's vertical
        /// layout group, which has fields for both.
        /// </summary>
        private void LateUpdate()
        {
            var children = transform.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
            var rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, children.Sum(c => c.sizeDelta.y));
            float top = rect.sizeDelta.y / 2;
            foreach (RectTransform child in children)
            {
                child.localPosition = new Vector3(child.localPosition.x, top - child.sizeDelta.y / 2, child.localPosition.z);
                top -= child.sizeDelta.y;
            }
        }
    }
}
