// Stand-in for TMPro.TMP_Text / TextMeshProUGUI (TextMesh Pro is not rebuilt here): holds text and its settings;
// nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected Vector4 m_margin = new Vector4(0, 0, 0, 0);
		[SerializeField] protected float m_characterSpacing = 0;
		[SerializeField] protected float m_wordSpacing = 0;
		[SerializeField] protected float m_lineSpacing = 0;
		[SerializeField] protected float m_paragraphSpacing = 0;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		// Left, top, right and bottom in x, y, z and w.
		public virtual Vector4 margin
		{
			get { return m_margin; }
			set { m_margin = value; }
		}

		public float characterSpacing
		{
			get { return m_characterSpacing; }
			set { m_characterSpacing = value; }
		}

		public float wordSpacing
		{
			get { return m_wordSpacing; }
			set { m_wordSpacing = value; }
		}

		public float lineSpacing
		{
			get { return m_lineSpacing; }
			set { m_lineSpacing = value; }
		}

		public float paragraphSpacing
		{
			get { return m_paragraphSpacing; }
			set { m_paragraphSpacing = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
