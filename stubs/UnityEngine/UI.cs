// Stand-in for UnityEngine.UI's Graphic, Text and Image, written for this project: state only.
namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic {
        [SerializeField] private float m_FillAmount = 1f;

        /// <summary>How much of the image shows, kept within 0..1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
