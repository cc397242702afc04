// Stand-in for UnityEngine (Unity is not rebuilt here): Resolution, a screen size with its refresh rate.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}
}
