using Com.Pelnerix.Haapi.Swagger.Model;

/// <summary>
/// A news article from the account API with its local read state.
/// </summary>
public class NewsArticle
{
    public CmsArticle Cms;
    public bool Read;
}
