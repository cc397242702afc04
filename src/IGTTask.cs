using System;
using GameToolkit.Localization;

/// <summary>
/// A piece of work that is stepped by calling <see cref="Update"/> until it is completed.
/// </summary>
public interface IGTTask
{
    LocalizedText GetDescription();
    void Update();
    bool IsCompleted();
    IGTTask AddOnCompletedListener(Action<IGTTaskResult> onCompleted);
}

/// <summary>
/// A task that produces data of type T.
/// </summary>
public interface IGTTask<T> : IGTTask
{
    IGTTask<T> AddOnCompletedListener(Action<IGTTaskResult<T>> onCompleted);
}
