// Stand-in for UnityEngine.UI (engine not available here): Graphic, Image, Text, Outline, RectMask2D; they hold their state, nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        internal RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }

        // The rect takes the sprite's pixel size, as the editor's "Set Native Size" does.
        public override void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            Rect r = m_Sprite.rect;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class Text : MaskableGraphic
    {
        const int k_FontSize = 14;              // the size a new Text has; no font is loaded here
        const float k_LineHeight = 1.15f;       // line height per font size unit of the default font
        static readonly Regex s_RichTag = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }

        // No glyphs here: a wide (CJK) character takes a full em, any other half an em, bold a tenth more;
        // rich-text tags take no room. Width is the longest line, height the line count.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in Plain().Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line) w += ch >= 0x2E80 ? 1f : 0.5f;
                    if (w > widest) widest = w;
                }
                float bold = m_FontStyle == FontStyle.Bold ? 1.1f : 1f;
                return widest * k_FontSize * bold;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Length == 0 ? 0f : Plain().Split('\n').Length * k_FontSize * k_LineHeight; }
        }

        string Plain() { return s_RichTag.Replace(m_Text, string.Empty); }
    }

    public class Outline : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { }
}
