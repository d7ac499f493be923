// Stand-in for the Unity engine: the UI widgets, their events and the pointer interfaces.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> calls = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => calls.Add(call);
        public void Invoke(T arg) { foreach (UnityAction<T> c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class RawImage : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor;
        public override string ToString() => "normal " + normalColor + ", highlighted " + highlightedColor;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
        public ColorBlock colors;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && interactable) onClick.Invoke();
        }
    }

    public class Toggle : MonoBehaviour
    {
        /// <summary>
        /// A plain field, unlike Unity, where setting isOn also raises onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => current;
            // Neither clamps the value nor checks whether it changed before raising the event,
            // unlike Unity, which clamps to its range and raises the event only on a change.
            set { current = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
    }
}

namespace UnityEngine.SceneManagement
{
    // Only for the scripts' using; the game has one scene.
    public static class SceneManager { }
}
