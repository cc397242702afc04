// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity is not rebuilt here): nothing is laid out, so it only exists.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
	}
}
