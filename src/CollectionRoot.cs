/*
 * Drives the collection screen. It picks a pet type, refreshes the ribbons and shop tiles from the
 * saved collection, tracks the selected pet tile and target game, and starts a paid or free
 * transfer through an API call. Selections accumulate in CurrentTransferData (breed, evolution key
 * and game id); LaunchTransfer reads it, and the shop panel decrements it on success. Tiles and
 * game buttons reach this class through the static Instance. A successful transfer ends by calling
 * OnChangeType again, which rebuilds the whole screen.
 */
using DG.Tweening;
using Pelnerix.OMG.Audio;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionRoot : MonoBehaviour
{
    [Header("Panel")]
    public CollectionShopPanel ShopPanel;

    [Header("View")]
    public List<CollectionRibbon> Ribbons;
    public CollectionPanelView View;

    [Header("Buttons")]
    public List<CollectionButton> Buttons;

    [Header("Top")]
    public GameObject TopParent;
    public Image TopIlu;
    public List<Sprite> IlluSprites;

    [Header("Panel")]
    public List<CollectionPanelControler> Panels;

    [Header("Transfer")]
    public RectTransform PetViewTransform;
    public Button TransferButton;

    public TransferData CurrentTransferData;

	/// <summary>
	/// Single live instance; a second instance destroys its own GameObject in Awake.
	/// </summary>
	public static CollectionRoot Instance;

    private CollectionArticleView _currentCollectionArticleView;
    private CollectionGameView _currentCollectionGameView;

    /// <summary>
    /// Set while a credit request is in flight, so repeated presses do not send a second request or
    /// charge twice.
    /// </summary>
    private bool _transferLaunched;

    public struct TransferData
    {
        public int EvolutionTypeId;
        public int BreedId;
        public long GameId;
    } 

	private void Awake()
	{
		if (Instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
	}

    private void OnEnable()
	{
        Panels[0].OnClic();
        // Clicks the type button indexed by the current pet's type id, so Buttons must be ordered
        // by type id.
        Buttons[GameHandler.Instance.PetDataController.PetType.Id].OnClic();
        GlobalInputManager.Instance.OnBack(() =>
        {
            QuitCollection();
        });
        PetGestures.Instance.Activate(false);
    }

    private void OnDisable()
    {
        PetGestures.Instance.Activate(true);
    }

	private void Update()
	{
	}

    public void OnChangeType(int petTypeIndex)
    {
        foreach(var ribbon in Ribbons)
        {
            ribbon.ChangeSprites(PetTypeManager.Instance.GetDrarovioType(petTypeIndex));
        }

        // Blackening the ribbons also locks every shop tile. The saved collection is reapplied
        // right after, so unlocks start from a fully locked state.
        SetRibbonToBlack();
        UnlockSavedCollection(petTypeIndex);

        foreach(var button in Buttons)
        {
            button.SetSelected(petTypeIndex == button.TypeIndex);
        }

        if (IlluSprites.Count > petTypeIndex)
        {
            TopIlu.sprite = IlluSprites[petTypeIndex];
        }
        ShopPanel.ChangePet(petTypeIndex);
        View.OnPetChange(petTypeIndex);
        // Selecting the first shop tile makes the panel show a tile of the new type.
        SelectPet(ShopPanel.CollectionArticles[0], true);
    }

    private void UnlockSavedCollection(int petTypeIndex)
    {
        if (!User.Instance.CollectionEvolutionEntries.ContainsKey(petTypeIndex))
        {
            return;
        }

        foreach (var entry in User.Instance.CollectionEvolutionEntries[petTypeIndex])
        {
            UnlockArticle((EvolutionType) entry.Evolution, (AgeType) entry.Age);
        }
    }

    public void UnlockArticle(EvolutionType evoType, AgeType age)
    {
        foreach (var ribbon in Ribbons)
        {
            if (ribbon.EvoType == evoType)
            {
                ribbon.SetEvolutionUnlocked(age, true);
            }
        }

        // Only the GARDEN age enables the matching shop tile; other ages only light up ribbons.
        if (age == AgeType.GARDEN)
        {
            ShopPanel.SetArticleEnable(evoType, true);
        }
    }

    public void SetRibbonToBlack()
    {
        foreach(var ribbon in Ribbons)
        {
            ribbon.SetBlack();
        }
        ShopPanel.LockAllArticle();
    }

    public void DisableAllPanel()
    {
        foreach(var panel in Panels)
        {
            panel.SetSelected(false);
        }
    }

    private void DisplayGemShop()
    {
        var shop = Instantiate(GameHandler.Instance.ShopPrefab);
        var order = this.GetComponentInParent<Canvas>().sortingOrder;
        // One above this screen's canvas, so the shop draws on top.
        shop.GetComponent<Canvas>().sortingOrder = order + 1;
        shop.MenuController.OpenMoney();
        shop.MenuController.MenuMoney.OpenGems();
    }

    public void LaunchTransfer()
    {
        // Nothing happens when the selected breed, evolution and game have no transfers left.
        if (User.Instance.TransferSaveEntries[CurrentTransferData.BreedId][CurrentTransferData.EvolutionTypeId]
                .GameCounts[CurrentTransferData.GameId] <= 0)
        {
            return;
        }

        var price = _currentCollectionArticleView.GetGemPrice();
        // If payment is due and gems are short, the gem shop opens instead and no request is sent.
        if (User.Instance.MustPayTransfer(CurrentTransferData) && User.Instance.Gems < price)
        {
            DisplayGemShop();
            return;
        }

        // The button is turned off before the in-flight check. It comes back through
        // UpdateTransferButtonStatus on error, or through OnChangeType after a successful
        // transfer's animation.
        TransferButton.interactable = false;

        if (_transferLaunched)
        {
            return;
        }
        _transferLaunched = true;

        if (User.Instance.MustPayTransfer(CurrentTransferData))
        {
            // Gems are taken before the request and given back in OnError.
            User.Instance.Gems -= price;
        }
        var loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);

        DofusPetsApi.Instance.GameActionCredit((int) CurrentTransferData.GameId, 
                CurrentTransferData.BreedId, CurrentTransferData.EvolutionTypeId)
            .OnSuccess(() =>
            {
                _transferLaunched = false;

                Destroy(loadingCanvas);

                Debug.Log($"PET unlocked : {CurrentTransferData.BreedId} / {CurrentTransferData.EvolutionTypeId}");
                // The shop panel decrements the saved count, saves, and rebuilds the screen.
                ShopPanel.OnTransfer(CurrentTransferData);
            })
            .OnError(e =>
            {
                User.Instance.Gems += price;

                _transferLaunched = false;

                Destroy(loadingCanvas);

                Debug.LogError(
                        $"Pet unlock error : {CurrentTransferData.BreedId} / {CurrentTransferData.EvolutionTypeId} - {e.Message}");
                var messageBox =  MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text =
                    $"{TranslationBase.Instance.GetTranslationFor("ActionError")} ({e.ErrorCode})";
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
                messageBox.ScrollIn();

                UpdateTransferButtonStatus();
            })
            .Call();
    }

    public void QuitCollection()
    {
        Destroy(gameObject);
    }

    public void SelectPet(CollectionArticleView collectionArticleView, bool force = false)
    {
        CurrentTransferData.BreedId = collectionArticleView.Breed;
        // The base evolution (0) maps to key -1, the same key the shop panel uses for saved
        // transfer entries.
        CurrentTransferData.EvolutionTypeId = collectionArticleView.Evolution != 0 ? (int) collectionArticleView.Evolution : -1;

        if (_currentCollectionArticleView != null)
        {
            _currentCollectionArticleView.Select(false);
        }
        _currentCollectionArticleView = collectionArticleView;
        // The panel resets the game buttons and reselects game id 1, which re-evaluates the
        // transfer button against the tile stored just above.
        ShopPanel.OnArticleSelected(collectionArticleView);
        _currentCollectionArticleView.Select(true);
    }

    public void SelectMiniGame(CollectionGameView collectionGameView, long gameId)
    {
        // The new button is marked before the old one is cleared; the inequality check keeps a
        // reselected button from being cleared.
        collectionGameView.Select(true);
        CurrentTransferData.GameId = gameId;

        bool mustPay = User.Instance.MustPayTransfer(CurrentTransferData);
        // The price label is shown only when this breed, evolution and game must be paid for.
        ShopPanel.TransferPrice.transform.parent.gameObject.SetActive(mustPay);

        if (_currentCollectionGameView != null && _currentCollectionGameView != collectionGameView)
        {
            _currentCollectionGameView.Select(false);
        }

        _currentCollectionGameView = collectionGameView;

        UpdateTransferButtonStatus();
    }

    private void UpdateTransferButtonStatus()
    {
        TransferButton.interactable = _currentCollectionArticleView != null && _currentCollectionArticleView.IsEnabled
            && _currentCollectionGameView != null && _currentCollectionGameView.IsEnabled;
    }
}
