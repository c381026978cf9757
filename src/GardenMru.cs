/*
 * Shows one pet's panel in actions mode, with four mutually exclusive views: mission buttons,
 * timers, gift and slot purchase. Each SwitchTo method activates one view and passes it the
 * matching callback, which GardenPetHandler assigns beforehand. The mission and gift views look up
 * the pet's mission by Uid, so InitWith must run first.
 */
using System;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GardenMru : MonoBehaviour
{
    public GameObject Circle;
    public GameObject Actions;
    public GardenTimer Timers;
    public GardenGift Gift;
    public GardenBuy Buy;
    public Action OnSlotBought;
    public Action OnMissionCreated;
    public Action OnMissionDeleted;
    public Action OnGiftRetrieved;

    private GardenMissionButton[] _buttons;
    private GardenPet _pet;

    private void Awake()
    {
        // The circle turns a full revolution every 60 seconds, and a loop count of -1 repeats it
        // forever.
        Circle.transform.DORotate(Vector3.forward * 360, 60, RotateMode.Fast).SetLoops(-1);
        // The buttons are collected once here and reused by every InitWith and SwitchToActions
        // call.
        _buttons = Actions.GetComponentsInChildren<GardenMissionButton>();
    }

    public void InitWith(GardenPet pet)
    {
        _pet = pet;
        _buttons.ForEach((b) => b.InitWith(_pet));
    }

    public void SwitchToActions()
    {
        Actions.gameObject.SetActive(true);
        Timers.gameObject.SetActive(false);
        Gift.gameObject.SetActive(false);
        Buy.gameObject.SetActive(false);
        // The callback is reassigned on each switch so the buttons use the handler's current
        // value.
        _buttons.ForEach((b) => b.OnMissionCreated = OnMissionCreated);
    }

    public void SwitchToBuy()
    {
        Actions.gameObject.SetActive(false);
        Timers.gameObject.SetActive(false);
        Gift.gameObject.SetActive(false);
        Buy.gameObject.SetActive(true);
        Buy.OnSlotBougth = OnSlotBought;
    }

    public void SwitchToMission()
    {
        var mission = GardenMissionManager.Instance.Missions().Find((m) => m.Pet == _pet.Uid);
        // Finds the button whose enum name equals the mission's type string and reuses its bundle
        // sprite in the timer view. This expects the pet to have a mission and a matching button
        // to exist.
        var button  = _buttons.ToList().Find((b) => b.Type.ToString() == mission.Type);
        Actions.gameObject.SetActive(false);
        Gift.gameObject.SetActive(false);
        Buy.gameObject.SetActive(false);
        Timers.gameObject.SetActive(true);
        Timers.BundleImg.sprite = button.Bundle.sprite;
        Timers.InitWith(mission);
        Timers.OnMissionDelete = OnMissionDeleted;
    }

    public void SwitchToGift()
    {
        var mission = GardenMissionManager.Instance.Missions().Find((m) => m.Pet == _pet.Uid);
        Actions.gameObject.SetActive(false);
        Timers.gameObject.SetActive(false);
        Buy.gameObject.SetActive(false);
        Gift.gameObject.SetActive(true);
        Gift.InitWith(mission);
        Gift.OnGiftRetrieved = OnGiftRetrieved;
    }
}
