// Stand-in for the Unity engine (UnityEngine.UI.Text and friends): Text, TextAnchor, Font, UIVertex, TextGenerator (one quad per character plus one), TextGenerationSettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>A font placeholder; it has no glyphs.</summary>
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public TextAnchor textAnchor;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    /// <summary>
    /// Lays text out in cells of fontSize x fontSize, one line per '\n', no wrapping, each line aligned by textAnchor
    /// inside a rect of generationExtents around pivot. Every character gets a quad (4 verts, '\n' an empty one),
    /// followed by one empty end quad: (length + 1) * 4 verts.
    /// </summary>
    public class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        public IList<UIVertex> verts => m_Verts;

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear();
            str ??= string.Empty;
            float size = settings.fontSize, w = settings.generationExtents.x, h = settings.generationExtents.y;
            var anchor = UI.Text.GetTextAnchorPivot(settings.textAnchor);
            var lines = str.Split('\n');
            float xMin = -settings.pivot.x * w, yMin = -settings.pivot.y * h;
            var top = yMin + lines.Length * size + (h - lines.Length * size) * anchor.y;
            float x = xMin, y = top;
            for (var l = 0; l < lines.Length; l++)
            {
                if (l > 0) AddQuad(x, y - size, x, y - size);
                x = xMin + (w - lines[l].Length * size) * anchor.x;
                y = top - l * size;
                foreach (var _ in lines[l]) { AddQuad(x, y - size, x + size, y); x += size; }
            }
            AddQuad(x, y - size, x, y - size);
            return true;
        }

        void AddQuad(float x0, float y0, float x1, float y1)
        {
            foreach (var (x, y) in new[] { (x0, y1), (x1, y1), (x1, y0), (x0, y0) }) m_Verts.Add(new UIVertex { position = new Vector3(x, y) });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        static Font s_DefaultFont;

        // A Text set up in a scene always has a font; runtime-made ones get a shared placeholder.
        [SerializeField] Font m_Font = s_DefaultFont ??= new Font("Arial");
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] protected string m_Text = string.Empty;
        [NonSerialized] protected bool m_DisableFontTextureRebuiltCallback;
        TextGenerator m_TextCache;

        protected Text() { }

        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
            }
        }

        public Font font { get => m_Font; set { m_Font = value; SetVerticesDirty(); } }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); } }
        public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }
        public float pixelsPerUnit => 1f;

        /// <summary>fontSize times the longest line's length.</summary>
        public virtual float preferredWidth
        {
            get { var w = 0; foreach (var line in m_Text.Split('\n')) w = Math.Max(w, line.Length); return w * m_FontSize; }
        }

        /// <summary>fontSize times the number of lines (0 for no text).</summary>
        public virtual float preferredHeight => m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * m_FontSize;

        public TextGenerator cachedTextGenerator => m_TextCache ??= new TextGenerator();

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            fontSize = m_FontSize, textAnchor = m_Alignment,
            generationExtents = extents, pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
        };

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor) =>
            new Vector2((int)anchor % 3 * 0.5f, 1f - (int)anchor / 3 * 0.5f);
    }
}
