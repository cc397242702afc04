using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// What a player reports about a problem, with the data that helps to find it (see <see cref="GTDebug"/>). The device,
/// logs, communication and preferences are compressed JSON (see <see cref="GTCompression"/>).
/// </summary>
[Serializable]
public class GTBugReport
{
    public string email;
    public string feedback;
    public string device;
    public string logs;
    public string communication;
    public List<GTBugReportScreenshot> screenshots;
    public string preferences;
    public string extra;
    public DateTime time;

    public GTBugReport(string email, string feedback, string device, string logs, string communication,
        List<GTBugReportScreenshot> screenshots, string preferences, string extra, DateTime time)
    {
        this.email = email;
        this.feedback = feedback;
        this.device = device;
        this.logs = logs;
        this.communication = communication;
        this.screenshots = screenshots;
        this.preferences = preferences;
        this.extra = extra;
        this.time = time;
    }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
}
