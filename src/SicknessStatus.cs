/*
 * Shows the pet's current sickness as a sliding UI panel. SetSickness stores an id, sets the icon
 * from that disease's treatment and slides the panel right by 108. CloseSickness slides it back
 * and resets the id to -1 once the move ends. A press starts a paused 0.2-second sequence that
 * spawns a tooltip. On release, the menu jumps to the treatment item only if no tooltip appeared,
 * and any tooltip is then removed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class SicknessStatus : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Singleton: any later instance destroys its own GameObject in Awake.
    /// </summary>
    public static SicknessStatus Instance;

    public int CurrentSickness
    {
        get { return _currentSickness; }
    }
    /// <summary>
    /// -1 means no sickness; the name and description lookups return null for ids outside 0 to 3.
    /// </summary>
    private int _currentSickness = -1;

    private UiItemTooltip _tooltip;
    public Image DiseaseImage;
    public Image DiseaseBoxPlot;

    private Sequence _tooltipSequence;

    private void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(gameObject, true);
            return;
        }
        Instance = this;
        // Kept alive and paused so each press can Restart it; EnableTooltip fires 0.2 s after the
        // press.
        _tooltipSequence = DOTween.Sequence().InsertCallback(0.2f, EnableTooltip).SetAutoKill(false).Pause();
    }

    public void SetSickness(int sicknessId)
    {
        _currentSickness = sicknessId;
        DiseaseImage.sprite = ItemManager.Instance.GetTreatmentForDisease(_currentSickness).Icon;
        RectTransform rectTransform = GetComponent<RectTransform>();
        // The offset is relative, so two calls without CloseSickness move the panel by 216.
        rectTransform.DOLocalMoveX(rectTransform.localPosition.x + 108f, 0.5f);
    }

    public void CloseSickness()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // The id is cleared only after the tween, so the name stays valid while the panel slides
        // out.
        rectTransform.DOLocalMoveX(rectTransform.localPosition.x - 108f, 0.5f).OnComplete(() => { _currentSickness = -1; });
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _tooltipSequence.Restart();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // JumpToItem must run before DisableTooltip clears _tooltip, so a press long enough to
        // show the tooltip does not navigate.
        JumpToItem();
        DisableTooltip();
    }

    private void JumpToItem()
    {
        if (_tooltip != null)
        {
            return;
        }
        ItemInfo treatment = ItemManager.Instance.GetTreatmentForDisease(_currentSickness);
        ItemInfo item = ItemManager.Instance.ItemsInfos[treatment.ItemId];
        Pet.Instance.InGameUiController.Menu.JumpTo(item);
    }

    #region Tooltip
    public void EnableTooltip()
    {
        _tooltip = Instantiate(GameHandler.Instance.TooltipPrefab);
        _tooltip.ItemName.text = TranslationBase.Instance.GetTranslationFor("SICKNESS_SPOTTED") + GetSicknessName();
        _tooltip.ItemDesc.gameObject.SetActive(true);
        _tooltip.ItemDesc.text = GetSicknessDescription();
    }

    private void DisableTooltip()
    {
        // Rewinding cancels the pending callback when released before 0.2 s.
        _tooltipSequence.Rewind();
        if (_tooltip == null)
        {
            return;
        }
        Destroy(_tooltip.gameObject);
        _tooltip = null;
    }

    public string GetSicknessName()
    {
        switch (_currentSickness)
        {
            case 0: return TranslationBase.Instance.GetTranslationFor("SICKNESS_VIRUSTINE");
            case 2: return TranslationBase.Instance.GetTranslationFor("SICKNESS_BACTERRIB");
            case 1: return TranslationBase.Instance.GetTranslationFor("SICKNESS_PATAUGERME");
            case 3: return TranslationBase.Instance.GetTranslationFor("SICKNESS_VERMINOCULE");
        }
        return null;
    }

    private string GetSicknessDescription()
    {
        switch (_currentSickness)
        {
            case 0: return "S'attrape après un gros coup de fatigue. Exténue le familier.";
            case 2: return "S'attrape au contact d'excréments. Provoque la diarrhée.";
            case 1: return "S'attrape en mangeant trop. Donne une faim insatiable.";
            case 3: return "Origine inconnue. Symptômes imperceptibles.";
        }
        return null;
    }

    #endregion
}
