/*
 * Abstract Unity component; each subclass defines how a bug report is sent, returning a task.
 */
using UnityEngine;

public abstract class GTBugReportSender : MonoBehaviour
{
    public abstract IGTTask SendBugReport(GTBugReport bugReport);
}
