// Stand-in for UnityEngine.Events (UnityAction as Il2Cpp delegate classes, UnityEvent) and
// UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, Slider, InputField) - the
// real engine is not available here. Nothing is drawn: the widgets hold their state, a click is
// onClick.Invoke(), and a Slider clamps, rounds and notifies as Unity's does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>Il2Cpp delegate class; a System.Action converts to it implicitly.</summary>
    public sealed class UnityAction : Il2CppSystem.MulticastDelegate
    {
        internal override Type ManagedType => typeof(System.Action);
        public void Invoke() => ((System.Action)Managed)?.Invoke();
        public static implicit operator UnityAction(System.Action a) => Wrap<UnityAction>(a);
    }

    public sealed class UnityAction<T0> : Il2CppSystem.MulticastDelegate
    {
        internal override Type ManagedType => typeof(System.Action<T0>);
        public void Invoke(T0 arg0) => ((System.Action<T0>)Managed)?.Invoke(arg0);
        public static implicit operator UnityAction<T0>(System.Action<T0> a) => Wrap<UnityAction<T0>>(a);
    }

    /// <summary>Listeners in insertion order; Object.Instantiate gives a clone its own copy of the list.</summary>
    public abstract class UnityEventBase : Il2CppSystem.Object
    {
        private List<Il2CppSystem.Delegate> listeners = new List<Il2CppSystem.Delegate>();

        protected void Add(Il2CppSystem.Delegate listener) { if (listener != null) lock (listeners) listeners.Add(listener); }

        protected Il2CppSystem.Delegate[] Snapshot() { lock (listeners) return listeners.ToArray(); }

        public void RemoveAllListeners() { lock (listeners) listeners.Clear(); }

        internal UnityEventBase CopyForClone()
        {
            var copy = (UnityEventBase)base.MemberwiseClone();
            lock (listeners) copy.listeners = new List<Il2CppSystem.Delegate>(listeners);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction l in Snapshot()) l.Invoke(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in Snapshot()) l.Invoke(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultGraphicMaterial;
        private Material materialValue;

        public virtual Color color { get; set; } = Color.white;

        /// <summary>The assigned material, or the shared default UI material when none is.</summary>
        public virtual Material material
        {
            get => materialValue ?? (defaultGraphicMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });
            set => materialValue = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public bool alignByGeometry { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
    }

    public struct ColorBlock
    {
        /// <summary>Unity's field name, exposed by Unhollower.</summary>
        public Color m_NormalColor;
        public static ColorBlock defaultColorBlock => new ColorBlock { m_NormalColor = Color.white };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private SliderEvent m_OnValueChanged = new SliderEvent();
        private float m_Value, m_MinValue, m_MaxValue = 1f;
        private bool m_WholeNumbers;

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public RectTransform handleRect { get; set; }

        /// <summary>Clamped to [minValue, maxValue], rounded when wholeNumbers; a change notifies onValueChanged.</summary>
        public float value { get => m_Value; set => Set(value); }

        public float minValue { get => m_MinValue; set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }

        private void Set(float input)
        {
            var newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) newValue = Mathf.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            m_OnValueChanged?.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
    }
}
