/*
 * Tells GTPool when its game object is destroyed, through Unity's OnDestroy callback.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    void OnDestroy()
    {
        GTPool.notifyDestroying(this.gameObject);
    }
}
