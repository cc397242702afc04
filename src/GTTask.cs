using System;
using System.Collections.Generic;
using GameToolkit.Localization;

/// <summary>
/// It uses a stepper that run in every update step until it's finished. The task is considered finished once
/// SetFailed or SetSucceeded has been called.
/// </summary>
public class GTTask<T> : IGTTask<T>
{
    public delegate void DoTaskStep(GTTask<T> thisTask, int step);

    private Action<IGTTaskResult<T>> onCompletedListeners;

    // The stepper is run in every update until the task is finished.
    private DoTaskStep stepper;

    public enum State
    {
        Waiting,
        Running,
        Succeeded,
        Failed
    }

    public LocalizedText Description { get; private set; } = null;
    public State CurrentState { get; private set; } = State.Waiting;
    public GTTaskResult<T> Result { get; private set; } = null;
    public string ErrorMessage { get; private set; } = null;
    public int Step { get; private set; } = 0;

    public Dictionary<string, string> requestContext;

    public GTTask(LocalizedText description, DoTaskStep stepper,
        Dictionary<string, string> requestContext = null, Action<IGTTaskResult> onCompleted = null)
    {
        Description = description;
        CurrentState = State.Waiting;

        this.stepper = stepper;

        this.requestContext = requestContext;

        if (onCompleted != null) AddOnCompletedListener(onCompleted);
    }

    public GTTask(LocalizedText description, DoTaskStep stepper, Dictionary<string, string> requestContext,
        Action<IGTTaskResult<T>> onCompleted) : this(description, stepper, requestContext,
        result => { onCompleted?.Invoke((IGTTaskResult<T>)result); })
    {
    }

    public LocalizedText GetDescription()
    {
        return Description;
    }

    public void Update()
    {
        // If it has been finished, do nothing.
        if (IsCompleted()) return;

        // If it was not finished, update the task state as being busy.
        CurrentState = State.Running;

        // Run until the task has been finished.
        stepper(this, Step++);
    }

    public IGTTask AddOnCompletedListener(Action<IGTTaskResult> onCompleted)
    {
        onCompletedListeners += onCompleted;

        if (IsCompleted()) onCompleted(Result);

        return this;
    }

    public IGTTask<T> AddOnCompletedListener(Action<IGTTaskResult<T>> onCompleted)
    {
        return (IGTTask<T>)AddOnCompletedListener((IGTTaskResult result) => onCompleted((IGTTaskResult<T>)result));
    }

    public void SetFailed(string message, string extraDetails = "")
    {
        CurrentState = State.Failed;
        ErrorMessage = message;
        Result = GTTaskResult<T>.ForFailure(message, requestContext);

        onCompletedListeners?.Invoke(Result);
    }

    public void SetSucceeded(T resultingData)
    {
        CurrentState = State.Succeeded;
        Result = GTTaskResult<T>.ForSuccess(resultingData, requestContext);

        onCompletedListeners?.Invoke(Result);
    }

    public bool IsCompleted()
    {
        return CurrentState == State.Failed || CurrentState == State.Succeeded;
    }

    public bool IsFailed()
    {
        return CurrentState == State.Failed;
    }

    public bool IsSucceeded()
    {
        return CurrentState == State.Succeeded;
    }
}
