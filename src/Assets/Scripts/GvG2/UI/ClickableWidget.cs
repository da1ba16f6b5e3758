using UnityEngine;

namespace GvG2.UI
{
    /// <summary>
    /// Sets up a UIWidget as a button at runtime. It makes sure there is a BoxCollider sized to the
    /// widget, a UIEventTrigger and a UIButtonScale that shrinks the widget to 90% when pressed.
    /// Start runs the setup once and then removes this component. The same setup can be run from
    /// the Inspector context menu.
    /// </summary>
    public class ClickableWidget : MonoBehaviour
    {
        [SerializeField]
        private UIWidget widget_ = null;

        private void Start()
        {
            Execute();

            // Only this component is removed; the collider, trigger and scale it added stay on the
            // object.
            Destroy(this);
        }

        [ContextMenu("Execute")]
        private void Execute()
        {
            if (null == widget_)
            {
                // Falls back to a widget on the same object when none is assigned. If neither
                // exists, Execute does nothing.
                widget_ = GetComponent<UIWidget>();
            }

            if (null != widget_)
            {
                Initialize(widget_);
            }
        }

        private static void Initialize(UIWidget widget)
        {
            if (null == widget.GetComponent<BoxCollider>())
            {
                widget.gameObject.AddComponent<BoxCollider>();
            }
            // The collider is resized on every run, even when it already existed, so it matches
            // the widget's current size.
            widget.ResizeCollider();

            var trigger = widget.GetComponent<UIEventTrigger>();
            if (null == trigger)
            {
                trigger = widget.gameObject.AddComponent<UIEventTrigger>();
            }

            var button_scale = widget.GetComponent<UIButtonScale>();
            if (null == button_scale)
            {
                button_scale = widget.gameObject.AddComponent<UIButtonScale>();
            }
            // Hovering keeps the widget at normal size; only pressing scales it down.
            button_scale.hover = Vector3.one;
            button_scale.pressed = Vector3.one * 0.9f;
        }
    }
}
