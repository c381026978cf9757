/*
 * Shows the transfer side of the collection screen: the tiles of the current pet type, the harness
 * tile, four game buttons, and the selected pet with its price. Selecting a tile resets the game
 * buttons and shows the remaining transfer counts, read from the saved entries by breed, then
 * evolution key, then game id. It then selects game id 1. After a transfer it decrements that
 * count, saves, and plays a crossfade before asking the root to rebuild.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionShopPanel : MonoBehaviour
{
    public List<CollectionArticleView> CollectionArticles;
    public CollectionArticleView MontillierArticle;

    public CollectionGameView DofusButton;
    public CollectionGameView WakfuButton;
	public CollectionGameView DofusTouchButton;
    public CollectionGameView KrosmagaButton;

    public Image SelectedPetImage;
    public Image SelectedPetToImage;

    public Text TransferPrice;

    public void ChangePet(int PetID)
    {
        foreach(var article in CollectionArticles)
        {
            article.ChangePet(PetID);
        }
        MontillierArticle.ChangePet(PetID, true);
    }

    public void LockAllArticle()
    {
        MontillierArticle.SetEnable(false);
        foreach (var article in CollectionArticles)
        {
            article.SetEnable(false);
        }
    }

    public void SetArticleEnable(EvolutionType evoType, bool enable)
    {
        // The harness tile is enabled only when every regular tile ends up enabled; for example,
        // two of three unlocked leaves it locked.
        var allEnable = true;
        foreach (var article in CollectionArticles)
        {
            // The base evolution maps to -1, matching the key that SelectPet and the saved entries
            // use.
            var articleEvolution = article.Evolution <= 0 ? -1 : (int) article.Evolution;
            if (articleEvolution == (int)evoType)
            {
                article.SetEnable(enable);
            }
            allEnable = allEnable && article.IsEnabled;
        }
        MontillierArticle.SetEnable(allEnable);
    }

    public void OnArticleSelected(CollectionArticleView collectionArticleView)
    {
        var prevSelectedBreed = CollectionRoot.Instance.CurrentTransferData.BreedId;
        SelectedPetImage.sprite = collectionArticleView.PetView.sprite;
        var petColor = SelectedPetImage.color;
        petColor.a = 1f;
        SelectedPetImage.color = petColor;
        SelectedPetToImage.sprite = collectionArticleView.PetView.sprite;
        // The target image starts with the same sprite but fully transparent, ready for the
        // crossfade in OnTransfer.
        SelectedPetToImage.color = new Color(1f, 1f, 1f, 0f);
        TransferPrice.text = collectionArticleView.GetGemPrice().ToString();

        var enabled = collectionArticleView.IsEnabled;
        DofusButton.SetEnabled(enabled);
        WakfuButton.SetEnabled(enabled);
        DofusTouchButton.SetEnabled(enabled);
        KrosmagaButton.SetEnabled(enabled);
        // When this is reached through SelectPet, BreedId already holds the newly selected breed.
        // Breeds above 2 mark the id-17 game as coming soon, which keeps that button disabled.
        var evolve = prevSelectedBreed > 2;
        var isBase = collectionArticleView.Evolution == EvolutionType.None;
        DofusButton.SetSoon(false);
        WakfuButton.SetSoon(false);
        DofusTouchButton.SetSoon(false);
        KrosmagaButton.SetSoon(evolve);
        WakfuButton.Select(false);
        DofusButton.Select(false);
        DofusTouchButton.Select(false);
        KrosmagaButton.Select(false);
        TransferPrice.transform.parent.gameObject.SetActive(true);
        // The buttons were just deselected, so this asks the root to select game id 1.
        DofusButton.SelectDofus();

        // All counts are zeroed first; SetCount(0) disables a button, so a missing breed or
        // evolution key leaves every game disabled.
        DofusButton.SetCount(0);
        WakfuButton.SetCount(0);
        KrosmagaButton.SetCount(0);
        DofusTouchButton.SetCount(0);

        var entries = User.Instance.TransferSaveEntries;
        if (!entries.ContainsKey(collectionArticleView.Breed))
        {
            return;
        }

        var entry = entries[collectionArticleView.Breed];
        var gameEntryKey = collectionArticleView.Evolution <= 0 ? -1 : (int) collectionArticleView.Evolution;
        if (!entry.ContainsKey(gameEntryKey))
        {
            return;
        }

        var gameEntry = entry[gameEntryKey];
        DofusButton.SetCount(gameEntry.GameCounts[1]);
        WakfuButton.SetCount(gameEntry.GameCounts[3]);
        KrosmagaButton.SetCount(gameEntry.GameCounts[17]);
        DofusTouchButton.SetCount(gameEntry.GameCounts[18]);
    }

    public void OnTransfer(CollectionRoot.TransferData currentTransferData)
    {
        // Takes one transfer off the saved count for this breed, evolution key and game id.
        User.Instance.TransferSaveEntries[currentTransferData.BreedId][currentTransferData.EvolutionTypeId]
                .GameCounts[currentTransferData.GameId]--;
        SaveManager.Instance.SaveAccount();
        // Fades the source image out over one second while the target fades in after 0.2 s. The
        // dialog and the rebuild wait for the fade-in to finish.
        SelectedPetImage.DOFade(0f, 1f);
        SelectedPetToImage.DOFade(1f, 1f).SetDelay(0.2f).OnComplete(() =>
        {
            var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);

            messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("GIFT_SENT");
            messageBox.AddButton(UiMessageBoxController.Color.Green,
                TranslationBase.Instance.GetTranslationFor("OK"));
            messageBox.ScrollIn();

            // The breed id is passed as the type index, which rebuilds the tiles, the counts and
            // the transfer button.
            CollectionRoot.Instance.OnChangeType(currentTransferData.BreedId);
        });
    }
}
