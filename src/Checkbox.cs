/*
 * A component holding one interactable flag, set true by default.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour
{
    public bool interactable = true;
}
