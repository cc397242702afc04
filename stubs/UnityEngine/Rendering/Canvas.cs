// Stand-in for UnityEngine.Canvas (Unity is not rebuilt here): sorting and render settings as data; the frame loop
// calls ForceUpdateCanvases once a frame, which raises willRenderCanvases.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public sealed class Canvas : Behaviour
	{
		public delegate void WillRenderCanvases();

		public static event WillRenderCanvases willRenderCanvases;

		public static void ForceUpdateCanvases()
		{
			WillRenderCanvases handlers = willRenderCanvases;
			if (handlers != null) handlers();
		}

		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public float planeDistance { get; set; } = 100f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float m_Alpha = 1f;

		// Kept within 0..1 as Unity does.
		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
