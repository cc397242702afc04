/*
 * Holds the email and phone buttons; one call makes both non-interactable, and each can then be
 * re-enabled on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolsUI : GTSingletonBehaviour<ToolsUI>
{
    public Button emailButton;
    public Button phoneButton;

    protected override void OnSingletonInitialize()
    {
    }

    public void DisableInteractions()
    {
        emailButton.interactable = false;
        phoneButton.interactable = false;
    }

    public void EnableEmailButton()
    {
        emailButton.interactable = true;
    }

    public void EnablePhoneButton()
    {
        phoneButton.interactable = true;
    }
}
