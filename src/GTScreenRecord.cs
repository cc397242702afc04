using System.Collections;
using UnityEngine;

/// <summary>
/// Records the screen at moments that matter, e.g. clicks that change the page, into the debug report
/// (see <see cref="GTDebug.LogRecordedScreen"/>).
/// </summary>
public class GTScreenRecord : GTSingletonBehaviour<GTScreenRecord>
{
    private bool recordingThisFrame;

    protected override void OnSingletonInitialize() { }

    /// <summary>
    /// Records the screen once this frame has been drawn; asking more than once a frame records it once.
    /// </summary>
    public void RecordThisFrame()
    {
        if (recordingThisFrame) return;

        recordingThisFrame = true;
        StartCoroutine(RecordAtEndOfFrame());
    }

    private IEnumerator RecordAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        recordingThisFrame = false;

        Texture2D screen = ScreenCapture.CaptureScreenshotAsTexture();
        byte[] image = screen.EncodeToJPG();
        Destroy(screen);

        GTSingletonBehaviour<GTDebug>.I.LogRecordedScreen(image);
    }
}
