/*
 * A button for one target game in the transfer panel. It shows the remaining transfer count and
 * greys out when the count is zero or the game is marked as coming soon. Clicks go to the
 * collection root with a fixed game id of 1, 3, 17 or 18, and the root drives selection back
 * through Select.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionGameView : MonoBehaviour
{
    public Image Background;
    public GameObject Valid;

    public GameObject NotValid;
    public GameObject Count;
    public Text CountText;
    public GameObject Soon;
    
    private bool _selected;
    public bool IsEnabled { get; private set; }

    private Color SelectedColor = new Color(0.8f, 0.99f, 0.0f);

    void Start()
    {
        Valid.SetActive(false);
        // On start the view asks the root to select game id 1 with itself, unless it is already
        // selected.
        SelectDofus();
    }

    public void SetCount(int count)
    {
        CountText.text = "x " + count;
        // A button flagged as soon stays disabled even with a positive count, so SetSoon has to
        // run before SetCount.
        SetEnabled(count > 0 && !Soon.activeSelf);
    }

    public void SetSoon(bool soon)
    {
        Soon.SetActive(soon);
        if (soon)
        {
            SetEnabled(false);
        }
    }

    public void SetEnabled(bool enable)
    {
        Count.SetActive(enable);
        if (!enable)
        {
            Valid.SetActive(enable);
        }
        NotValid.SetActive(!enable);

        IsEnabled = enable;
    }

    public void SelectDofus()
    {
        if (_selected)
        {
            return;
        }
        CollectionRoot.Instance.SelectMiniGame(this, 1);
    }

    public void SelectWakfu()
    {
        if (_selected)
        {
            return;
        }
        CollectionRoot.Instance.SelectMiniGame(this, 3);
    }

	public void SelectDofusTouch()
    {
        if (_selected)
        {
            return;
        }
        CollectionRoot.Instance.SelectMiniGame(this, 18);
    }

        public void SelectKrosmaga()
    {
        if (_selected)
        {
            return;
        }
        CollectionRoot.Instance.SelectMiniGame(this, 17);
    }

    public void Select(bool select)
    {
        _selected = select;
        Background.color = select ? SelectedColor : Color.clear;
        Valid.SetActive(select);
    }
}
