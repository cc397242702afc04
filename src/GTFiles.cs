using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using GameToolkit.Localization;

/// <summary>
/// File locations of the toolkit and loading of files that ship with the game.
/// </summary>
public static class GTFiles
{
    /// <summary>
    /// The folder the debug report files are written to; created when missing.
    /// </summary>
    public static string DebugReportFolder => GetFolder(Path.Combine(Application.persistentDataPath, "DebugReport"));

    /// <summary>
    /// The folder the recorded screens are written to, inside <see cref="DebugReportFolder"/>; created when missing.
    /// </summary>
    public static string DebugRecordingFolder => GetFolder(Path.Combine(DebugReportFolder, "Recording"));

    private static string GetFolder(string path)
    {
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Reads a text file from the StreamingAssets folder while the loading overlay shows loadingText. On Android
    /// the folder is inside the package, so it is read through a web request there.
    /// </summary>
    public static void LoadStreamingStringAsset(string file, LocalizedText loadingText, Action<IGTTaskResult<string>> onLoaded)
    {
        string path = Path.Combine(Application.streamingAssetsPath, file);
        UnityWebRequest request = null;

        var task = new GTTask<string>(loadingText, (thisTask, step) =>
        {
            if (GTSystem.IsAndroid)
            {
                if (step == 0)
                {
                    request = UnityWebRequest.Get(path);
                    request.SendWebRequest();
                    return;
                }

                if (!request.isDone) return;

                if (string.IsNullOrEmpty(request.error))
                    thisTask.SetSucceeded(request.downloadHandler.text);
                else
                    thisTask.SetFailed("Could not read " + path + ": " + request.error);
                request.Dispose();
                return;
            }

            string text;
            try
            {
                text = File.ReadAllText(path);
            }
            catch (Exception e)
            {
                thisTask.SetFailed("Could not read " + path + ": " + e.Message);
                return;
            }
            thisTask.SetSucceeded(text);
        });

        GTLoadingOverlay.ShowFullcoverLoading(task, result =>
        {
            if (result.Failed) Debug.LogWarning((result as GTTaskResult<string>)?.ErrorMessage);
            onLoaded?.Invoke((IGTTaskResult<string>)result);
        });
    }

    /// <summary>
    /// Opens the folder that holds the log file of the game.
    /// </summary>
    public static void OpenLogFileFolder()
    {
        string logFile = Application.consoleLogPath;
        GTSystem.OpenURL(string.IsNullOrEmpty(logFile) ? Application.persistentDataPath : Path.GetDirectoryName(logFile));
    }
}
