/*
 * Opens the shop dialog on the money menu's gems page when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UiGemsShopButton : MonoBehaviour 
{
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OpenShop);
    }

    private void OpenShop()
    {
        var go = (ShopDialog)Instantiate(GameHandler.Instance.ShopPrefab);

        // One above the parent canvas's sorting order, so the dialog draws over the canvas that
        // holds this button.
        var rootCanvasSortingOrder = GetComponentInParent<Canvas>().sortingOrder;
        go.GetComponent<Canvas>().sortingOrder = rootCanvasSortingOrder + 1;

        go.MenuController.OpenMoney();
        go.MenuController.MenuMoney.OpenGems();
    }
}
