/*
 * Buys the selected shop item with in-game currency. A click on BuyButton checks the user's funds
 * and shows a translated warning if they are short. Otherwise it runs OnExecuteBuy, which deducts
 * the price, adds one unit of the item, sends an analytics event, saves and refreshes the menu.
 * For prices not in real currency, a buy animation also plays. Subclasses set Item through Init
 * before the button is used.
 */
using System;
using System.Collections;
using Pelnerix.OMG;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using AudioManager = Pelnerix.OMG.Audio.AudioManager;

public abstract class BaseShopArticleSelected : MonoBehaviour
{
    public ShopArticleBuyAnimation BuyAnimPrefab;
    public Button BuyButton;
    [HideInInspector]public ItemInfo Item;

    public abstract void Init(ItemInfo info);

    private void Awake()
    {
        // The listener is added once per instance in Awake, so BuyButton must already be assigned
        // in the inspector.
        BuyButton.onClick.AddListener(ClickBuy);
    }

    private void ClickBuy()
    {
        if (!Item.UserHasEnoughMoney)
        {
            MoneyWarning();
            return;
        }

        if (Item.IsRealCurrencyPrice())
        {
            OnExecuteBuy();
        }
        else
        {
            OnExecuteBuy();
            StartCoroutine(PlayBuyAnim());
        }
    }

    protected virtual void OnExecuteBuy()
    {
        // A soft price is paid in Gold and any other price in Gems; the same Price value is
        // subtracted either way.
        if (Item.IsSoftPrice())
            User.Instance.Gold -= Item.Price;
        else
            User.Instance.Gems -= Item.Price;

        Inventory.Instance.AddItem(Item.ItemId, 1);

        SendDataEvent();
        SaveManager.Instance.SaveAccount();
        SaveManager.Instance.SavePet();
        
        // The menu list is sorted before JumpTo, so the jump uses the item's place in the new
        // order; if the jump throws, the error is only written to the console and the purchase
        // stays applied.
        Pet.Instance.InGameUiController.Menu.MenuList.Sort();
        try
        {
            Pet.Instance.InGameUiController.Menu.JumpTo(Item);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
    
    void SendDataEvent()
    {
        // The type check is exact, so a subclass of either pack type falls through to the generic
        // item event.
        if (typeof(KamasPackItemInfo) == Item.GetType())
            SendDataEventKamas(Item as KamasPackItemInfo);
        else if (typeof(GemsPackItemInfo) == Item.GetType())
            SendDataEventGems(Item as GemsPackItemInfo);
        else
            SendDataEventItem(Item);
    }

    static void SendDataEventKamas(KamasPackItemInfo item)
    {
        var dataManager = DataAnalyzeManager.Instance;
        var data = new BuyKamas
        {
            KamaQty = item.KamasQuantity,
            HardPrice = item.HardPrice
        };
        dataManager.Send(data);

    }

    static void SendDataEventGems(GemsPackItemInfo item)
    {
        var dataManager = DataAnalyzeManager.Instance;
        var data = new BuyGems()
        {
            GemsQty = item.GemsQuantity
        };
        dataManager.Send(data);
    }


    static void SendDataEventItem(ItemInfo item)
    {
        var dataManager = DataAnalyzeManager.Instance;
        var data = new BuyItem
        {
            ItemId = item.ItemId,
            SoftPrice = item.SoftPrice,
            HardPrice = item.HardPrice
        };
        dataManager.Send(data);
    }
    
    protected IEnumerator PlayBuyAnim()
    {
        AudioManager.Play("event:/GUI/GUI_Buy");
        // The animation is spawned as a child of this article in local space, then reset to unit
        // scale and moved onto the article's world position; it is destroyed after two seconds.
        var anim = Instantiate(BuyAnimPrefab, transform, false);
        anim.transform.localScale = Vector3.one;
        anim.transform.position = transform.position;
        anim.Initialise(Item);
        yield return new WaitForSeconds(2);
        Destroy(anim.gameObject);
    }

    static void MoneyWarning()
    {
        var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("NotEnoughMoneyWarning");
        msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
        msgBox.ScrollIn();
    }
}
