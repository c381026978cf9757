/*
 * Builds the news list from NewsManager and shows one article's details. Awake creates a row for
 * every article in manager order and displays the first, if any. Clicking a row displays it: the
 * previous highlight is cleared, the article is marked read both on the row and in the manager,
 * and the detail texts are filled from the manager's copy.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UiNewsController: MonoBehaviour
{
    public UiNewsArticle NewsPrefab;
    public Text Category;
    public Text Title;
    public Text Body;
    public RectTransform NewsList;

    private UiNewsArticle _selected;

    void Awake ()
    {
        var news = NewsManager.Instance.News ();        
        var uiArticles = news.Select (ToUiNewsArticles).ToList();
        
        if (uiArticles.Count > 0)
        {
            Display (uiArticles.First ());
        }
    }

    private UiNewsArticle ToUiNewsArticles (NewsArticle article)
    {
        var uiArticle = Instantiate (NewsPrefab, NewsList.transform);
        uiArticle.transform.localScale = Vector3.one;

        // A missing CMS id becomes 0, and Display later looks the article up by this id.
        uiArticle.ArticleId = article.Cms.Id ?? 0;
        uiArticle.Read = article.Read;
        uiArticle.Category.text = article.Cms.Category;
        uiArticle.Title.text = article.Cms.Name;
        uiArticle.Date.text = article.Cms.Date;
        // Clicking a row makes it the displayed article.
        uiArticle.OnClick = delegate{ Display(uiArticle);};
        uiArticle.BtnVisit.onClick.AddListener (delegate { Application.OpenURL (article.Cms.Url); });
        
        return uiArticle;
    }

    private void Display (UiNewsArticle uiarticle)
    {
        // _selected is null only before the first Display.
        if (_selected != null)
        {
            _selected.ImgSelected.gameObject.SetActive (false);
        }

        _selected = uiarticle;
        _selected.ImgSelected.gameObject.SetActive (true);
        _selected.Read = true;
        NewsManager.Instance.SetRead (_selected.ArticleId);
        // Details are read back from the manager by id rather than from the row, so the row only
        // needs to keep the id.
        var article = NewsManager.Instance.Get (_selected.ArticleId);

        Category.text = article.Cms.Category;
        Title.text = article.Cms.Name;
        // The baseline HTML is converted to rich text for the body.
        Body.text = RichText.FromHtml (article.Cms.Baseline);
    }
}
