/*
 * A clickable garden mission gift. A click tells the server the mission is finished. On success it
 * drops the mission from the local list, opens a gift list dialog and lets a looter fill it for
 * the mission's type. On failure it logs the error and shows a translated message box.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GardenGift : MonoBehaviour, IPointerClickHandler        
{
	public Image                    Clock;
	public Image                    Gift;

	public Action                   OnGiftRetrieved;

	private GardenMission           _mission;
	private bool                    _giftRetrieved;


	private void            Awake()
	{
		Clock.gameObject.SetActive(true);
		Gift.gameObject.SetActive(true);

		// Rocks the clock by 5 degrees each way every 0.01 seconds, looping forever.
		DOTween.Sequence()
			.Append(Clock.rectTransform.DORotate(Vector3.forward * 5f, 0.01f))
			.Append(Clock.rectTransform.DORotate(Vector3.back * 5f, 0.01f))
			.SetLoops(-1)
			.Play();
	}

	/// <summary>
	/// Must run before any click, because OnPointerClick reads _mission.Uid.
	/// </summary>
	public void             InitWith(GardenMission mission)
	{
		_mission = mission;
		_giftRetrieved = false;
		Clock.gameObject.SetActive(true);
		Gift.gameObject.SetActive(true);
	}

	public void             OnPointerClick(PointerEventData eventData)
	{
		if (_giftRetrieved)
			return;

		// The flag is set before the request so repeated clicks send it only once. It is not
		// cleared on error, so later clicks do nothing until InitWith runs again.
		_giftRetrieved = true;
		DofusPetsApi.Instance.GardenMissionFinish(_mission.Uid)
			.OnSuccess(() =>
			{
				GardenMissionManager.Instance.Missions().Remove(_mission);
				// Enum.Parse throws if the mission's type string names no GardenMissionType value.
				GardenMissionType        MissionType = (GardenMissionType) System.Enum.Parse(typeof(GardenMissionType), _mission.Type);
				GiftListDialog           GiftDialog = Instantiate(GameHandler.Instance.GiftListPrefab);
				// The gift dialog is given this component's callback, so subscribers hear about
				// the retrieval from the dialog.
				GiftDialog.OnGiftRetrieved = OnGiftRetrieved;
				GardenMissionLooter looter = new GardenMissionLooter(MissionType, GiftDialog);
				looter.Loot();
			})
			.OnError(GiftDeleteError)
			.Call();
	}

	private static void             GiftDeleteError(ApiException e)
	{
		Debug.LogWarning("Unable to delete garden mission : " + e.ErrorCode);
		UiMessageBoxController		MsgPopup = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		MsgPopup.Message.text = TranslationBase.Instance.GetTranslationFor("GardenMissionDeleteError") + " (" + e.ErrorCode + ")";
		MsgPopup.SetDefaultButton(UiMessageBoxController.Color.Red, "OK", null);
		MsgPopup.ScrollIn();
	}
}
