// Stand-in for UnityEngine.UI (Graphic, Text, Image, Selectable, Button, Toggle, ScrollRect): state only, nothing drawn; events are UnityEvents.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps UI state only and draws nothing; unlike Unity's Graphic, this one has no color,
    /// material or raycast target.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        [NonSerialized] private Sprite m_OverrideSprite;
        [field: SerializeField] public Sprite sprite { get; set; }

        // Null gives back the normal sprite.
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set => m_OverrideSprite = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public Graphic targetGraphic { get; set; }
    }

    /// <summary>
    /// Nothing here raises onClick, unlike Unity's Button, which invokes it on a pointer click or
    /// submit.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        // Setting a different value raises onValueChanged; setting the same value does nothing.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public RectTransform content { get; set; }
    }
}
