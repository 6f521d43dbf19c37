// Stand-in for TextMesh Pro: TMP_Text, the base of the TMP text components (text, colour, font and materials kept; no glyphs are laid out or drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// TMP_Text.SetText here takes only a string; the public class also has overloads that format
    /// numbers into the text, and this stub has none of them.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected bool m_enableWordWrapping = true;

        private Material m_fontMaterial;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                if (m_fontAsset == value) return;
                m_fontAsset = value;
                m_sharedMaterial = null;
                m_fontMaterial = null;
                SetAllDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                if (m_fontSize == value) return;
                m_fontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public bool enableWordWrapping
        {
            get { return m_enableWordWrapping; }
            set
            {
                if (m_enableWordWrapping == value) return;
                m_enableWordWrapping = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        /// <summary>The material shared with other texts; without one set, the font's own material.</summary>
        public virtual Material fontSharedMaterial
        {
            get
            {
                if (m_sharedMaterial != null) return m_sharedMaterial;
                return m_fontAsset != null ? m_fontAsset.material : null;
            }
            set
            {
                if (m_sharedMaterial == value) return;
                m_sharedMaterial = value;
                m_fontMaterial = null;
                SetMaterialDirty();
            }
        }

        /// <summary>A material of this text alone: made as a copy of the shared one on first use.</summary>
        public virtual Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    Material shared = fontSharedMaterial;
                    if (shared != null) m_fontMaterial = new Material(shared);
                }
                return m_fontMaterial;
            }
            set
            {
                if (m_fontMaterial == value) return;
                m_fontMaterial = value;
                SetMaterialDirty();
            }
        }

        public override Material material
        {
            get { return m_fontMaterial != null ? m_fontMaterial : fontSharedMaterial; }
            set { fontSharedMaterial = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        /// <summary>Text has no mesh here (no glyphs are laid out), so it stays empty.</summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
