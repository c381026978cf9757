/*
 * Shows the gem price of the next garden slot and buys it on click, or opens the gem shop when the
 * user lacks gems.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GardenBuy : MonoBehaviour 
{
	public const int            SlotPrice = 25;

	public Button               BtnBuy;
	public Text                 TxtPrice;

	public Action                   OnSlotBougth;


	private void                OnEnable()
	{
		// The price grows with the slot count. With 2 slots it is 25 * 3 = 75. The label is only
		// set here, on enable.
		int     plotsNumber = User.Instance.GardenSlots + 1;
		TxtPrice.text = (SlotPrice * plotsNumber).ToString();

		// The listener is added on enable and removed on disable, so it is registered only while
		// the object is active.
		BtnBuy.onClick.AddListener(OnBuy);
	}

	private void                OnDisable()
	{
		BtnBuy.onClick.RemoveListener(OnBuy);
	}

	private void                OnBuy()
	{
		int     plotsNumber = User.Instance.GardenSlots + 1;
		if (User.Instance.Gems < SlotPrice * plotsNumber)
		{
			DisplayGemShop();
		}
		else
		{
			// Gems are deducted and the slot count is raised before the account is saved and
			// subscribers are notified.
			User.Instance.Gems -= SlotPrice * plotsNumber;
			User.Instance.GardenSlots = plotsNumber;
			SaveManager.Instance.SaveAccount();

			if (OnSlotBougth != null)
				OnSlotBougth();
		}
	}

	private void                DisplayGemShop()
	{
		ShopDialog     shop = Instantiate(GameHandler.Instance.ShopPrefab);
		// The shop's canvas is drawn one sorting order above the canvas holding this button, so it
		// appears on top.
		int            offset = this.GetComponentInParent<Canvas>().sortingOrder;
		shop.GetComponent<Canvas>().sortingOrder = offset + 1; 
		
		shop.MenuController.OpenMoney();
		shop.MenuController.MenuMoney.OpenGems();
	}

}
