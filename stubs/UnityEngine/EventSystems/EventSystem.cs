// Stand-in for UnityEngine.EventSystems.EventSystem (Unity is not rebuilt here): holds the selection; nothing is
// drawn, so raycasts find nothing and the pointer is never over UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		// The first enabled one, as in Unity.
		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
		}

		private GameObject selected;

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!systems.Contains(this)) systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}
	}
}
