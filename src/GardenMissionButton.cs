/*
 * Starts a garden mission of the configured Type for the pet set by InitWith. A click sends a
 * create request, and _missionSent blocks further clicks until that request succeeds or fails. On
 * success the mission is added to GardenMissionManager's list and OnMissionCreated fires. On error
 * a message box shows the error code.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GardenMissionButton : MonoBehaviour
{
    public GardenMissionType Type;
    public Image Bundle;

    [HideInInspector] public GardenPet Pet;
    [HideInInspector] public Action OnMissionCreated;

    private Button _button;
    private bool _missionSent;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        _button.onClick.AddListener(LaunchMission);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(LaunchMission);
    }

    public void InitWith(GardenPet pet)
    {
        Pet = pet;
    }

    private void LaunchMission()
    {
        if (_missionSent) return;
        _missionSent = true;
        // The enum name of Type is sent as the mission type. GardenMru later matches mission.Type
        // against this same string.
        DofusPetsApi.Instance.GardenMissionCreate(Pet.Uid, Type.ToString()).OnSuccess((mission) =>
        {
            _missionSent = false;
            Debug.LogWarning("Garden mission created : " + mission.Uid);
            // Adding the mission to the shared list lets GardenListItem.Update detect it on the
            // next frame and re-sort.
            GardenMissionManager.Instance.Missions().Add(mission);
            if (OnMissionCreated != null) OnMissionCreated();
        }).OnError((e) =>
        {
            _missionSent = false;
            Debug.LogWarning("Unable to send garden mission creation : " + e.ErrorCode);
            var it = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            it.Message.text = TranslationBase.Instance.GetTranslationFor("GardenMissionCreateError") + " (" + e.ErrorCode + ")";
            it.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
            it.ScrollIn();
        }).Call();
    }
}
