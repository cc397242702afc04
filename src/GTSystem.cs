using System.Globalization;
using UnityEngine;

/// <summary>
/// The platform the game runs on and what it offers.
/// </summary>
public static class GTSystem
{
    public static bool IsAndroid => Application.platform == RuntimePlatform.Android;
    public static bool IsIPhone => Application.platform == RuntimePlatform.IPhonePlayer;

    /// <summary>
    /// Opens a web address, or a file or folder path, with what the system uses for it.
    /// </summary>
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public static void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The largest resolution the display supports; the current one when the display names none.
    /// </summary>
    public static Resolution GetMaxResolution()
    {
        Resolution max = Screen.currentResolution;
        Resolution[] resolutions = Screen.resolutions;
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (i == 0 || resolutions[i].width * resolutions[i].height > max.width * max.height)
                max = resolutions[i];
        }

        return max;
    }

    /// <summary>
    /// The culture texts are formatted with.
    /// </summary>
    public static CultureInfo GetCulture()
    {
        return CultureInfo.CurrentCulture;
    }
}
