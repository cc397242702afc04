using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// A Singleton to manage general settings for the game.
/// </summary>
public class GTGeneralSettings : GTSingletonBehaviour<GTGeneralSettings>
{
    #region Public Variables

    public bool showCursor = true;
    public bool runInBackground = true;
    public bool screenCanSleep;
    [Tooltip("When everything else is closed, should escape quit the game? Handled by GTCommands."), FormerlySerializedAs("quitOnEscape")]
    public bool quitOnLastEscape = true;
    public bool quitOnUnfocus; //Should the application quit when it is no longer focused (I.E. Another window is clicked).
    public bool exitingDeletesData;
    public bool exitingDeletesDataEditor;

    #endregion

    #region Public Debug Variables

    public bool pauseEditorOnP = true;
    public bool pageButtonsControlSpeed = true;
    public bool controlSpeedOnlyInEditor = true;
    public int targetFPS = 60;

    #endregion

    #region Functions

    protected override void OnSingletonInitialize()
    {

    }

    void Start()
    {
        SetScreenCanSleep(screenCanSleep);
        ShowCursor(showCursor);
        SetRunInBackground(runInBackground);

        // targetFPS is read only here, so changing it after Start does not change the frame rate.
        Application.targetFrameRate = targetFPS;
    }

    void OnApplicationQuit()
    {
        if (exitingDeletesData)
        {
            // Clears every PlayerPrefs key, not only the ones this class uses.
            PlayerPrefs.DeleteAll();
            Debug.LogWarning("Deleting all data!");
        }
    }

    private void OnApplicationFocus(bool focused)
    {
        // Only losing focus quits; regaining focus does nothing.
        if (quitOnUnfocus && !focused) //Application is starting to unfocus, quit the game.
        {
            GTSystem.Quit();
        }
    }

    void Update()
    {
        if (pauseEditorOnP && Input.GetKeyDown(KeyCode.P))
            Debug.Break();

        if (pageButtonsControlSpeed)
        {
            // With controlSpeedOnlyInEditor off, the speed keys also work in builds.
            if (!controlSpeedOnlyInEditor || Application.isEditor)
            {
                if (Input.GetKeyUp(KeyCode.PageDown))
                {
                    // Each press halves the scale, so 1 becomes 0.5, then 0.25; PageUp doubles it
                    // back and Home restores 1.
                    Time.timeScale /= 2f;
                    print("Timescale set to " + Time.timeScale);
                }

                if (Input.GetKeyUp(KeyCode.PageUp))
                {
                    Time.timeScale *= 2f;
                    print("Timescale set to " + Time.timeScale);
                }

                if (Input.GetKeyUp(KeyCode.Home))
                {
                    Time.timeScale = 1;
                    print("Timescale reset to " + Time.timeScale);
                }
            }
        }
    }

    public static void SetScreenCanSleep(bool screenCanSleep)
    {
        I.screenCanSleep = screenCanSleep;
        // SystemSetting leaves the timeout to the device; NeverSleep keeps the screen on.
        Screen.sleepTimeout = screenCanSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    public static void ShowCursor(bool showCursor)
    {
        // Without a GTCursor instance, neither the stored flag nor the cursor visibility changes.
        if (GTCursor.HasInstance)
        {
            I.showCursor = showCursor;
            Cursor.visible = showCursor;
        }
    }

    public static void SetRunInBackground(bool runInBackground)
    {
        I.runInBackground = runInBackground;
        Application.runInBackground = runInBackground;
    }

    #endregion
}
