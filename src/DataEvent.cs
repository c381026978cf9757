/// <summary>
/// An analytics event. DataAnalyzeManager sends its JSON form under the id EventId returns.
/// </summary>
public interface DataEvent
{
    int EventId();
}
