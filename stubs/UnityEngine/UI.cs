// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEvent; not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { listeners.ToList().ForEach(call => call()); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool raycastTarget = true;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    // The content and the viewport are centred on each other; see RectTransform for the layout space.
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        public Vector2 normalizedPosition
        {
            get
            {
                float spare = content.rect.width - viewport.rect.width;
                float hiddenLeft = spare / 2 - content.anchoredPosition.x;
                if (spare <= 0)
                    return new Vector2(hiddenLeft > 0 ? 1 : 0, 0);
                return new Vector2(hiddenLeft / spare, 0);
            }
        }
    }

    // Places the active children left to right by sibling order and sizes the group to fit them.
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        void Update()
        {
            float x = 0;
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf).OfType<RectTransform>())
            {
                if (x > 0)
                    x += spacing;
                child.anchoredPosition = new Vector2(x + child.sizeDelta.x / 2, child.anchoredPosition.y);
                x += child.sizeDelta.x;
            }
            var group = (RectTransform)transform;
            group.sizeDelta = new Vector2(x, group.sizeDelta.y);
        }
    }
}
