/*
 * Raises onEnable and onDisable whenever Unity enables or disables this component.
 */
using System;
using UnityEngine;

public class MimicableActiveState : MonoBehaviour
{
    public Action onEnable;
    public Action onDisable;

    private void OnEnable()
    {
        onEnable?.Invoke();
    }

    private void OnDisable()
    {
        onDisable?.Invoke();
    }
}
