// Stand-in for UnityEngine.UI.Selectable (Unity is not rebuilt here): the interactable state, including
// CanvasGroups above that switch interaction off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable && GroupsAllowInteraction();
		}

		private bool GroupsAllowInteraction()
		{
			Transform t = transform;
			while (t != null)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled) continue;
					if (!group.interactable) return false;
					if (group.ignoreParentGroups) return true;
				}
				t = t.parent;
			}
			return true;
		}
	}
}
