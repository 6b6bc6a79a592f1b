// Stand-in for TextMeshPro (TMPro): text components holding their string, colour and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public float fontSize
        {
            get => m_fontSize;
            set => m_fontSize = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
