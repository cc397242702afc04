using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Runs tasks to completion while a loading overlay covers the whole screen, showing the description of the task.
/// The tasks are stepped every frame, also when no overlay is in the scene.
/// </summary>
public class GTLoadingOverlay : GTSingletonBehaviour<GTLoadingOverlay>
{
    [Header("References")]
    public GameObject fullcoverLoading;
    public TMP_Text descriptionText;

    private static readonly List<IGTTask> runningTasks = new List<IGTTask>();
    private static GTLoadingOverlay view;
    private static bool stepping;

    protected override void OnSingletonInitialize()
    {
        view = this;
        UpdateView();
    }

    private static bool IsLoading => runningTasks.Count > 0;

    /// <summary>
    /// Shows the loading overlay until the task is completed, then calls onCompleted with its result.
    /// </summary>
    public static void ShowFullcoverLoading(IGTTask task, Action<IGTTaskResult> onCompleted)
    {
        if (task == null)
        {
            Debug.LogError("No task to show the loading overlay for");
            return;
        }

        runningTasks.Add(task);
        task.AddOnCompletedListener(result =>
        {
            runningTasks.Remove(task);
            UpdateView();
            onCompleted?.Invoke(result);
        });

        // It may have been completed already
        if (!runningTasks.Contains(task)) return;

        if (!stepping)
        {
            stepping = true;
            GTRun.AddUpdateListener(StepTasks);
        }
        UpdateView();
    }

    private static void StepTasks()
    {
        IGTTask[] tasks = runningTasks.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            tasks[i].Update();
        }

        if (runningTasks.Count == 0)
        {
            stepping = false;
            GTRun.RemoveUpdateListener(StepTasks);
        }
    }

    private static void UpdateView()
    {
        if (view == null) return;

        if (view.fullcoverLoading != null) view.fullcoverLoading.SetActive(IsLoading);

        if (view.descriptionText != null)
        {
            var description = IsLoading ? runningTasks[0].GetDescription() : null;
            view.descriptionText.text = description != null ? description.Value : "";
        }
    }
}
