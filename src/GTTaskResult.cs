/*
 * An immutable task outcome whose properties are set once, through ForSuccess or ForFailure only,
 * as the constructor is private.
 */
using System.Collections.Generic;

public class GTTaskResult<T> : IGTTaskResult<T>
{
    public bool Failed { get; private set; }
    public T Result { get; private set; }
    public string ErrorMessage { get; private set; }
    public Dictionary<string, string> RequestContext { get; private set; }

    private GTTaskResult(bool failed, T result, string errorMessage, Dictionary<string, string> requestContext)
    {
        Failed = failed;
        Result = result;
        ErrorMessage = errorMessage;
        RequestContext = requestContext;
    }

    public static GTTaskResult<T> ForSuccess(T result, Dictionary<string, string> requestContext = null)
    {
        // A success carries a null ErrorMessage; RequestContext stays null when the caller passes
        // none.
        return new GTTaskResult<T>(false, result, null, requestContext);
    }

    public static GTTaskResult<T> ForFailure(string errorMessage, Dictionary<string, string> requestContext = null)
    {
        // A failure carries default(T) as Result, e.g. null or 0, so read Failed before Result.
        return new GTTaskResult<T>(true, default(T), errorMessage, requestContext);
    }
}
