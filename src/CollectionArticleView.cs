/*
 * One tile in the collection grid. It shows a pet sprite for a breed and an evolution, and it
 * reports clicks to the collection root. It also tracks the lock and selection state that the root
 * reads when deciding whether a transfer can start. The root marks the tile through Select, and
 * IsEnabled feeds the transfer button check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionArticleView : MonoBehaviour
{
    public Image PetView;
    public Image BtnImage;
    public Sprite UnlockedImage;
    public GameObject Locker;
    public GameObject SelectedGO;

    public EvolutionType Evolution;
    [HideInInspector]
    public int Breed;

    private bool _selected;
    public bool IsEnabled { get; private set; }

    public void ChangePet(int breed, bool harness = false)
    {
        Breed = breed;
        // With harness set, the sprite ignores Evolution; otherwise Evolution is passed as its int
        // value.
        PetView.sprite = harness ? BetterPetSpriteUtils.EvolutionHarnessSprite(breed) : BetterPetSpriteUtils.EvolutionIsoSprite(breed, (int)Evolution);
    }

    public void OnClic()
    {
        if (_selected)
        {
            return;
        }

        CollectionRoot.Instance.SelectPet(this);
    }

    public void SetEnable(bool enable)
    {
        Locker.gameObject.SetActive(!enable);
        IsEnabled = enable;
    }

    public void SetUnlocked(bool unlocked)
    {
        Locker.gameObject.SetActive(!unlocked);
        if (unlocked)
        {
            BtnImage.sprite = UnlockedImage;
        }
        IsEnabled = !unlocked;
    }

    public void Select(bool select)
    {
        SelectedGO.SetActive(select);
        _selected = select;
    }

    public int GetGemPrice()
    {
        var settings = PetSettingsHandler.Instance.PetSettings;

        // Evolution 0 is priced at the harness cost, and any other evolution at the pet cost.
        return Evolution != 0 ? settings.PetTransferCost : settings.HarnessTransferCost;
    }
}
