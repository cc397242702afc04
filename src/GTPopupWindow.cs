using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Connects a popup with its corresponding <see cref="GTPopup.Setup"/>; instantiated by <see cref="GTPopup"/> using <see cref="GTPopup.popupWindowPrefab"/>
/// </summary>
public class GTPopupWindow : MonoBehaviour
{

    [Header("References")]
    public GTForm form;
    public Image typeIcon;

    private GTPopup.Setup popupSetup;

    /// <summary>
    /// Fills this window with the form and icon of the given setup and stretches it over its parent
    /// </summary>
    /// <param name="popupSetup">the setup corresponding with this window</param>
    public void Setup(GTPopup.Setup popupSetup)
    {
        this.popupSetup = popupSetup;

        form.SetupForm(popupSetup.formSetup);
        typeIcon.sprite = popupSetup.popupSystem.GetIcon(popupSetup.type);

        RectTransform rect = GetComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.anchoredPosition = Vector2.zero;
        rect.sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// background press callback for canvas (button) objects
    /// </summary>
    public void OnBackgroundPress()
    {
        popupSetup.PressCloseButton();
    }


    /// <summary>
    /// Closes the window by deleting this GameObject
    /// </summary>
    public void CloseWindow()
    {
        GTPool.removeCopy(this);
    }
}
