using System;
using System.IO;
using UnityEngine;
using GameToolkit.Localization;

/// <summary>
/// Sends bug reports to the debug report folder (see <see cref="GTFiles.DebugReportFolder"/>), one JSON file a report,
/// for the player to hand over. Put it beside <see cref="GTDebug"/>.
/// </summary>
public class GTFileBugReportSender : GTBugReportSender
{
    public string reportFile = "bug-report-{0:yyyyMMdd-HHmmss}.json";

    [Header("Localization")]
    public LocalizedText Description_SendingReport;

    public override IGTTask SendBugReport(GTBugReport bugReport)
    {
        return new GTTask<string>(Description_SendingReport, (task, step) =>
        {
            string file = Path.Combine(GTFiles.DebugReportFolder, string.Format(reportFile, bugReport.time));
            try
            {
                File.WriteAllText(file, bugReport.ToJson());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                task.SetFailed(e.Message);
                return;
            }

            Debug.Log("Bug report written to " + file);
            task.SetSucceeded(file);
        });
    }
}
