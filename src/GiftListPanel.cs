using System.Linq;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;

/// <summary>
/// The gift tab: shows the first gift action the account has (GiftRequestManager) as a gift box
/// with its rewards. Once the box is opened the action is consumed on the server, leaves the list
/// and the next one shows.
/// </summary>
public class GiftListPanel : MonoBehaviour
{
    public Gift GiftPrefab;
    public Transform GiftParent;
    public GiftRewardList RewardList;
    public GameObject EmptyRoot;

    [HideInInspector]
    public Gift Gift;

    [HideInInspector]
    public GameActionsAccountAvailable Action;

    private void OnEnable()
    {
        ShowNext();
    }

    private void ShowNext()
    {
        if (Gift != null)
        {
            Destroy(Gift.gameObject);
            Gift = null;
        }

        Action = GiftRequestManager.Instance.GameActions().FirstOrDefault();
        EmptyRoot.SetActive(Action == null);
        if (Action == null)
        {
            RewardList.SetReward(null);
            return;
        }

        var actions = Action.Definition != null && Action.Definition.Actions != null
            ? Action.Definition.Actions
            : new System.Collections.Generic.List<GameActionsActionsMeta>();
        Gift = Instantiate(GiftPrefab, GiftParent, false);
        Gift.gameObject.SetActive(true);
        Gift.Title = Action.Id.ToString();
        Gift.ItemsID = actions.Select(a => (int) (a.ItemId ?? 0)).ToList();
        Gift.ItemCount = actions.Select(a => (int) (a.Quantity ?? 1)).ToList();
        Gift.OnOpened = OnGiftOpened;
        RewardList.SetReward(Gift);
    }

    private void OnGiftOpened()
    {
        GiftRequestManager.Instance.RemoveAction(Action);
        DofusPetsApi.Instance.GameActionConsume(Action.Id).Call();
        Action = null;
        Gift = null;
        if (isActiveAndEnabled)
        {
            ShowNext();
        }
    }
}
