/*
 * Empty marker; CursorManager shows the close cursor over interactable controls under it.
 */
using UnityEngine;

public class CloseArea : MonoBehaviour
{

}
