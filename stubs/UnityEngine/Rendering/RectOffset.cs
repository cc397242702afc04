// Stand-in for UnityEngine.RectOffset (Unity is not rebuilt here): padding in whole pixels.
namespace UnityEngine
{
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}
}
