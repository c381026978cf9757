/*
 * Lists incoming versus requests and acts on each row's Accept or Refuse. OnEnable rebuilds one
 * row per entry in VersusRequestManager's shared list. Accepting checks the pet first and, if it
 * may play, hands the request to GameHandler and starts the mini game. Refusing deletes the
 * request on the server, and only on success drops it from the list, the button group and the
 * screen.
 */
using Com.Pelnerix.Dofuspets.Swagger.Api;
using IO.Swagger.Client;

using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Com.Pelnerix.Dofuspets.Swagger.Model;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VersusWaitingPanel : MonoBehaviour
{    
    public RectTransform List;
    
    public VersusWaitingFriend RequestPrefab;

    public GameObject NoRequestPanel;

    private SelectionButtonGroup _btnGroup;

    
    private void Awake()
    {
        _btnGroup = GetComponent<SelectionButtonGroup>();
    }

    private void OnEnable()
    {
        // Rows are rebuilt on each enable from the current list; the button group is only
        // initialised when there is at least one request.
        foreach (Transform child in List.transform)
        {
            Destroy(child.gameObject);
        }
		
        _btnGroup.Buttons.Clear();
        
        var requests = VersusRequestManager.Instance.Requests();

        if (requests.Count <= 0)
        {
            NoRequestPanel.SetActive(true);
        }
        else
        {
            NoRequestPanel.SetActive(false);
            
            requests.ForEach(ToUi);
            _btnGroup.Init();
        }
    }

    private void ToUi(VersusRequest versus)
    {
        var uiFriend = Instantiate(RequestPrefab, List.transform, false);
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(versus);

        uiFriend.OnAcceptVersus += () =>
        {
            // The pet must be awake, not frozen and hold at least half the maximum mini game
            // energy: with a maximum of 10, energy 4.9 is refused and 5 accepted. Sleep and frozen
            // are checked first, so a sleeping, tired pet gets the sleep message.
            float minEnergy = PetSettingsHandler.Instance.PetSettings.MiniGameEnergyMaxCount * 0.5f;
            var petData = GameHandler.Instance.PetDataController;

            if (petData.IsSleeping() || petData.IsFrozen())
            {
                OpenSleepingBox();
            }
            else if (petData.Energy < minEnergy)
            {
                OpenEnergyBox();
            }
            else
            {
                AcceptVersus(versus);
            }
        };

        uiFriend.OnRefuseVersus += () => RefuseVersus(versus, uiFriend);

        var button = uiFriend.GetComponent<SelectionButton>();
        _btnGroup.Buttons.Add(button);
    }

    private static void OpenSleepingBox()
    {
        string petName = GameHandler.Instance.PetDataController.Name;

        var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        // The pet's name is passed as an argument to the translated text.
        box.Message.text = TranslationBase.Instance.GetTranslationFor("NoPlayPetAsleep", petName);
        box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
        box.ScrollIn();
    }

    private static void OpenEnergyBox()
    {
        string petName = GameHandler.Instance.PetDataController.Name;

        var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        box.Message.text = TranslationBase.Instance.GetTranslationFor("TOO_TIRED_TO_PLAY", petName);
        box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
        box.ScrollIn();
    }

    private static void AcceptVersus(VersusRequest versus)
    {
        // The request is not removed from the list here; accepting only records the event and
        // launches the game.
        DataAnalyzeManager.Instance.Send(new VersusAccepted
        {
            Request = versus.Uid,
            Game = (int) versus.GameId.GetValueOrDefault()
        });
        
        // MiniGameVersusInfo is set before SelectMiniGame so the request to beat is in place when
        // the game is chosen; a null GameId selects game 0.
        GameHandler.Instance.MiniGameVersusInfo = new MiniGameVersusInfo
        {
            RequestToBeat = versus
        };

        GameHandler.Instance.SelectMiniGame(versus.GameId.GetValueOrDefault(),
            PetSettingsHandler.Instance.PetSettings.VersusMiniGameLevel);
    }
    
    private void RefuseVersus(VersusRequest versus, Component friend)
    {
        DofusPetsApi.Instance.VersusRequestDelete(versus.Uid)
            .OnSuccess(() =>
            {
                Debug.Log("Versus request deleted");
                    
                // The refusal is only reported once the server delete succeeds.
                DataAnalyzeManager.Instance.Send(new VersusRefused
                {
                    Request = versus.Uid,
                    Game = (int) versus.GameId.GetValueOrDefault()
                });

                VersusRequestManager.Instance.Requests().Remove(versus);
                _btnGroup.Buttons.Remove(friend.GetComponent<SelectionButton>());
                Destroy(friend.gameObject);
            })
            .OnError(e =>
            {
                // On failure the row stays and a message box shows the error code.
                Debug.LogWarning("Unable to delete versus request : " + e.ErrorCode);
                
                var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                box.Message.text = TranslationBase.Instance.GetTranslationFor("DeleteRequestError") + " (" + e.ErrorCode + ")";
                box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
                box.ScrollIn();
            })
            .Call();
    }
}
