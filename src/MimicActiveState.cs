/*
 * Mirrors another object's active state: this GameObject is switched on or off whenever the
 * watched MimicableActiveState is enabled or disabled.
 */
using UnityEngine;

public class MimicActiveState : MonoBehaviour
{
    public MimicableActiveState stateToMimic;

    private void Awake()
    {
        stateToMimic.onEnable += OnOtherObjectEnabled;
        stateToMimic.onDisable += OnOtherObjectDisabled;
        // OnDisable never fires for an object that is already inactive, so the starting state is
        // copied here.
        if (!stateToMimic.gameObject.activeSelf)
        {
            OnOtherObjectDisabled();
        }
    }

    private void OnOtherObjectDisabled()
    {
        gameObject.SetActive(false);
    }

    private void OnOtherObjectEnabled()
    {
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        stateToMimic.onEnable -= OnOtherObjectEnabled;
        stateToMimic.onDisable -= OnOtherObjectDisabled;
    }
}
