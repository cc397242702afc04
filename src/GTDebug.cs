/*
 * Collects diagnostic data while the game runs and packages it into a bug report that the player
 * can send from a feedback form. Unity log messages, network traffic passed in from outside, and
 * FPS spikes or slowdowns are stored as timestamped entries, each with the current screen and
 * cursor context. Coroutines keep a rolling set of history screenshots and a running frame-time
 * average. When a report is built, every data source is written as a plain file to the debug
 * folder, compressed into the report, and the report is handed to a GTBugReportSender on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using TMPro;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine.SceneManagement;
using GameToolkit.Localization;

public class GTDebug : GTSingletonBehaviour<GTDebug>
{
    #region settings
    [Header("Settings")]
    public float timePerScreenshot = 120f;
    public float timePerPing = 120f;
    /// <summary>
    /// Cooldown in seconds after a successful send before the reporter can be opened again.
    /// </summary>
    public float timePerReport = 120f;
    /// <summary>
    /// Most history screenshots kept on disk and in memory; LogScreenshot rotates the oldest out
    /// once this many exist.
    /// </summary>
    public int totalScreenshots = 3;

    #endregion settings

    [Header("Preferences")]
    public GTStringPreference lastEmailUsed;

    #region files

    /// <summary>
    /// Starts at float.MinValue, so adding timePerReport still gives a huge negative number and the
    /// first report is never blocked by the cooldown.
    /// </summary>
    private float lastReportTime = float.MinValue;

    [Space(10)]
    public string knowledgeFile = "knowledge.txt";
    public string preferencesFile = "preferences.txt";
    public string gameLogFile = "game-log.txt";
    public string completeReportFile = "complete-report.txt";
    /// <summary>
    /// Format string whose {0} is the slot index; history screenshots and recorded frames both use
    /// it.
    /// </summary>
    public string screenshotFile = "history-screenshot-{0}.png";
    public string reportScreenshotFile = "report-screenshot.png";

    public string communicationLogFile = "communication-log.txt";

    public string deviceFile = "device.txt";

    /// <summary>
    /// Every entry's logContents holds one of LogMessage, CommunicationSentLog,
    /// CommunicationReceivedLog or FPSLog.
    /// </summary>
    private List<BaseLog> gameLogs = new List<BaseLog>();
    private List<BaseLog> communicationLogs = new List<BaseLog>();

    /// <summary>
    /// Kept parallel to screenshotTimes: index i in both lists describes the same capture.
    /// </summary>
    private List<string> screenshotFiles = new List<string>();

    /// <summary>
    /// Base64 frame data kept parallel to recordingTimes and trimmed together with it.
    /// </summary>
    private List<string> recordingScreens = new List<string>();
    private List<DateTime> recordingTimes = new List<DateTime>();

    private List<DateTime> screenshotTimes = new List<DateTime>();

    #endregion

    #region localization

    [Header("Localization")]
    public GameToolkit.Localization.LocalizedText Title_Feedback;
    public GameToolkit.Localization.LocalizedText Description_Feedback;
    public GameToolkit.Localization.LocalizedText Label_EmailField;
    public GameToolkit.Localization.LocalizedText Label_FeedbackField;
    public GameToolkit.Localization.LocalizedText Label_AgreeToSendAllData;
    public GameToolkit.Localization.LocalizedText Label_SendFeedback;
    public GameToolkit.Localization.LocalizedText Label_TotalReportSize;

    public GameToolkit.Localization.LocalizedText Label_LookAtReportFiles;

    public GameToolkit.Localization.LocalizedText Label_ChatWithDevelopers;

    [Space(10)]
    public GameToolkit.Localization.LocalizedText Description_FailedSending;

    [Space(10)]
    public GameToolkit.Localization.LocalizedText Description_AlreadySentReportBefore;

    [Space(10)]
    public GameToolkit.Localization.LocalizedText Description_CantSendReportWithoutData;

    [Space(10)]
    public GameToolkit.Localization.LocalizedText Title_ThanksForReporting;
    public GameToolkit.Localization.LocalizedText Description_ThanksForReporting;
    #endregion

    #region properties
    /// <summary>
    /// True in the editor and in development builds; decides whether the full report is also
    /// written to disk and whether GTDebugOnlyBehaviour objects stay active.
    /// </summary>
    public static bool IsDebugMode => Application.isEditor || UnityEngine.Debug.isDebugBuild;

    private string FullDebugFolderPath => GTFiles.DebugReportFolder;

    #endregion

    #region debug
    [Header("Debug")]
    [Buttons(nameof(Dump), nameof(Dump), "Report", nameof(ShowProblemReporter))]
    public ButtonsContainer buttons;


    /// <summary>
    /// PreserveReferencesHandling.Objects adds $id/$ref markers for repeated objects, and loops are
    /// skipped rather than throwing; these settings are used only through ObjectToJSONObject, not
    /// for the log files.
    /// </summary>
    public JsonSerializerSettings jsonSerializerSettings;
    public JsonSerializer jsonSerializer;

    #endregion


    private GTBugReportSender bugReportSender;



    /// <summary>
    /// Builds the shared serializer before anything can call ObjectToJSONObject, then hooks Unity's
    /// log stream and starts the screenshot and FPS coroutines. The ping coroutine is not started
    /// here; it runs only if StartPingReporter is called.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        jsonSerializerSettings = new JsonSerializerSettings()
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented
        };

        jsonSerializer = JsonSerializer.Create(jsonSerializerSettings);

        Application.logMessageReceived += HandleLog;
        StartScreenshotLogger();
        StartFPSLogger();

        // If no sender is found here, SendReport still builds the report but never sends it.
        bugReportSender = GetComponent<GTBugReportSender>();
    }


    #region public methods

    // Stores the screenshot
    public void LogScreenshot()
    {
        // Rotation example with totalScreenshots = 3 and slots 0, 1, 2 filled: slot 0 is deleted,
        // 1 moves to 0 and 2 moves to 1. The last path is dropped because paths are named by
        // index, while the oldest time is dropped from the front. The new capture then goes into
        // slot 2.
        try
        {
            while (screenshotFiles.Count >= totalScreenshots)
            {
                File.Delete(Path.Combine(FullDebugFolderPath, string.Format(screenshotFile, 0)));
                for (int i = 0; i < screenshotFiles.Count - 1; i++)
                {
                    string origin = Path.Combine(FullDebugFolderPath, string.Format(screenshotFile, i + 1));
                    string destination = Path.Combine(FullDebugFolderPath, string.Format(screenshotFile, i));
                    File.Move(origin, destination);
                }

                screenshotFiles.RemoveAt(screenshotFiles.Count - 1);
                screenshotTimes.RemoveAt(0);
            }

            string file = Path.Combine(FullDebugFolderPath, string.Format(screenshotFile, screenshotFiles.Count));
            CaptureScreenshotBlob(file);
            screenshotFiles.Add(file);
            screenshotTimes.Add(DateTime.Now);
            Debug.Log("Logged screenshot!");
        }
        catch (Exception e)
        {
            // File errors are only logged, so one failed rotation does not stop the screenshot
            // coroutine.
            UnityEngine.Debug.LogException(e);
        }
    }

    public void LogReportScreenshot()
    {
        string file = Path.Combine(FullDebugFolderPath, reportScreenshotFile);
        // Overwrites the single report screenshot each time the reporter is opened.
        CaptureScreenshotBlob(file);
    }

    private void CaptureScreenshotBlob(string file)
    {
        // Unity writes this file later, at the end of the frame, so the file does not exist yet
        // when this call returns.
        ScreenCapture.CaptureScreenshot(file);
    }

    /// <summary>
    /// Returns the file's bytes as Base64, or null when the capture has not been written, so report
    /// screenshots can carry a null blob.
    /// </summary>
    private string GetScreenshotBlob(string file)
    {
        if (!File.Exists(file))
        {
            Debug.LogError("Could not find captured screenshot file... :(");
            return null;
        }

        return Convert.ToBase64String(File.ReadAllBytes(file));
    }

    private bool aboutToShowReporter = false;
    private bool showingReporter = false;

    /// <summary>
    /// Two guards apply: a pending open is ignored, and during the cooldown a notice shows the
    /// seconds left. Example: a report sent at 100 s with timePerReport 120 opened again at 150 s
    /// gives RoundToInt(220 - 150) = 70.
    /// </summary>
    public void ShowProblemReporter()
    {
        if (aboutToShowReporter) return;
        float now = Time.realtimeSinceStartup;
        if (lastReportTime + timePerReport > now)
        {
            var secondsLeft = Mathf.RoundToInt((lastReportTime + timePerReport) - now);
            GTPopup.MakeNotificationPopup(Description_AlreadySentReportBefore.Format(secondsLeft.ToString()), null).Show();
            return;
        }

        aboutToShowReporter = true;
        LogReportScreenshot();

        // The half-second delay gives the asynchronous capture time to reach disk before
        // GenerateReport reads it.
        GTRun.Delayed(0.5f, ShowProblemReporterAfterScreenshot);
    }

    /// <summary>
    /// The cancel callback and SendReport both clear showingReporter, which lets the history
    /// screenshot coroutine capture again.
    /// </summary>
    private void ShowProblemReporterAfterScreenshot()
    {
        aboutToShowReporter = false;
        showingReporter = true;
        var popup = GTPopup.MakePromptPopup(Title_Feedback, Description_Feedback, null, SendReport, () =>
        {
            showingReporter = false;
        });

        // generate report, to get the size
        var report = GenerateReport();

        // serialize the report, to get the total size
        var jsonReport = report.ToJson();

        // convert to string of bytes, get size in kb
        var totalSizeKB = GTPrimitiveExtenstion.ToNumberString(ASCIIEncoding.ASCII.GetByteCount(jsonReport) / 1024f, 1);

        // The keys "email", "feedback" and "agree" are the names SendReport reads back from the
        // form data.
        popup.formHelper.AddTextField(Label_EmailField, "email", null, 200);
        popup.formHelper.AddTextArea(Label_FeedbackField, "feedback", null, 150, 500);
        popup.formHelper.AddCheckbox(Label_AgreeToSendAllData, "agree", false);
        // The size comes from a throwaway report built above. Example: 51200 ASCII bytes / 1024 =
        // 50, formatted with one decimal place.
        popup.formHelper.AddPlainText(Label_TotalReportSize.Format(totalSizeKB));
        popup.OverrideSubmitButtonText(Label_SendFeedback);

        // show debug folder files
        popup.formHelper.AddCustomButton(Label_LookAtReportFiles, () =>
        {
            ShowReportFiles();
        });

        popup.Show();
    }


    /// <summary>
    /// Dump rewrites every data file first, so the folder the player opens shows current contents.
    /// </summary>
    private void ShowReportFiles()
    {
        Dump();
        GTSystem.OpenURL(FullDebugFolderPath);
    }

    /// <summary>
    /// Each GetAndWrite call writes its plain text to the debug folder and returns a compressed
    /// copy for the report.
    /// </summary>
    private GTBugReport GenerateReport(string email = "", string feedback = "")
    {
        var device = GetAndWriteDeviceJSON();
        var logs = GetAndWriteGameLogsJSON();
        var communication = GetAndWriteCommunicationLogsJSON();
        var preferences = GetAndWritePreferencesJSON();
        var screenshots = new List<GTBugReportScreenshot>();

        
        // build screenshots
        // report screenshot
        var reportScreenshotBlob = GetScreenshotBlob(Path.Combine(FullDebugFolderPath, reportScreenshotFile));
        // Stamped with the time of building, not the time of capture; its blob is null if the
        // capture file is missing.
        screenshots.Add(new GTBugReportScreenshot(DateTime.Now, reportScreenshotBlob));
        // screenshot list screenshots
        for (int i = 0; i < screenshotFiles.Count; i++)
        {
            var screenshot = GetScreenshotBlob(screenshotFiles[i]);
            // Relies on screenshotFiles and screenshotTimes having the same length and order.
            screenshots.Add(new GTBugReportScreenshot(screenshotTimes[i], screenshot));
        }

        // recorded screenshots
        for (int i = 0; i < recordingScreens.Count; i++)
        {
            screenshots.Add(new GTBugReportScreenshot(recordingTimes[i], recordingScreens[i]));
        }
        
        var report = new GTBugReport(email, feedback, device, logs, communication, screenshots, preferences, "", DateTime.Now);

        // The full uncompressed report goes to disk only in the editor or development builds.
        if (IsDebugMode)
            Write(completeReportFile, report.ToJson());

        return report;
    }

    /// <summary>
    /// The checkbox value arrives as a string, so it is compared with "False" from
    /// false.ToString().
    /// </summary>
    private void SendReport(GTForm.Data data)
    {
        showingReporter = false;

        if (data["agree"] == false.ToString())
        {
            GTPopup.MakeErrorPopup(Description_CantSendReportWithoutData, null).Show();
            return;
        }

        // The report is rebuilt with the form's email and feedback, so it includes any logs added
        // while the form was open.
        var report = GenerateReport(data["email"], data["feedback"]);

        if (bugReportSender)
            GTLoadingOverlay.ShowFullcoverLoading(bugReportSender.SendBugReport(report), OnReportSendResponse);
    }

    private void OnReportSendResponse(IGTTaskResult result)
    {
        // On failure the cooldown is not started and the folder path is shown, so the player can
        // find the written files.
        if (result.Failed)
        {
            GTPopup.MakeErrorPopup(Description_FailedSending.Format(FullDebugFolderPath), null).Show();
            return;
        }

        // Only a successful send starts the cooldown that ShowProblemReporter checks.
        lastReportTime = Time.realtimeSinceStartup;
        GTPopup.MakeNotificationPopup(Title_ThanksForReporting, Description_ThanksForReporting, null).Show();
    }

    /// <summary>
    /// Stamps each entry with wall-clock time, time since startup and the current FPS averages.
    /// Cursor and navigation singletons are queried only in play mode; screenName is null when no
    /// screen is current.
    /// </summary>
    private BaseLog CreateLogEntry()
    {
        var log = new BaseLog();
        log.time = DateTime.Now;
        log.realtimeSinceStartup = Time.realtimeSinceStartup;
        log.runningAverageTime = runningAverageTime;
        log.runningAverageFPS = runningAverageFPS;

        if (Application.isPlaying)
        {
            log.currentHoverObject = GTSingletonBehaviour<GTCursor>.I.GetCurrentObjectPath();
            log.lastInteractedObject = GTSingletonBehaviour<GTCursor>.I.GetLastInteractedObjectPath();
            log.lastInteractionSecondsAgo = Time.realtimeSinceStartup - GTSingletonBehaviour<GTCursor>.I.GetLastInteractionTime();
            log.screenName = GTSingletonBehaviour<GTNavigation>.I.GetCurrentScreen()?.name;
        }

        return log;
    }

    /// <summary>
    /// Registered with Application.logMessageReceived, so the debug messages logged in this class
    /// also end up in gameLogs.
    /// </summary>
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        var log = CreateLogEntry();
        log.logContents = new LogMessage()
        {
            logString = logString,
            stackTrace = (type == LogType.Exception || type == LogType.Error) ? stackTrace : "",
            type = type.ToString()
        };
        gameLogs.Add(log);
    }

    /// <summary>
    /// Values are stored as passed in; secret fields are masked only when the list is serialized
    /// into the log JSON.
    /// </summary>
    public void LogCommunicationSent(string method, string path, object body, object queryParams, object headerParams, object formParams, object fileParams, object pathParams, object contentType)
    {
        var log = CreateLogEntry();
        log.logContents = new CommunicationSentLog
        {
            method = method,
            path = path,
            body = body,
            queryParams = queryParams,
            headerParams = headerParams,
            formParams = formParams,
            fileParams = fileParams,
            pathParams = pathParams,
            contentType = contentType,
        };

        communicationLogs.Add(log);
    }

    /// <summary>
    /// Response details are stored unchanged alongside the request method and path.
    /// </summary>
    public void LogCommunicationReceived(string method, string path, bool IsSuccessful, string StatusCode, string ResponseStatus, string StatusDescription, object Content, object ErrorException, string ErrorMessage, object Headers)
    {
        var log = CreateLogEntry();
        log.logContents = new CommunicationReceivedLog
        {
            method = method,
            path = path,

            IsSuccessful = IsSuccessful,
            StatusCode = StatusCode,
            ResponseStatus = ResponseStatus,
            StatusDescription = StatusDescription,
            Content = Content,
            ErrorException = ErrorException,
            ErrorMessage = ErrorMessage,
            Headers = Headers,
        };

        communicationLogs.Add(log);
    }

    #endregion

    #region FPS

    /// <summary>
    /// Exponential moving average of unscaled frame time in seconds, updated every frame by
    /// FPSRunner.
    /// </summary>
    private float runningAverageTime;

    // expose for debugging
    [ReadOnly]
    public float runningAverageFPS;


    #endregion

    #region FPS

    private float lastLowFPSWarning;

    private void StartFPSLogger()
    {
        GTRun.Coroutine(FPSRunner());
    }

    /// <summary>
    /// The two-second wait lets start-up frames pass before seeding the average from one frame. The
    /// seed FPS uses a floor of 0.00001 s to avoid dividing by zero.
    /// </summary>
    IEnumerator FPSRunner()
    {
        yield return new WaitForSeconds(2);
        runningAverageTime = Time.unscaledDeltaTime;
        runningAverageFPS = 1f / Mathf.Max(0.00001f, runningAverageTime);
        // float.MinValue makes the first low-FPS check pass at once.
        lastLowFPSWarning = float.MinValue;

        while (true)
        {
            yield return null;

            // clamp the averages to the target frame rate
            var targetFPS = Application.targetFrameRate <= 0 ? 60 : Application.targetFrameRate;
            var targetFPSTime = 1f / targetFPS;
            runningAverageTime = Mathf.Max(targetFPSTime, runningAverageTime);
            runningAverageFPS = Mathf.Min(targetFPS, runningAverageFPS);

            var nowTime = Time.unscaledDeltaTime;
            // A spike is a frame longer than both 1.75 times the average and the average plus 20
            // ms. With an average of 0.0167 s the limit is max(0.029, 0.0367) = 0.0367 s, so a 40
            // ms frame is logged.
            if (nowTime > Mathf.Max(runningAverageTime * 1.75f, runningAverageTime + 0.02f))
            {
                LogFPS("FPSSpike", nowTime);
            }

            // how long are we taking?
            runningAverageTime = (runningAverageTime * 0.95f) + (nowTime * 0.05f);
            runningAverageFPS = 1f / Mathf.Max(0.00001f, runningAverageTime);

            // Both limits must hold. With a 60 target, 0.75 x 60 = 45, so the 30 FPS test decides;
            // with a 30 target, the average must fall below 22.5.
            if (runningAverageFPS < targetFPS * 0.75f)
            {
                // only warn if we slip below 30 FPS
                if (runningAverageFPS < 30)
                {
                    // we cant spam a million logs, so only log once every 30 seconds
                    if (lastLowFPSWarning < Time.realtimeSinceStartup - 30)
                    {
                        lastLowFPSWarning = Time.realtimeSinceStartup;
                        LogFPS("FPSLow", nowTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// FPS entries go into gameLogs, not a separate list, so they appear in order with Unity log
    /// messages.
    /// </summary>
    private void LogFPS(string tag, float frameTime)
    {
        var log = CreateLogEntry();
        log.logContents = new FPSLog()
        {
            frameTimeNow = frameTime,
            type = tag,
        };

        gameLogs.Add(log);
    }

    #endregion


    #region Recording

    /// <summary>
    /// Frames go to the recording folder, replacing any file already at that index, and are also
    /// kept in memory as Base64 for the next report.
    /// </summary>
    public void LogRecordedScreen(byte[] imageBytes)
    {

        string file = Path.Combine(GTFiles.DebugRecordingFolder, string.Format(screenshotFile, recordingScreens.Count));

        if (File.Exists(file))
            File.Delete(file);

        File.WriteAllBytes(file, imageBytes);

        recordingScreens.Add(Convert.ToBase64String(imageBytes));
        recordingTimes.Add(DateTime.Now);

        // keep only the last 1000 screenshots
        if (recordingScreens.Count > 1000)
        {
            recordingScreens.RemoveAt(0);
            recordingTimes.RemoveAt(0);
        }
    }
    #endregion

    #region Screenshot

    public void StartScreenshotLogger()
    {
        GTRun.Coroutine(screenshotLogger());
    }

    /// <summary>
    /// Runs forever on real time, so pausing with timeScale does not stop captures. Captures are
    /// skipped while the reporter is open, so the feedback form is not added to the history.
    /// </summary>
    private IEnumerator screenshotLogger()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(timePerScreenshot);
            if (showingReporter)
                continue;

            LogScreenshot();
        }
    }
    #endregion

    #region Ping

    public void StartPingReporter()
    {
        GTRun.Coroutine(pingReporter());
    }

    /// <summary>
    /// Polls the ping once per frame until it completes. The Debug.Log result flows through
    /// HandleLog into gameLogs, then the loop waits timePerPing seconds.
    /// </summary>
    IEnumerator pingReporter()
    {
        while (true)
        {
            Ping ping = new Ping("8.8.8.8");
            while (ping.isDone == false)
            {
                yield return null;
            }
            Debug.Log("PING = " + ping.time + " ms");
            yield return new WaitForSecondsRealtime(timePerPing);
        }
    }

    #endregion

    #region write

    /// <summary>
    /// Writes all four data files without building or sending a report.
    /// </summary>
    public void Dump()
    {
        GetAndWritePreferencesJSON();
        GetAndWriteDeviceJSON();
        GetAndWriteCommunicationLogsJSON();
        GetAndWriteGameLogsJSON();
    }

    public string GetAndWritePreferencesJSON()
    {
        var contents = GTPreferences.ToJSONString();
        Write(preferencesFile, contents);

        // The file gets readable text, while the caller gets the compressed form embedded in the
        // report.
        return GTCompression.CompressToString(contents);
    }

    public string GetAndWriteDeviceJSON()
    {
        var contents = GetDeviceJSONString();
        Write(deviceFile, contents);

        return GTCompression.CompressToString(contents);
    }

    public string GetAndWriteCommunicationLogsJSON()
    {
        var contents = GetCommunicationLogJSONString();
        Write(communicationLogFile, contents);

        return GTCompression.CompressToString(contents);
    }

    public string GetAndWriteGameLogsJSON()
    {
        var contents = GetGameLogJSONString();
        Write(gameLogFile, contents);

        return GTCompression.CompressToString(contents);
    }

    /// <summary>
    /// Uses JsonConvert defaults rather than jsonSerializerSettings, so no $id/$ref markers appear
    /// in the log files.
    /// </summary>
    private string GetGameLogJSONString()
    {
        return MaskSecretProperties(Newtonsoft.Json.JsonConvert.SerializeObject(gameLogs, Formatting.Indented));
    }

    private string GetCommunicationLogJSONString()
    {
        return MaskSecretProperties(Newtonsoft.Json.JsonConvert.SerializeObject(communicationLogs, Formatting.Indented));
    }


    /// <summary>
    /// Matching is case-sensitive and exact: each entry only matches a key written with exactly
    /// that spelling inside quotes.
    /// </summary>
    private static readonly List<string> PROPERTIES_TO_MASK = new List<string>(){
        "password",
        "licenceKey",
        "token",
        "sessionToken",
        "X-Token",
        "refreshToken",
        "authorizationCode"
    };

    /// <summary>
    /// Replaces the string value after each listed JSON key with *****. Example: "token": "abc"
    /// becomes "token": "*****". Only quoted values match, so a numeric or object value is left as
    /// it is. A null body yields "" rather than null.
    /// </summary>
    public static string MaskSecretProperties(string body)
    {
        if (body == null)
        {
            return "";
        }

        string finalBody = body;
        foreach (var property in PROPERTIES_TO_MASK)
        {
            finalBody = Regex.Replace(finalBody, "(\"" + property + "\"\\s*:\\s*)\"(.*?)\"", "$1\"*****\"");
        }

        return finalBody;
    }

    /// <summary>
    /// Strings are masked directly. Other objects are serialized, masked and parsed back, so the
    /// caller gets Newtonsoft JSON token objects rather than the original type.
    /// </summary>
    public static object MaskSecretPropertiesObject(object obj)
    {
        if (obj == null)
        {
            return null;
        }

        if (obj is string objString)
        {
            return MaskSecretProperties(objString);
        }

        var altered = MaskSecretProperties(JsonConvert.SerializeObject(obj));
        return JsonConvert.DeserializeObject(altered);
    }



    /// <summary>
    /// Deletes before writing so the file holds only the latest contents. Failures are logged, and
    /// that log entry itself passes through HandleLog.
    /// </summary>
    private void Write(string file, string content)
    {
        try
        {
            string finalPath = Path.Combine(FullDebugFolderPath, file);

            if (File.Exists(finalPath))
                File.Delete(finalPath);

            File.WriteAllText(finalPath, content);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return;
        }
    }

    #endregion


    /// <summary>
    /// Context captured for every kind of entry by CreateLogEntry.
    /// </summary>
    private class BaseLog
    {
        public System.DateTime time;
        public float realtimeSinceStartup;

        // moment logging
        public float runningAverageTime;
        public float runningAverageFPS;
        public string screenName;
        public string currentHoverObject;
        public string lastInteractedObject;
        public float lastInteractionSecondsAgo;

        public object logContents;
    }

    private class LogMessage
    {
        public string logString;
        public string stackTrace;
        public string type;
    }

    private class CommunicationSentLog
    {
        public string method;
        public string path;
        public object body;
        public object queryParams;
        public object headerParams;
        public object formParams;
        public object fileParams;
        public object pathParams;
        public object contentType;
    }

    private class CommunicationReceivedLog
    {
        public string method;
        public string path;

        public bool IsSuccessful;
        public string StatusCode;
        public string ResponseStatus;
        public string StatusDescription;
        public object Content;
        public object ErrorException;
        public string ErrorMessage;
        public object Headers;
    }

    [Serializable]
    private class FPSLog
    {
        public float frameTimeNow;
        public string type;
    }


    /// <summary>
    /// Reads the serializer from the singleton instance, so the instance must have run
    /// OnSingletonInitialize first.
    /// </summary>
    public static JObject ObjectToJSONObject(object obj)
    {
        return JObject.FromObject(obj, GTSingletonBehaviour<GTDebug>.I.jsonSerializer);
    }

    #region Device

    /// <summary>
    /// Enum values are stored as their names rather than numbers. Displays are listed with their
    /// rendering and system sizes, and the resolutions list and current resolution are converted
    /// with JObject.FromObject.
    /// </summary>
    private string GetDeviceJSONString()
    {
        JObject device = new JObject();
        device["supportsRawShadowDepthSampling"] = SystemInfo.supportsRawShadowDepthSampling;
        device["supportsMotionVectors"] = SystemInfo.supportsMotionVectors;
        device["supportsRenderToCubemap"] = SystemInfo.supportsRenderToCubemap;
        device["supportsImageEffects"] = SystemInfo.supportsImageEffects;
        device["supports3DTextures"] = SystemInfo.supports3DTextures;
        device["supports2DArrayTextures"] = SystemInfo.supports2DArrayTextures;
        device["supports3DRenderTextures"] = SystemInfo.supports3DRenderTextures;
        device["supportsCubemapArrayTextures"] = SystemInfo.supportsCubemapArrayTextures;
        device["copyTextureSupport"] = SystemInfo.copyTextureSupport.ToString();
        device["supportsComputeShaders"] = SystemInfo.supportsComputeShaders;
        device["supportsInstancing"] = SystemInfo.supportsInstancing;
        device["supportsHardwareQuadTopology"] = SystemInfo.supportsHardwareQuadTopology;
        device["supports32bitsIndexBuffer"] = SystemInfo.supports32bitsIndexBuffer;
        device["supportsSparseTextures"] = SystemInfo.supportsSparseTextures;
        device["supportedRenderTargetCount"] = SystemInfo.supportedRenderTargetCount;
        device["supportsMultisampledTextures"] = SystemInfo.supportsMultisampledTextures;
        device["supportsMultisampleAutoResolve"] = SystemInfo.supportsMultisampleAutoResolve;
        device["supportsTextureWrapMirrorOnce"] = SystemInfo.supportsTextureWrapMirrorOnce;
        device["usesReversedZBuffer"] = SystemInfo.usesReversedZBuffer;
        device["npotSupport"] = SystemInfo.npotSupport.ToString();
        device["maxTextureSize"] = SystemInfo.maxTextureSize;
        device["maxCubemapSize"] = SystemInfo.maxCubemapSize;
        device["supportsAsyncCompute"] = SystemInfo.supportsAsyncCompute;
        device["supportsAsyncGPUReadback"] = SystemInfo.supportsAsyncGPUReadback;
        device["supportsMipStreaming"] = SystemInfo.supportsMipStreaming;
        device["supportsShadows"] = SystemInfo.supportsShadows;
        device["graphicsMultiThreaded"] = SystemInfo.graphicsMultiThreaded;
        device["graphicsShaderLevel"] = SystemInfo.graphicsShaderLevel;
        device["graphicsDeviceVersion"] = SystemInfo.graphicsDeviceVersion;
        device["batteryLevel"] = SystemInfo.batteryLevel;
        device["batteryStatus"] = SystemInfo.batteryStatus.ToString();
        device["operatingSystem"] = SystemInfo.operatingSystem;
        device["operatingSystemFamily"] = SystemInfo.operatingSystemFamily.ToString();
        device["processorType"] = SystemInfo.processorType;
        device["processorFrequency"] = SystemInfo.processorFrequency;
        device["processorCount"] = SystemInfo.processorCount;
        device["systemMemorySize"] = SystemInfo.systemMemorySize;
        device["deviceUniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
        device["deviceModel"] = SystemInfo.deviceModel;
        device["supportsAccelerometer"] = SystemInfo.supportsAccelerometer;
        device["deviceName"] = SystemInfo.deviceName;
        device["supportsLocationService"] = SystemInfo.supportsLocationService;
        device["graphicsUVStartsAtTop"] = SystemInfo.graphicsUVStartsAtTop;
        device["graphicsDeviceType"] = SystemInfo.graphicsDeviceType.ToString();
        device["supportsGyroscope"] = SystemInfo.supportsGyroscope;
        device["graphicsDeviceID"] = SystemInfo.graphicsDeviceID;
        device["graphicsDeviceVendor"] = SystemInfo.graphicsDeviceVendor;
        device["graphicsDeviceVendorID"] = SystemInfo.graphicsDeviceVendorID;
        device["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
        device["deviceType"] = SystemInfo.deviceType.ToString();
        device["supportsAudio"] = SystemInfo.supportsAudio;
        device["supportsVibration"] = SystemInfo.supportsVibration;
        device["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;

        JArray displays = new JArray();
        for (int x = 0; x < Display.displays.Length; x++)
        {
            JObject display = new JObject();
            display["active"] = Display.displays[x].active;
            display["renderingHeight"] = Display.displays[x].renderingHeight;
            display["renderingWidth"] = Display.displays[x].renderingWidth;
            display["systemHeight"] = Display.displays[x].systemHeight;
            display["systemWidth"] = Display.displays[x].systemWidth;

            displays.Add(display);
        }
        device["Display"] = displays;


        JArray resolutions = new JArray();
        for (int x = 0; x < Screen.resolutions.Length; x++)
        {
            resolutions.Add(JObject.FromObject(Screen.resolutions[x]));
        }
        device["Resolutions"] = resolutions;
        device["currentResolution"] = JObject.FromObject(Screen.currentResolution);
        device["gameWindowWidth"] = Screen.width;
        device["gameWindowHeight"] = Screen.height;

        return device.ToString();
    }
    #endregion
}

/// <summary>
/// Lets objects marked for debugging switch themselves off in release builds.
/// </summary>
public class GTDebugOnlyBehaviour : MonoBehaviour
{
    private void OnEnable()
    {
        // Checked on each enable, so an object enabled later in a release build is switched off
        // again.
        if (!GTDebug.IsDebugMode)
            gameObject.SetActive(false);
    }
}
