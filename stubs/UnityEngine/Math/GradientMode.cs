// Stand-in for UnityEngine (Unity is not rebuilt here): GradientMode, how a Gradient goes from key to key.
namespace UnityEngine
{
	public enum GradientMode
	{
		Blend = 0,
		Fixed = 1,
		PerceptualBlend = 2
	}
}
