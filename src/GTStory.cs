/*
 * Runs story scripts, which are ordered lists of pieces. Each piece is shown in a left, middle or
 * right display with its character, text, optional audio and an optional highlighted context
 * object. RunScript checks the script's run rules, opens the overlay on a deferred LateUpdate and
 * shows piece 0; Next, Previous and Restart move the index and RunPiece redraws. Completing the
 * last piece raises the script's run count, which is kept in a device preference and read by the
 * definitions' IsRunningAllowed. FinalizeAndReset clears the active state before it fires the end
 * callbacks, so a callback may start another script.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.Serialization;

public class GTStory : GTSingletonBehaviour<GTStory>
{
    /// <summary>
    /// The object kept in the preference, mapping script ids to how many times each script was
    /// completed.
    /// </summary>
    [Serializable]
    public class StoryProgress
    {
        public Dictionary<string, int> storyScriptIDToRunCount = new Dictionary<string, int>();
    }

    [Header("Preferences")]
    public GTSerializablePreference storyProgress;

    [Header("Juice")]
    public GTJuiceDefinition contextEffect;

    [Header("References")]
    public GTOverlayDefinition storyOverlayDefinition;

    public GTAnimationCategoryDefinition animationCategory;
    public GameObject nextIcon;
    public GameObject finishIcon;
    public Button playAudioButton;
    public GameObject noContextIndicator;
    public GameObject contextIndicator;

    public RectTransform contextPivot;

    public GTStoryPieceDisplay leftStoryPiece;
    public GTStoryPieceDisplay middleStoryPiece;
    public GTStoryPieceDisplay rightStoryPiece;

    /// <summary>
    /// Every change is followed by reassigning storyProgress.DeviceValue, which hands the updated
    /// object to the preference.
    /// </summary>
    private StoryProgress progress;

    private GTStoryScriptDefinition activeScript = null;
    private GTStoryPieceDefinition activePiece = null;
    private GTStoryPieceDefinition previousPiece = null;

    private GTAudioPlayback currentAudio = null;
    /// <summary>
    /// Index into activeScript.storyPieces; it only has meaning while activeScript is set.
    /// </summary>
    private int activeScriptPieceIndex = 0;
    private Action<bool> onFinished = null;

    private Canvas storyCanvas = null;

    private int GetRunCount(GTStoryScriptDefinition storyScript)
    {
        return progress.storyScriptIDToRunCount.GetOrDefault(storyScript.id);
    }

    private void IncreaseRunCount(GTStoryScriptDefinition storyScript)
    {
        int value = GetRunCount(storyScript);
        // For example, a stored count of 2 becomes 3.
        progress.storyScriptIDToRunCount.SetOrAdd(storyScript.id, value + 1);

        storyProgress.DeviceValue = progress;
    }

    protected override void OnSingletonInitialize()
    {
        storyCanvas = GetComponent<Canvas>();

        storyProgress.SetPreferenceType(typeof(StoryProgress));
        progress = (StoryProgress)storyProgress.DeviceValue;

        // With no stored value yet, it starts from an empty progress object and stores it straight
        // away.
        if (progress == null)
        {
            progress = new StoryProgress();
            storyProgress.DeviceValue = progress;
        }

        // The overlay close is deferred through GTRun.LateUpdate, so the GTNavigation singleton is
        // looked up only when that call runs.
        GTRun.LateUpdate(() => GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(storyOverlayDefinition, true));
    }

    public void ResetProgress()
    {
        progress = new StoryProgress();
        storyProgress.DeviceValue = progress;
    }

    /// <summary>
    /// Setting a count to 0 makes IsNeverTriggered true again, so a triggerOnlyOnce script may run
    /// again and scripts that need it as a prerequisite are blocked again.
    /// </summary>
    public void ResetProgressForScripts(params GTStoryScriptDefinition[] scripts)
    {
        for (int i = 0; i < scripts.Length; i++)
        {
            progress.storyScriptIDToRunCount.SetOrAdd(scripts[i].id, 0);
        }

        storyProgress.DeviceValue = progress;
    }

    public bool IsNeverTriggered(GTStoryScriptDefinition storyScript)
    {
        return GetRunCount(storyScript) == 0;
    }

    public bool IsTriggeredBefore(GTStoryScriptDefinition storyScript)
    {
        return GetRunCount(storyScript) != 0;
    }

    public bool IsActiveStoryPiece(GTStoryPieceDefinition storyPieceDefinition)
    {
        return activePiece == storyPieceDefinition;
    }

    public bool IsActiveStoryScript(GTStoryScriptDefinition storyScriptDefinition)
    {
        return activeScript == storyScriptDefinition;
    }

    public void Hide()
    {
        storyCanvas.enabled = false;
    }

    public void Show()
    {
        storyCanvas.enabled = true;
    }

    public void RunScript(GTStoryScriptDefinition storyScript, Action<bool> onFinished = null, bool force = false)
    {
        if (!force)
        {
            // Unless forced, a script is refused while another is active or when its own rules
            // fail, and the callback gets false at once.
            if (activeScript != null || !storyScript.IsRunningAllowed())
            {
                onFinished?.Invoke(false);
                return;
            }
        }

        // A forced run first ends any active script and reports false to that script's callback;
        // otherwise no script is active here and the call does nothing.
        FinalizeAndReset(false);

        // Only the overlay and its transition are deferred; the state below is set at once, so
        // IsActiveStoryScript is already true before the overlay shows.
        GTRun.LateUpdate(() =>
        {
            GTSingletonBehaviour<GTNavigation>.I.ShowOverlay(storyOverlayDefinition, true);
            GTAnimate.PlayTransitionIn(this, animationCategory);
        });

        activeScript = storyScript;
        activeScriptPieceIndex = 0;
        previousPiece = null;
        activePiece = null;
        this.onFinished = onFinished;

        // The script's onStart fires before the first piece's onStart.
        activeScript.onStart.Invoke();
        RunPiece();
    }

    private void RunPiece()
    {
        if (activeScript == null) return;

        // The previous piece's onEnd fires after activePiece has moved on, so IsActiveStoryPiece
        // is false for it in its own handlers; Restart from index 0 ends and restarts the same
        // piece.
        previousPiece = activePiece;
        activePiece = activeScript?.storyPieces.GetOrDefault(activeScriptPieceIndex);
        previousPiece?.onEnd.Invoke();

        if (activePiece != null)
        {
            // Events
            activePiece.onStart.Invoke();

            PlayAudio();
            HandleContext();
            HandleContextEffect();

            // Buttons
            bool hasNextPiece = HasNextPiece();
            nextIcon.SetActive(hasNextPiece);
            finishIcon.SetActive(!hasNextPiece);

            // Only the display for the piece's side is set up; the other two are hidden.
            switch (activePiece.side)
            {
                case GTStoryPieceSide.LEFT:
                    leftStoryPiece.SetupAndShow(activePiece);
                    middleStoryPiece.Hide();
                    rightStoryPiece.Hide();
                    break;

                case GTStoryPieceSide.MIDDLE:
                    leftStoryPiece.Hide();
                    middleStoryPiece.SetupAndShow(activePiece);
                    rightStoryPiece.Hide();
                    break;

                case GTStoryPieceSide.RIGHT:
                    leftStoryPiece.Hide();
                    middleStoryPiece.Hide();
                    rightStoryPiece.SetupAndShow(activePiece);
                    break;
            }
        }
        else
        {
            Debug.LogError("Script ended unexpectedly");
            // This path reports success to the callback but leaves the run count unchanged,
            // because only Next raises it.
            EndAnimated();
        }
    }

    /// <summary>
    /// Repeated every frame so the highlight pivot follows a context object that moves.
    /// </summary>
    private void LateUpdate()
    {
        HandleContext();
    }

    private void HandleContext()
    {
        if (activePiece == null) return;

        // The background shows only when there is no context object and the piece asks for it.
        noContextIndicator.SetActive(activePiece.context == null && activePiece.otherwiseShowBackground);
        contextIndicator.SetActive(activePiece.context != null);

        if (activePiece.context != null)
        {
            // GetComponentsInParent lists the context's own Canvas first and then its ancestors,
            // so the last entry is the topmost Canvas.
            Canvas parentCanvas = activePiece.context.GetComponentsInParent<Canvas>()?.Last();
            // Converts screen pixels into the story canvas's unscaled units; for example, a canvas
            // scaled by 0.5 gives a factor of 2.
            var scaleFactor = V3.one.Divide(storyCanvas.transform.localScale).ToVector2XY();

            if (parentCanvas != null && parentCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                // On an overlay canvas the context's position is already in screen space, so it is
                // copied directly.
                contextPivot.position = activePiece.context.transform.position;
            }
            else if (parentCanvas != null)
            {
                // Other canvas modes project the context through the game camera and then scale
                // the result into anchored units.
                contextPivot.anchoredPosition = RectTransformUtility
                    .WorldToScreenPoint(GTCamera.GetCameraComponent(), activePiece.context.transform.position)
                    .Times(scaleFactor);
            }
            else
            {
                // A context with no Canvas is a world object, so GTCamera maps it to the screen.
                contextPivot.anchoredPosition = GTCamera.WorldToScreen(activePiece.context.transform.position)
                    .Times(scaleFactor);
            }

            contextPivot.sizeDelta = activePiece.GetContextSize();
        }
    }

    private void HandleContextEffect()
    {
        if (activePiece == null) return;

        if (activePiece.context != null)
        {
            GTRun.NextFrame(() => contextEffect.Play(contextPivot));
        }
    }

    public bool HasNextPiece()
    {
        return activeScriptPieceIndex < activeScript.storyPieces.Count - 1;
    }

    public void Next()
    {
        if (activeScript == null) return;

        activeScriptPieceIndex++;

        // Moving past the last index counts as completing the script, so the run count goes up
        // before the story ends.
        if (activeScriptPieceIndex >= activeScript.storyPieces.Count)
        {
            // Story done
            IncreaseRunCount(activeScript);

            EndAnimated();
            return;
        }

        RunPiece();
    }

    public void Previous()
    {
        if (activeScript == null) return;

        // Stays on piece 0 rather than going below it.
        if (activeScriptPieceIndex <= 0) return;

        activeScriptPieceIndex--;

        RunPiece();
    }

    public void Restart()
    {
        activeScriptPieceIndex = 0;
        RunPiece();
    }

    public void PlayAudio()
    {
        // Stops the earlier piece's clip first; the play button stays disabled until the new
        // clip's finish listener runs OnAudioStop.
        currentAudio?.Stop();
        currentAudio = null;

        if (activePiece.audioClip != null)
        {
            playAudioButton.interactable = false;
            currentAudio = activePiece.audioClip.Play();
            currentAudio?.AddOnFinishedPlayingListener(OnAudioStop);
        }
    }

    private void OnAudioStop()
    {
        playAudioButton.interactable = true;
    }

    public void EndAnimated()
    {
        FinalizeAndReset();
        // activeScript is set here only if an end callback started another script, and in that
        // case the overlay stays open for that script.
        if (activeScript == null) StopAnimated();
    }

    public void EndInstant()
    {
        // Reports false to the callback and closes the overlay without the out transition.
        FinalizeAndReset(false);
        StopInstant();
    }

    private void FinalizeAndReset(bool success = true)
    {
        // Was aborted or already finished
        if (activeScript == null) return;

        currentAudio?.Stop();
        // Copied to locals because the fields are cleared before the callbacks run.
        GTStoryPieceDefinition endedPiece = activePiece;
        GTStoryScriptDefinition endedScript = activeScript;
        Action<bool> endedOnFinished = onFinished;

        // Reset before the callbacks, so that one of them may run the next script
        activeScript = null;
        previousPiece = null;
        activePiece = null;
        activeScriptPieceIndex = 0;

        // Fires the piece's onEnd, then the script's onEnd, then the caller's callback.
        endedPiece?.onEnd.Invoke();
        endedScript.onEnd.Invoke();
        endedOnFinished?.Invoke(success);
    }

    private void StopAnimated()
    {
        // The overlay closes only after the out transition has fully completed.
        GTAnimate.PlayTransitionOut(this, animationCategory).AddOnFullyCompletedListener(StopInstant);
    }

    private void StopInstant()
    {
        GTSingletonBehaviour<GTNavigation>.I.CloseOverlay(storyOverlayDefinition, true);
    }
}
