// Stands in for the Unity engine: RectTransform, Canvas, immediate-mode GUI (draws nothing, styles
// keep what is set), the event system (the host says where the pointer is) and the UI controls,
// which keep their state and give it back. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_SizeDelta;

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // With the anchors together at the parent's centre, the anchored position is the local
        // position in the plane.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // The pivot is at the centre, so the rectangle is centred on the local origin.
        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x * 0.5f, -m_SizeDelta.y * 0.5f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1
    }

    public sealed class GUIStyleState
    {
        private Color m_TextColor = Color.black;

        public Color textColor
        {
            get { return m_TextColor; }
            set { m_TextColor = value; }
        }
    }

    public sealed class GUIStyle
    {
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private int m_FontSize;
        private readonly GUIStyleState m_Normal = new GUIStyleState();

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public GUIStyleState normal
        {
            get { return m_Normal; }
        }
    }

    // Immediate-mode GUI: nothing is drawn, no button is ever clicked and text fields keep their text.
    public class GUI
    {
        private static Color s_BackgroundColor = Color.white;

        public static Color backgroundColor
        {
            get { return s_BackgroundColor; }
            set { s_BackgroundColor = value; }
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        private Vector2 m_Delta;

        // Set by the host for a drag: how far the pointer moved since the last event.
        public Vector2 delta
        {
            get { return m_Delta; }
            set { m_Delta = value; }
        }
    }

    // The pointer is the host's: it says whether the pointer is over UI and what is selected.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        // The enabled EventSystem in the scene, the last one enabled.
        public static EventSystem current
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return Host.SelectedUI; }
        }

        public bool IsPointerOverGameObject()
        {
            return Host.PointerOverUI;
        }

        private void OnEnable()
        {
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        private void OnDisable()
        {
            s_Enabled.Remove(this);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // No material is set in the Inspector here: every graphic draws with the shared default.
        public virtual Material material
        {
            get
            {
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultMaterial;
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;
        private float m_LineSpacing = 1f;
        private bool m_ResizeTextForBestFit;
        private int m_ResizeTextMinSize = 10;
        private int m_ResizeTextMaxSize = 40;

        // As in Unity, a null text reads back as empty.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_ResizeTextForBestFit; }
            set { m_ResizeTextForBestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return m_ResizeTextMinSize; }
            set { m_ResizeTextMinSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_ResizeTextMaxSize; }
            set { m_ResizeTextMaxSize = value; }
        }

        // A plain estimate of the laid-out size: each character is half the font size wide, each
        // line 1.2 times the font size (times the line spacing) high; lines wider than the
        // rectangle wrap.
        internal float CharacterWidth
        {
            get { return m_FontSize * 0.5f; }
        }

        internal float PreferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * CharacterWidth;
            }
        }

        internal float PreferredHeight(float width)
        {
            int lines = 0;
            foreach (string line in m_Text.Split('\n'))
            {
                float lineWidth = line.Length * CharacterWidth;
                lines += width > 0f && lineWidth > width ? Mathf.CeilToInt(lineWidth / width) : 1;
            }
            return lines * m_FontSize * 1.2f * m_LineSpacing;
        }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text != null ? text.PreferredWidth : 0f;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text != null ? text.PreferredHeight(rect.sizeDelta.x) : 0f;
        }
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Slider : Selectable
    {
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        // Set in the Inspector (by the host here); the value stays between them.
        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    m_OnValueChanged.Invoke(clamped);
                }
            }
        }

        public class SliderEvent : UnityEngine.Events.UnityEvent<float>
        {
        }

        private SliderEvent m_OnValueChanged = new SliderEvent();

        // The handlers hooked to the slider in the Inspector (by the host here) hear each change.
        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }
    }

    public class Toggle : Selectable
    {
        private bool m_IsOn = true;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value != m_IsOn)
                {
                    m_IsOn = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }

        public class ToggleEvent : UnityEngine.Events.UnityEvent<bool>
        {
        }

        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        // The handlers hooked to the toggle in the Inspector (by the host here) hear each change.
        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                string text = value ?? "";
                if (text != m_Text)
                {
                    m_Text = text;
                    m_OnValueChanged.Invoke(text);
                }
            }
        }

        public class OnChangeEvent : UnityEngine.Events.UnityEvent<string>
        {
        }

        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        // The handlers hooked to the field in the Inspector (by the host here) hear each change.
        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }
    }

    public class Dropdown : Selectable
    {
        private int m_Value;

        public int value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
