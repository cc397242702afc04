using UnityEngine;

/// <summary>
/// Shows a loading screen while navigating to a screen that takes a while to open.
/// </summary>
public class LoadingUI : GTSingletonBehaviour<LoadingUI>
{
    [Header("References")]
    public GameObject loadingScreen;

    protected override void OnSingletonInitialize()
    {
        loadingScreen.SetActive(false);
    }

    public void NavigateToScreen(GTScreenDefinition screen)
    {
        loadingScreen.SetActive(true);

        // Give the loading screen a frame to show before the navigation starts
        GTRun.NextFrame(() =>
        {
            GTNavigation.I.NavigateToScreen(screen, NavigationTriggerCause.FLOW);
            loadingScreen.SetActive(false);
        });
    }
}
