using UnityEngine;

/// <summary>
/// Base of behaviours that are driven by animation commands (see GTAnimateRightClickable).
/// </summary>
public abstract class AnimationCommandReceiver : MonoBehaviour {
}
