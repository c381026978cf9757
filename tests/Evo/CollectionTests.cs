/*
 * Checks the collection screen against the evolutions the user has unlocked, and the transfer of
 * an evolution to a game. OpenCollection builds the screen inactive, sets each field as the prefab
 * would, lets Wire add blank children for the rest, then activates it and runs one frame. The
 * first test reads the ribbon colours, the completion text and which transfer articles are enabled
 * for the chosen breed. The second sends transfers through the screen's button and checks the
 * per-game counts, the gem price, the server's recorded actions and the save. Unlock stores
 * evolutions in User.Instance before the screen opens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CollectionTests : EvoScene
{
    /// <summary>
    /// There is one ribbon and one transfer article per type, in this order. The harness article
    /// uses EvolutionType.None and is kept apart from this list.
    /// </summary>
    private static readonly EvolutionType[] Evolutions =
        { EvolutionType.Normal, EvolutionType.Gorgeous, EvolutionType.Evil, EvolutionType.Dirty, EvolutionType.Fat, EvolutionType.Reflection };

    /// <summary>
    /// The collection screen: ribbons of each evolution, the completion view, a tab per breed, the
    /// transfer panel with an article per evolution (and the harness) and a button per game.
    /// </summary>
    private static CollectionRoot OpenCollection()
    {
        // The game handler, message boxes and pet clips come first, since the screen and the
        // transfer answers use them.
        MainSceneParts(0);
        var root = Inactive("Collection");
        var collection = root.AddComponent<CollectionRoot>();

        var shop = Child(root, "Transfer").AddComponent<CollectionShopPanel>();
        // The price text sits under a tag object, whose visibility shows whether a transfer costs
        // gems.
        shop.TransferPrice = Child(Child(shop.gameObject, "PriceTag"), "Price", typeof(Text)).GetComponent<Text>();
        shop.CollectionArticles = Evolutions.Select(type => Article(shop.gameObject, type)).ToList();
        shop.MontillierArticle = Article(shop.gameObject, EvolutionType.None);
        // The first button is the game that the transfer test reads as index 1 of the counts and
        // as game 1 in the server actions.
        shop.DofusButton = Wire(Child(shop.gameObject, "Game1").AddComponent<CollectionGameView>());
        shop.WakfuButton = Wire(Child(shop.gameObject, "Game3").AddComponent<CollectionGameView>());
        shop.DofusTouchButton = Wire(Child(shop.gameObject, "Game18").AddComponent<CollectionGameView>());
        shop.KrosmagaButton = Wire(Child(shop.gameObject, "Game17").AddComponent<CollectionGameView>());
        // The shop is wired after its fields are set, so only the fields still unset get blank
        // children.
        collection.ShopPanel = Wire(shop);

        collection.Ribbons = Evolutions.Select(type =>
        {
            var ribbon = Wire(Child(root, "Ribbon" + type).AddComponent<CollectionRibbon>());
            ribbon.EvoType = type;
            return ribbon;
        }).ToList();
        var view = Child(root, "Evolutions");
        collection.View = Wire(view.AddComponent<CollectionPanelView>());
        // Four breed tabs, indexes 0 to 3, the same breeds PetClips registers clips for.
        collection.Buttons = Enumerable.Range(0, 4).Select(i =>
        {
            var button = Wire(Child(root, "Breed" + i).AddComponent<CollectionButton>());
            button.TypeIndex = i;
            button.Root = collection;
            return button;
        }).ToList();
        var panel = Wire(Child(root, "EvolutionsTab").AddComponent<CollectionPanelControler>());
        panel.Root = collection;
        panel.PanelToActivate = view;
        collection.Panels = new List<CollectionPanelControler> { panel };
        collection.IlluSprites = new List<Sprite>();
        // The root is wired last, so the fields set above stay, and TransferButton only exists
        // after this call, which is why its listener is added next.
        Wire(collection);
        collection.TransferButton.onClick.AddListener(collection.LaunchTransfer);
        root.SetActive(true);
        // One frame runs after activation, so the screen shows the user's data before the test
        // reads it.
        FrameDriver.Step();
        return collection;
    }

    private static CollectionArticleView Article(GameObject parent, EvolutionType type)
    {
        var article = Wire(Child(parent, "Article" + type).AddComponent<CollectionArticleView>());
        article.Evolution = type;
        return article;
    }

    private static CollectionArticleView ArticleOf(CollectionRoot collection, EvolutionType type)
    {
        // Single throws if no article, or more than one, has this evolution.
        return collection.ShopPanel.CollectionArticles.Single(a => a.Evolution == type);
    }

    private static void Unlock(int breed, AgeType age, EvolutionType type)
    {
        User.Instance.UnlockEvolution(breed, (int)age, (int)type);
    }

    [Fact]
    public void ListsTheEvolutionsTheUserReachedForTheChosenBreed()
    {
        // Breed 0 reaches Gorgeous at all four ages and Dirty only as a child. Breed 1 reaches
        // Evil as a child.
        Unlock(0, AgeType.CHILD, EvolutionType.Gorgeous);
        Unlock(0, AgeType.ADULT, EvolutionType.Gorgeous);
        Unlock(0, AgeType.MATURE, EvolutionType.Gorgeous);
        Unlock(0, AgeType.GARDEN, EvolutionType.Gorgeous);
        Unlock(0, AgeType.CHILD, EvolutionType.Dirty);
        Unlock(1, AgeType.CHILD, EvolutionType.Evil);
        var collection = OpenCollection();

        var gorgeous = collection.Ribbons.Single(r => r.EvoType == EvolutionType.Gorgeous);
        // White marks an age reached, black one not reached.
        Assert.Equal(new[] { Color.white, Color.white, Color.white }, new[] { gorgeous.ChildImage.color, gorgeous.AdultImage.color, gorgeous.MatureImage.color });
        var dirty = collection.Ribbons.Single(r => r.EvoType == EvolutionType.Dirty);
        Assert.Equal(new[] { Color.white, Color.black, Color.black }, new[] { dirty.ChildImage.color, dirty.AdultImage.color, dirty.MatureImage.color });
        Assert.Equal(Color.black, collection.Ribbons.Single(r => r.EvoType == EvolutionType.Evil).ChildImage.color);
        // Six evolutions times child, adult and mature make 18. The garden unlock is not counted,
        // so breed 0 shows 3 Gorgeous plus 1 Dirty, "04".
        Assert.Equal("04/18", collection.View.CompletionText.text);
        // Only the evolution that reached the garden can be transferred; the harness needs all.
        Assert.Equal(new[] { EvolutionType.Gorgeous }, collection.ShopPanel.CollectionArticles.Where(a => a.IsEnabled).Select(a => a.Evolution));
        Assert.False(collection.ShopPanel.MontillierArticle.IsEnabled);

        // On breed 1 only Evil's child is reached, which gives "01/18". Nothing reached the garden
        // there, so no article is enabled.
        collection.Buttons[1].OnClic();
        Assert.Equal(Color.white, collection.Ribbons.Single(r => r.EvoType == EvolutionType.Evil).ChildImage.color);
        Assert.Equal(Color.black, gorgeous.ChildImage.color);
        Assert.Equal("01/18", collection.View.CompletionText.text);
        Assert.DoesNotContain(collection.ShopPanel.CollectionArticles, a => a.IsEnabled);
    }

    [Fact]
    public void TransfersToAGameAreFreeThenPaidInGemsUntilNoneIsLeft()
    {
        using var server = new EvoServer();
        Unlock(0, AgeType.GARDEN, EvolutionType.Gorgeous);
        // Worked case: with 2 transfers per game and 1 of them free, the first pass shows "x 2"
        // and no price tag, the second shows "x 1" with the tag, and one price comes off the 60
        // gems.
        User.Instance.Gems = 60;
        var collection = OpenCollection();
        var price = PetSettingsHandler.Instance.PetSettings.PetTransferCost;

        for (int transfer = 1; transfer <= User.MaxTransfersByGame; transfer++)
        {
            ArticleOf(collection, EvolutionType.Gorgeous).OnClic();
            // This is the count shown before this pass's transfer: the maximum on the first pass,
            // then one less on each later pass.
            var left = User.MaxTransfersByGame - transfer + 1;
            Assert.Equal("x " + left, collection.ShopPanel.DofusButton.CountText.text);
            Assert.Equal(transfer > User.FreeTransfersByGame, collection.ShopPanel.TransferPrice.transform.parent.gameObject.activeSelf);
            Assert.True(collection.TransferButton.interactable);

            collection.TransferButton.onClick.Invoke();
            // Server answers return on worker threads, so frames run until the number of sent-gift
            // boxes matches this pass's number.
            Assert.True(WaitFor(() => MessageBoxTexts().Count(t => t == TranslationBase.Instance.GetTranslationFor("GIFT_SENT")) == transfer));
            // Counts are indexed by breed, then evolution, then game id; the button's game is id
            // 1.
            Assert.Equal(left - 1, User.Instance.TransferSaveEntries[0][(int)EvolutionType.Gorgeous].GameCounts[1]);
            Assert.Equal(left - 1, LocalSaveManager.LoadAccount().TransferSaves[0].Games[(int)EvolutionType.Gorgeous].GamesCount[1]);
        }

        Assert.Equal(60 - price, User.Instance.Gems);
        Assert.Equal(2, server.Of(s => s.PetGameActions).Count(a => (int)a["game"] == 1 && (int)a["breed"] == 0 && (int)a["type"] == 2));
        // None left for this game: a transfer to it does nothing; the other games keep theirs.
        ArticleOf(collection, EvolutionType.Gorgeous).OnClic();
        Assert.Equal("x 0", collection.ShopPanel.DofusButton.CountText.text);
        Assert.False(collection.ShopPanel.DofusButton.IsEnabled);
        Assert.Equal("x 2", collection.ShopPanel.WakfuButton.CountText.text);
        collection.TransferButton.onClick.Invoke();
        // Frames run for one second whatever happens, giving any call the click might have sent
        // time to reach the server. The result is ignored.
        WaitFor(() => false, 1);
        Assert.Equal(60 - price, User.Instance.Gems);
        // The server still holds only the two actions from the loop.
        Assert.Equal(2, server.Of(s => s.PetGameActions).Count);
    }
}
