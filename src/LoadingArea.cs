/*
 * Empty marker; CursorManager shows the loading cursor while the pointer is over it.
 */
using UnityEngine;

public class LoadingArea : MonoBehaviour
{

}
