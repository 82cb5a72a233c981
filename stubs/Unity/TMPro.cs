// Stand-in for the TextMeshPro package's TMPro namespace (not TextMeshPro): a plain stand-in in which
// TextMeshProUGUI is a UI Graphic holding its text; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        string m_text = string.Empty;

        public virtual string text
        {
            get => m_text;
            set
            {
                m_text = value ?? string.Empty;
                SetVerticesDirty();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
