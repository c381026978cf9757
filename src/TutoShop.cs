using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The shop as the tutorial shows it: hidden by its canvas group until opened, with the one article
/// the player buys.
/// </summary>
public class TutoShop : MonoBehaviour
{
    public TutoArticle Article;

    public void Open()
    {
        GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        GetComponent<GraphicRaycaster>().enabled = true;
    }

    public void Close()
    {
        GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
        GetComponent<GraphicRaycaster>().enabled = false;
    }

    /// <summary>
    /// The first tap on the article buys it: it shows selected with its quantity, then onBuy runs.
    /// </summary>
    public void WaitBuyArticle(Action onBuy)
    {
        Article.SelectedObj.SetActive(false);
        Article.QtyObj.SetActive(false);

        UnityAction listener = null;
        listener = () =>
        {
            Article.Btn.onClick.RemoveListener(listener);
            Article.SelectedObj.SetActive(true);
            Article.QtyObj.SetActive(true);
            onBuy();
        };
        Article.Btn.onClick.AddListener(listener);
    }
}
