/// <summary>
/// The outcome of an <see cref="IGTTask"/>.
/// </summary>
public interface IGTTaskResult
{
    bool Failed { get; }
}

/// <summary>
/// The outcome of an <see cref="IGTTask{T}"/>, with the data it produced when it succeeded.
/// </summary>
public interface IGTTaskResult<T> : IGTTaskResult
{
    T Result { get; }
}
