// A plain stand-in of Unity's UI and event types (UnityEngine.UI, UnityEngine.Events): the members that
// the Hotfix scripts and the host's part use. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Unity's Selectable.Transition also has SpriteSwap and Animation; this stub keeps only
        /// None and ColorTint.
        /// </summary>
        public enum Transition
        {
            None,
            ColorTint,
        }
        public Transition transition = Transition.ColorTint;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        // 克隆体有自己的点击事件
        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    public class Toggle : Selectable
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction r_call) { m_listeners.Add(r_call); }
        public void RemoveAllListeners() { m_listeners.Clear(); }
        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }
}
