/*
 * Builder for API requests that return a value: the request delegate runs on the worker thread
 * from ApiBuilder.Call, and its result is handed to the success callback through MainThread.Call.
 */
using System;
using IO.Swagger.Client;

public class ApiResultBuilder<T> : ApiBuilder
{
    public delegate T RequestAction();

    public delegate void SuccessAction(T result);

    private readonly RequestAction _request;

    private SuccessAction _success;

    public ApiResultBuilder(RequestAction request)
    {
        _request = request;
    }

    public ApiResultBuilder<T> OnSuccess(SuccessAction action)
    {
        _success = action;
        return this;
    }

    protected override void CallApi(object state)
    {
        try
        {
            // Marked connected before each attempt; ApiBuilder's timeout path clears the flag
            // again.
            DofusPetsApi.Instance.Connected = true;
            T result = _request();
            if (_success != null)
            {
                MainThread.Call(() => { OnSuccess(result); });
            }
        }
        catch (ApiException e)
        {
            ApiError(e);
        }
    }

    private void OnSuccess(T result)
    {
        try
        {
            _success(result);
        }
        catch (Exception e)
        {
            // Exceptions from the callback are wrapped as code 700 so they reach the error
            // callback via OnApiError.
            ApiError(new ApiException(700, "Exception thown on success call", e));
        }
    }
}
