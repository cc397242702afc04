// Stand-in for UnityEngine.EventSystems.EventSystem (Unity is not rebuilt here): nothing is drawn, so raycasts
// find what the scene's raycasters find (nothing, for the UI's own) and the pointer is never over UI.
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

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		// Asks every active raycaster, as Unity does (the UI's GraphicRaycaster hits nothing: nothing is drawn).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (var raycaster in Object.FindObjectsOfType<BaseRaycaster>())
			{
				if (raycaster.isActiveAndEnabled) raycaster.Raycast(eventData, raycastResults);
			}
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
