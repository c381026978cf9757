/*
 * Switches the shop between its tabs. Each Open method selects at most one tab button, making it
 * non-interactable, and shows the matching content panel and side menu while hiding the others.
 * The food and treatment tabs fill the shared article list by item type. The custo and money tabs
 * only reveal their sub-menus, which the caller then drives. Enabling always starts on the packs
 * tab with a random promo image, and disabling deselects every button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button(Packs, Food, Treatments, Custo and Money) of shop panel and click effect
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class ShopMenuController : MonoBehaviour
{
    public Button BtnPacks;
    public Button PromoBar;
    public Button BtnFood;
    public Button BtnTreatment;
    public Button BtnCusto;
    public Button BtnMoney;

    public RectTransform MenuPromo;
    public ShopMenuCusto MenuCusto;
    public ShopMenuMoney MenuMoney;

    public Image ImgPromo;

    public RectTransform PanelPacks;
    public ShopArticleList PanelArticles;
    public ShopArticleList PanelMoney;

    private SelectionButton _selectionPacks;
    private SelectionButton _selectionFood;
    private SelectionButton _selectionTreatment;
    private SelectionButton _selectionCusto;
    private SelectionButton _selectionMoney;

    private void Awake()
    {
        PromoBar.onClick.AddListener(OpenPacks);
        BtnPacks.onClick.AddListener(OpenPacks);
        BtnFood.onClick.AddListener(OpenFood);
        BtnTreatment.onClick.AddListener(OpenTreatment);
        // The Custo and Money buttons follow the tab switch with a default sub-tab (Hat, Kamas);
        // ShopDialog.JumpTo calls the same Open methods but picks its own sub-tab.
        BtnCusto.onClick.AddListener(() =>
        {
            OpenCusto();
            MenuCusto.OpenHat();
        });
        BtnMoney.onClick.AddListener(() =>
        {
            OpenMoney();
            MenuMoney.OpenKamas();
        });
    }

    private void OnEnable()
    {
        OpenPacks();
        // The promo sprite is redrawn each time the controller is enabled.
        ImgPromo.sprite = ShopPackManager.Instance.RandomPromo();
    }

    private void OnDisable()
    {
        // Clearing every selection on disable leaves all buttons interactable and unhighlighted;
        // OnEnable then selects packs again.
        SelectPacks(false);
        SelectFood(false);
        SelectTreatment(false);
        SelectCusto(false);
        SelectMoney(false);
    }

    public void OpenPacks()
    {
        SelectPacks(true);
        SelectFood(false);
        SelectTreatment(false);
        SelectCusto(false);
        SelectMoney(false);
        
        PanelPacks.gameObject.SetActive(true);
        PanelArticles.gameObject.SetActive(false);
        PanelMoney.gameObject.SetActive(false);
        
        MenuPromo.gameObject.SetActive(true);
        MenuCusto.gameObject.SetActive(false);
        MenuMoney.gameObject.SetActive(false);
    }

    public void OpenFood()
    {
        SelectPacks(false);
        SelectFood(true);
        SelectTreatment(false);
        SelectCusto(false);
        SelectMoney(false);
        
        PanelPacks.gameObject.SetActive(false);
        PanelArticles.gameObject.SetActive(true);
        PanelMoney.gameObject.SetActive(false);
        
        MenuPromo.gameObject.SetActive(true);
        MenuCusto.gameObject.SetActive(false);
        MenuMoney.gameObject.SetActive(false);
        
        // The article list is refilled on every call, so reopening the tab resets it to the full
        // food set.
        var items = ItemManager.Instance.ItemsInfosByType[ItemType.Food];
        PanelArticles.Open(items);
    }

    public void OpenTreatment()
    {
        SelectPacks(false);
        SelectFood(false);
        SelectTreatment(true);
        SelectCusto(false);
        SelectMoney(false);
        
        PanelPacks.gameObject.SetActive(false);
        PanelArticles.gameObject.SetActive(true);
        PanelMoney.gameObject.SetActive(false);
        
        MenuPromo.gameObject.SetActive(true);
        MenuCusto.gameObject.SetActive(false);
        MenuMoney.gameObject.SetActive(false);
        
        var items = ItemManager.Instance.ItemsInfosByType[ItemType.Treatment];
        PanelArticles.Open(items);
    }

    /// <summary>
    /// Works like OpenTreatment, except that no tab is selected and the list opens with null, so
    /// every tab button stays clickable.
    /// </summary>
    public void OpenTreatmentEmpty()
    {
        SelectPacks(false);
        SelectFood(false);
        SelectTreatment(false);
        SelectCusto(false);
        SelectMoney(false);
        
        PanelPacks.gameObject.SetActive(false);
        PanelArticles.gameObject.SetActive(true);
        PanelMoney.gameObject.SetActive(false);
        
        MenuPromo.gameObject.SetActive(true);
        MenuCusto.gameObject.SetActive(false);
        MenuMoney.gameObject.SetActive(false);
        
        PanelArticles.Open(null);
    }

    /// <summary>
    /// PanelArticles is shown but not refilled here; both callers in view follow this with a
    /// MenuCusto sub-tab call.
    /// </summary>
    public void OpenCusto()
    {
        SelectPacks(false);
        SelectFood(false);
        SelectTreatment(false);
        SelectCusto(true);
        SelectMoney(false);
        
        PanelPacks.gameObject.SetActive(false);
        PanelArticles.gameObject.SetActive(true);
        PanelMoney.gameObject.SetActive(false);
        
        MenuPromo.gameObject.SetActive(false);
        MenuCusto.gameObject.SetActive(true);
        MenuMoney.gameObject.SetActive(false);
    }

    /// <summary>
    /// Money uses its own PanelMoney list, so PanelArticles is hidden.
    /// </summary>
    public void OpenMoney()
    {
        SelectPacks(false);
        SelectFood(false);
        SelectTreatment(false);
        SelectCusto(false);
        SelectMoney(true);

        PanelPacks.gameObject.SetActive(false);
        PanelArticles.gameObject.SetActive(false);
        PanelMoney.gameObject.SetActive(true);

        MenuPromo.gameObject.SetActive(false);
        MenuCusto.gameObject.SetActive(false);
        MenuMoney.gameObject.SetActive(true);
    }


    /// <summary>
    /// The SelectionButton is fetched on first use and cached, so BtnPacks must carry that
    /// component. A selected tab is made non-interactable so it cannot be clicked again.
    /// </summary>
    private void SelectPacks(bool selected)
    {
        if (_selectionPacks == null)
        {
            _selectionPacks = BtnPacks.GetComponent<SelectionButton>();
        }
        BtnPacks.interactable = !selected;
        _selectionPacks.SetSelected(selected);
    }

    private void SelectFood(bool selected)
    {
        if (_selectionFood == null)
        {
            _selectionFood = BtnFood.GetComponent<SelectionButton>();
        }
        BtnFood.interactable = !selected;
        _selectionFood.SetSelected(selected);
    }

    private void SelectTreatment(bool selected)
    {
        if (_selectionTreatment == null)
        {
            _selectionTreatment = BtnTreatment.GetComponent<SelectionButton>();
        }
        BtnTreatment.interactable = !selected;
        _selectionTreatment.SetSelected(selected);
    }

    private void SelectCusto(bool selected)
    {
        if (_selectionCusto == null)
        {
            _selectionCusto = BtnCusto.GetComponent<SelectionButton>();
        }
        BtnCusto.interactable = !selected;
        _selectionCusto.SetSelected(selected);
    }

    /// <summary>
    /// This follows the same lazy-cache and interactable pattern as SelectPacks for the money
    /// button.
    /// </summary>
    private void SelectMoney(bool selected)
    {
        if (_selectionMoney == null)
        {
            _selectionMoney = BtnMoney.GetComponent<SelectionButton>();
        }
        BtnMoney.interactable = !selected;
        _selectionMoney.SetSelected(selected);
    }
}
