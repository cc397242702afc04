// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity is not rebuilt here): nothing is drawn, so nothing is hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}
}
