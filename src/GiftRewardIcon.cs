using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward of a gift in the reward list: its icon and title, the ribbon shown for money packs,
/// and the quantity badge.
/// </summary>
public class GiftRewardIcon : MonoBehaviour
{
    public Image Icon;
    public Text Title;
    public GameObject Ribbon;
    public GameObject QuantityRoot;
    public Text QuantityLabel;
}
