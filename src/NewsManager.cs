using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Haapi.Swagger.Api;
using UnityEngine;

/// <summary>
/// Class for storing news from Pelnerix API and unread state.
/// </summary>
public class NewsManager
{
    public static readonly NewsManager Instance = new NewsManager();

    /// <summary>
    /// Null until the first Refresh(). Get and SetRead dereference it directly; Unread returns 0
    /// and Clear does nothing while it is null.
    /// </summary>
    private List<NewsArticle> _news;

    public List<NewsArticle> News()
    {
        return _news;
    }

    public NewsArticle Get(long articleId)
    {
        return _news.Find(a => (a.Cms.Id ?? 0) == articleId);
    }

    public int Unread()
    {
        return _news?.Count(article => !article.Read) ?? 0;
    }

    public void SetRead(long articleId)
    {
        // The article must be present, because Get returns null when no id matches. The whole list
        // is saved on each call.
        Get(articleId).Read = true;
        LocalSaveManager.SaveNews(_news);
    }

    public void Refresh()
    {
        Debug.Log("Refresh news");
        // The local save is read only on the first refresh; later refreshes keep the in-memory
        // list.
        _news = _news ?? LocalSaveManager.LoadNews();
        PelnerixApi.Instance.CmsItemGet()
            .OnSuccess(result =>
            {
                // Read flags are captured before Clear() empties the list. The lazy Select below
                // runs during AddRange, after the clear. ToDictionary throws if two stored
                // articles share an id.
                var readArticles = _news.ToDictionary(a => a.Cms.Id, a => a.Read);
                var articles = result.Data.Select(cms => new NewsArticle
                {
                    Cms = cms,
                    Read = readArticles.ContainsKey(cms.Id ?? 0) && readArticles[cms.Id ?? 0]
                });
                // Articles absent from the new response are dropped along with their read state.
                Clear();
                _news.AddRange(articles);
                LocalSaveManager.SaveNews(_news);
            })
            .OnError(e => { Debug.LogWarning("Unable to load Pelnerix news : " + e.ErrorCode); })
            .Call();
    }

    public void Clear()
    {
        _news?.Clear();
    }
}
