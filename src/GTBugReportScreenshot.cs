using System;

/// <summary>
/// A screenshot in a <see cref="GTBugReport"/>, with the time it was taken.
/// </summary>
[Serializable]
public class GTBugReportScreenshot
{
    public DateTime time;
    /// <summary>
    /// The image file, as base64
    /// </summary>
    public string image;

    public GTBugReportScreenshot(DateTime time, string image)
    {
        this.time = time;
        this.image = image;
    }
}
