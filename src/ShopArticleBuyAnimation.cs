/*
 * Fills the buy animation with the item's icon, shows the kama or gem image by price type, and
 * displays the negated price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopArticleBuyAnimation : MonoBehaviour 
{
	public Image Visual;
	public GameObject KamaImage;
	public GameObject GemImage;
	public Text CostText;

	public void Initialise(ItemInfo item)
	{
		Visual.sprite = item.Icon;
		KamaImage.SetActive(item.IsSoftPrice());
		GemImage.SetActive(!item.IsSoftPrice());
		CostText.text = $"-{item.Price}";
	}
}
