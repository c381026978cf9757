/*
 * Drives the pet menu's Food and Treatment tabs, which share one MenuList. Opening either tab
 * fills the list with that item type and marks only its button selected, and toggling an already
 * selected tab closes the list. The other buttons forward to the parent MenuMain or to the Pet
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPet : MonoBehaviour
{
    public MenuList List;

    public Button BtnFood;
    public Button BtnTreatment;

    public Button BtnCusto;
    public Button BtnGame;
    public Button BtnSleep;

    private SelectionButton _selectionFood;
    private SelectionButton _selectionTreatment;

    void Awake()
    {
        // Looked up once here and captured by the custo lambda.
        MenuMain main = GetComponentInParent<MenuMain>();

        BtnFood.onClick.AddListener(ToggleFood);
        BtnTreatment.onClick.AddListener(ToggleTreatment);

        BtnCusto.onClick.AddListener(() => main.SwitchToCusto(null));
        BtnGame.onClick.AddListener(Pet.Instance.PlayGame);
        BtnSleep.onClick.AddListener(Pet.Instance.MakePetSleep);
    }

    void OnEnable()
    {
        // Every time the menu appears, both tabs start unselected.
        SelectFood(false);
        SelectTreatment(false);
    }

    public void Open(ItemInfo item)
    {
        if (item == null)
        {
            return;
        }

        // Items of any type other than Food or Treatment are ignored.
        if (item.ItemType == ItemType.Food)
        {
            OpenFood(item);
        }
        if (item.ItemType == ItemType.Treatment)
        {
            OpenTreatment(item);
        }
    }

    public void ToggleFood()
    {
        // A null cache means the tab was never set, so it counts as closed and opens.
        if (_selectionFood == null || !_selectionFood.IsSelected())
        {
            OpenFood();
        }
        else
        {
            CloseFood();
        }
    }

    public void OpenFood(ItemInfo item = null)
    {
        SelectFood(true);
        SelectTreatment(false);

        // on vide le panneau
        this.List.FillWith(ItemManager.Instance.ItemsInfosByType[ItemType.Food]);
        // The item, when one is given, as when Open routes a specific item here, is passed on to
        // Show.
        this.List.Show(item);
    }

    public void CloseFood()
    {
        SelectFood(false);
        SelectTreatment(false);

        this.List.Hide();
    }

    public void ToggleTreatment()
    {
        if (_selectionTreatment == null || !_selectionTreatment.IsSelected())
        {
            OpenTreatment();
        }
        else
        {
            CloseTreatment();
        }
    }

    public void OpenTreatment(ItemInfo item = null)
    {
        SelectFood(false);
        SelectTreatment(true);

        // on vide le panneau
        this.List.FillWith(ItemManager.Instance.ItemsInfosByType[ItemType.Treatment]);
        this.List.Show(item);
    }

    public void CloseTreatment()
    {
        SelectFood(false);
        SelectTreatment(false);

        this.List.Hide();
    }

    private void SelectFood(bool selected)
    {
        // The SelectionButton is looked up on first use and cached for every later call.
        if (_selectionFood == null)
        {
            _selectionFood = BtnFood.GetComponent<SelectionButton>();
        }

        _selectionFood.SetSelected(selected);
    }

    private void SelectTreatment(bool selected)
    {
        if (_selectionTreatment == null)
        {
            _selectionTreatment = BtnTreatment.GetComponent<SelectionButton>();
        }

        _selectionTreatment.SetSelected(selected);
    }
}
