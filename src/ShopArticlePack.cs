/*
 * Displays one purchasable pack with its image, name and store price. The buy button is shown only
 * while the pack is selected, and the time left on the offer is counted down.
 */
using System;
using Pelnerix.Purchasing;
using Com.Pelnerix.Haapi.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class ShopArticlePack : MonoBehaviour
{
    public Image Image;
    public Text Name;
    public Text Price;

    public Text RemainingTime;

    public PelnerixIapButton BuyButton;

    [HideInInspector] public ShopArticle ShopArticle;
    [HideInInspector] public Product Product;
    private static int _currentSiblingIndex;
    /// <summary>
    /// Lifetime of the starter pack in seconds, counted from the user's creation date.
    /// </summary>
    public static int StarterDuration = 604800;


    private float _duration = 1.0f;

    private void Awake()
    {
        var button = GetComponent<SelectionButton>();
        button.OnSelect += () => { BuyButton.gameObject.SetActive(true); };
        button.OnDeSelect += () => { BuyButton.gameObject.SetActive(false); };
    }

    public void InitWith(ShopArticle article, Product product)
    {
        ShopArticle = article;
        BuyButton.Article = ShopArticle;

        Product = product;
        BuyButton.ProductId =  product.definition.id;

        Image.sprite = ShopPackManager.Instance.BigSprite(article.Key);
        Name.text = article.Name;
        Price.text = product.metadata.localizedPriceString;

        RemainingTime.text = string.Empty;
    }

    private void Update()
    {
        // Other packs count down to their end date, or give 0 without one, which leaves the text
        // empty. Example: a starter pack for a user created 100 seconds ago has StarterDuration -
        // 100 seconds left.
        double seconds = ShopArticle.Key != "com.pelnerix.dofuspets.starterpack" ? (ShopArticle.Enddate != null ? (ShopArticle.Enddate.Value - DateTime.Now).TotalSeconds : 0.0) : ShopArticlePack.StarterDuration - (int)(DateTime.Now - User.Instance.CreationDate).TotalSeconds;
if (seconds <= 0.0)
		{
			return;
		}
		this._duration -= Time.deltaTime;
		
		// _duration starts at 1, so the label is first filled about one second after the pack
		// appears and then refreshed roughly once per second.
		if (this._duration < 0f)
		{
			this._duration = 1f;
			TimeSpan target = TimeSpan.FromSeconds(seconds);
			this.RemainingTime.text = TranslationBase.Instance.GetTranslationFor("FormatedDayHourMinuteSecond", new object[]
			{
				target.Days,
				target.Hours,
				target.Minutes,
				target.Seconds
			});
			this.RemainingTime.transform.DOPunchScale(Vector3.one * 0.05f, 0.25f, 10, 1f);
		}
    }
}
