// Stand-in for UnityEngine.UI.Image (Unity is not rebuilt here): holds sprite and fill state.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// Kept within 0..1 as Unity does.
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		// Sizes the rect to the sprite's size.
		public void SetNativeSize()
		{
			if (m_Sprite == null) return;
			RectTransform rt = rectTransform;
			if (rt == null) return;
			rt.sizeDelta = m_Sprite.rect.size;
		}
	}
}
