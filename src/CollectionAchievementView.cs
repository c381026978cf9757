/*
 * Grants a finished achievement's reward when the player collects it: marks it collected in
 * AchievementManager, plays a gift-opening effect, asks the owning panel to restyle this entry,
 * credits gems, gold, tokens or an item, and then saves the account. The panel fills data and
 * Panel after it instantiates the entry, so both must be set before CollectReward runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionAchievementView : MonoBehaviour {
    public Text RewardName;
    public Image RewardSprite;

    public AchievementView achievmentView;

    [HideInInspector]
    public AchievementData data;
    [HideInInspector]
    public CollectionAchievmentPanel Panel;

    [Header("Gift")]
    public GameObject Cadeau;
    public GameObject OpenFX;

    public Text AchievementIndex;

    [Header("Sprites")]
    public Sprite GemSprite;
    public Sprite KamaSprite;
    public Sprite TokenSprite;

    [Header("Colors")]
    public Image BGColored;
    public Image BGItemColored;
    public Color BGCompleteColor;

    public void CollectReward()
    {
        AchievementManager.Instance.CollectAchievement(data.Id);
        Instantiate(OpenFX, Cadeau.transform.position, Quaternion.identity);
        Panel.SetViewState(this);

        int rewardValue = data.RewardValue;
        switch (data.RewardType)
        {
            case AchievementRewardType.GEMS:
                User.Instance.Gems = User.Instance.Gems + rewardValue;
                break;
            case AchievementRewardType.KAMAS:
                User.Instance.Gold = User.Instance.Gold + rewardValue;
                break;
            case AchievementRewardType.ITEM:
                // For ITEM rewards RewardValue is a key into ItemsInfos. Level-style items are
                // topped up to MaxQuantity, so MaxQuantity 3 with 1 owned adds 2. Any other item
                // adds one of the item whose id is RewardValue.
                var item = ItemManager.Instance.ItemsInfos[rewardValue];
                if (item.QuantityIslevel())
                {
                    var amount = Inventory.Instance.GetItemQuantity(item.ItemId);
                    if (amount > 0) Debug.LogError("Strange thing : achievement exclusive item already set !");
                    Inventory.Instance.AddItem(item.ItemId, item.MaxQuantity - amount);
                }
                else Inventory.Instance.AddItem(rewardValue, 1);
                break;
            case AchievementRewardType.TOKEN:
                User.Instance.Tokens = User.Instance.Tokens + rewardValue;
                break;
        }
        SaveManager.Instance.SaveAccount();

       
    }

}
