// Stand-in for UnityEngine.UI layout (engine not available here): layout groups that stack their children when a rebuild is forced, ScrollRect, CanvasScaler and the fitters as components.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        internal abstract void Arrange();

        protected List<RectTransform> ActiveChildren()
        {
            var list = new List<RectTransform>();
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf && t is RectTransform rt) list.Add(rt);
            return list;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

        protected abstract bool Vertical { get; }

        // Children are stacked along the axis from the padded start, in sibling order, spacing apart.
        // A controlled size takes the child's preferred size (a Text's text) along the axis and the
        // group's inner size across it; positions follow the child alignment on the cross axis.
        internal override void Arrange()
        {
            var self = transform as RectTransform;
            if (self == null) return;
            Rect r = self.rect;
            float innerW = r.width - m_Padding.left - m_Padding.right;
            float innerH = r.height - m_Padding.top - m_Padding.bottom;
            int a = (int)m_ChildAlignment;
            float crossFrac = Vertical ? (a % 3) * 0.5f : 1f - (a / 3) * 0.5f;
            float cursor = 0f;
            foreach (var child in ActiveChildren())
            {
                Vector2 size = child.sizeDelta;
                var label = child.GetComponent<Text>();
                if (Vertical)
                {
                    if (m_ChildControlWidth) size.x = innerW;
                    if (m_ChildControlHeight && label != null) size.y = label.preferredHeight;
                }
                else
                {
                    if (m_ChildControlHeight) size.y = innerH;
                    if (m_ChildControlWidth && label != null) size.x = label.preferredWidth;
                }
                child.sizeDelta = size;
                Vector2 pv = child.pivot;
                float x, y;
                if (Vertical)
                {
                    x = r.x + m_Padding.left + (innerW - size.x) * crossFrac + size.x * pv.x;
                    y = (r.y + r.height) - m_Padding.top - cursor - size.y * (1f - pv.y);
                    cursor += size.y + m_Spacing;
                }
                else
                {
                    x = r.x + m_Padding.left + cursor + size.x * pv.x;
                    y = r.y + m_Padding.bottom + (innerH - size.y) * crossFrac + size.y * pv.y;
                    cursor += size.x + m_Spacing;
                }
                child.localPosition = new Vector3(x, y, child.localPosition.z);
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool Vertical { get { return true; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour { }

    public static class LayoutRebuilder
    {
        // Deepest groups first, so a group sees its children already laid out.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (Transform child in layoutRoot)
                if (child is RectTransform rt && child.gameObject.activeSelf) ForceRebuildLayoutImmediate(rt);
            foreach (var g in layoutRoot.GetComponents<LayoutGroup>())
                if (g.isActiveAndEnabled) g.Arrange();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] Scrollbar m_VerticalScrollbar;
        // On an object made from a placeholder prefab, the bar is its blank "Scrollbar Vertical" child, as the editor makes it.
        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar == null && gameObject.m_Placeholder)
                {
                    var go = transform.Find("Scrollbar Vertical").gameObject;
                    m_VerticalScrollbar = go.GetComponent<Scrollbar>() ?? go.AddComponent<Scrollbar>();
                }
                return m_VerticalScrollbar;
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_MatchWidthOrHeight;
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }
}
