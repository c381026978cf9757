/*
 * Same flow as ApiResultBuilder for requests with no result: the request runs on the worker
 * thread, then the parameterless success callback is passed through MainThread.Call.
 */
using System;
using IO.Swagger.Client;

public class ApiVoidBuilder : ApiBuilder
{
    public delegate void RequestAction();

    public delegate void SuccessAction();

    private readonly RequestAction _request;

    private SuccessAction _success;

    public ApiVoidBuilder(RequestAction request)
    {
        _request = request;
    }

    public ApiVoidBuilder OnSuccess(SuccessAction action)
    {
        _success = action;
        return this;
    }

    protected override void CallApi(object state)
    {
        try
        {
            DofusPetsApi.Instance.Connected = true;
            _request();
            if (_success != null)
            {
                MainThread.Call(OnSucces);
            }
        }
        catch (ApiException e)
        {
            ApiError(e);
        }
    }

    private void OnSucces()
    {
        try
        {
            _success();
        }
        catch (Exception e)
        {
            ApiError(new ApiException(700, "Exception thown on success call", e));
        }
    }
}
