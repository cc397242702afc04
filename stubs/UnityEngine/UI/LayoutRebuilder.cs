// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity is not rebuilt here): nothing is laid out, so rebuilds do nothing.
namespace UnityEngine.UI
{
	public class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
