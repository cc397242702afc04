// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity is not rebuilt here): nothing is drawn, so nothing is hit.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}
}
