/*
 * Shows one pet in the garden list, using a sprite chosen from its breed, age and evolution type.
 * Each frame it looks up the pet's mission in GardenMissionManager. While the dialog is in Actions
 * mode, it draws an indicator that is red for a running mission and green and flipped for an ended
 * one. Drag events are passed to the parent ScrollRect so dragging over an item still scrolls the
 * list. Releasing the pointer selects the item only once scrolling has stopped. When the mission
 * reference changes, it asks the parent GardenList to re-sort using CompareTo.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using Color = UnityEngine.Color;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GardenListItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IComparable<GardenListItem>
{
    private static readonly Color ProgressColor = new Color32(200, 0, 0, 255);
    private static readonly Color EndedColor    = new Color32(0, 200, 0, 255);

    public Sprite BgBlue;
    public Sprite BgGrey;

    public Image ImgBg;
    public Image ImgPet;
    public Image ImgFlappy;
    
    private ScrollRect _scrollRect;

    private Sequence         _tooltipSequence;
    private GardenDialog     _gardenDialog;
    private GardenList       _gardenList;
    private UiItemTooltip    _tooltip;

    [HideInInspector] public GardenPet        Pet;
    [HideInInspector] public GardenMission    Mission;
    [HideInInspector] public Action<GardenListItem> OnSelected;

    private void Awake()
    {
        _gardenList   = GetComponentInParent<GardenList>();
        _gardenDialog = GetComponentInParent<GardenDialog>();
        _scrollRect = GetComponentInParent<ScrollRect>();
        // This paused, reusable sequence fires EnableTooltip after a 0.2 s hold. Auto-kill is off
        // so Restart and Rewind can reuse it on every press.
        _tooltipSequence = DOTween.Sequence().InsertCallback(0.2f, EnableTooltip).SetAutoKill(false).Pause();
    }

    public void Init(GardenPet pet)
    {
        Pet = pet;
        Mission = GardenMissionManager.Instance.Missions().Find((m) => m.Pet == Pet.Uid);
        // Missing breed, age or type values fall back to 0.
        var sprite = pet.Creation.Breed ?? 0;
        var age    = pet.Evolution.Age ?? 0;
        var type   = pet.Evolution.Type ?? 0;
        ImgPet.sprite = BetterPetSpriteUtils.EvolutionSprite(sprite, age, type);
        ImgFlappy.gameObject.SetActive(false);
    }

    private void Update()
    {
        // A second touch cancels the hold timer and removes any tooltip.
        if (Input.touchCount > 1) DisableTooltip();

        UpdateFlappy();

        var newMission = GardenMissionManager.Instance.Missions().Find((m) => m.Pet == Pet.Uid);
        // The check compares references, so a mission appearing, disappearing or being replaced by
        // another instance triggers a re-sort.
        if (Mission == newMission) return;
        Mission = newMission;
        _gardenList.Sort();
    }

    private void UpdateFlappy()
    {
        if (Mission == null || _gardenDialog.Mode != GardenDialogMode.Actions)
        {
            ImgFlappy.gameObject.SetActive(false);
            return;
        }

        ImgFlappy.gameObject.SetActive(true);
        var ended = Mission.Ended();
        ImgFlappy.color = ended ? EndedColor : ProgressColor;
        // A vertical flip marks ended missions.
        ImgFlappy.rectTransform.localScale = ended ? new Vector3(1, -1, 1) : Vector3.one;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Inertia is stopped on press so that DisplayPet's velocity check sees zero and the tap
        // counts as a selection.
        _scrollRect.StopMovement();  
        _tooltipSequence.Restart();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        DisplayPet();
        DisableTooltip();
    }

    public void Select(bool selected)
    {
        ImgBg.sprite = selected ? BgGrey : BgBlue;
    }

    private void DisplayPet()
    {
        // A pointer-up while the list is still moving, such as the release after a fling, does not
        // select.
        if (_scrollRect.velocity != Vector2.zero) return;
        OnSelected(this);
    }

    private void EnableTooltip()
    {
    }

    private void DisableTooltip()
    {
        // Rewind returns the sequence to its start without firing the callback.
        _tooltipSequence.Rewind();
        if (_tooltip == null) return;
        Destroy(_tooltip.gameObject);
        _tooltip = null;
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        DisableTooltip();
        _scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        _scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _scrollRect.OnEndDrag(eventData);
    }

    /// <summary>
    /// Items with a mission sort before those without, ended missions sort before running ones, and
    /// then the later birth date comes first. Because false &lt; true and the arguments are passed
    /// in reverse order, a true value sorts first. For example, if this item has a mission and the
    /// other does not, Compare(false, true) = -1, so this item comes first. BirthDate must be
    /// parseable by DateTime.Parse, or the comparison throws.
    /// </summary>
    public int CompareTo(GardenListItem other)
    {
        if (ReferenceEquals(this, other)) return 0;
        if (ReferenceEquals(null, other)) return 1;

        var missionCmp = Comparer<bool>.Default.Compare(other.Mission != null, Mission != null);
        if (missionCmp != 0) return missionCmp;

        if (Mission != null && other.Mission != null)
        {
            var statusCmp = Comparer<bool>.Default.Compare(other.Mission.Ended(), Mission.Ended());
            if (statusCmp != 0) return statusCmp;
        }

        var myBirthdate = DateTime.Parse(Pet.Creation.BirthDate);
        var otherBirthdate = DateTime.Parse(other.Pet.Creation.BirthDate);

        var petCmp = Comparer<DateTime>.Default.Compare(otherBirthdate, myBirthdate);
        return petCmp;
    }
}
