/*
 * Shows the player's registered contest candidate, or a temporary snapshot taken in the camera
 * dialog, on the home page. It also handles registration. Init runs from Start, OnEnable and
 * SetCandidate, and it enables the register and camera buttons only while no candidate exists.
 * Register opens picture mode when there is no snapshot yet; otherwise it creates the candidate on
 * the server from the snapshot's pose.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BeautyContestHomePage : MonoBehaviour
{
    public BeautyContestPetView MainPageBeautyContextPetView;
    /// <summary>
    /// Set by SetTempCandidatePet after a picture is taken; Register and the tutorial check it for
    /// null.
    /// </summary>
    public BeautyContestPet TempPetCandidate;
    
    public Button RegisterButton;
    
    public Button CameraButton;

    private bool _cameraMode;

    /// <summary>
    /// Null means the player is not registered; it drives button interactability and what Init
    /// shows.
    /// </summary>
    private BeautyContestCandidate _candidate;

    private void Awake()
    {
    }

    private void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        Init();

        // Tutorial 12 chains two steps and then punches the camera button three times. Otherwise,
        // once a snapshot exists, tutorial 64 shows and registers when it closes.
        if (!User.Instance.IsTutorialDone(12))
        {
            User.Instance.ShowTutorial(12,
                62,
                delegate
                {
                    User.Instance.ShowTutorial(12,
                        63,
                        delegate
                        {
                            CameraButton.transform.DOPunchScale(Vector3.one * 0.2f, .25f, 10, 1).SetLoops(3);
                        }, GameHandler.Instance.PetDataController.Name);
                });
        }
        else if (!User.Instance.IsTutorialDone(64) && TempPetCandidate != null)
        {
            User.Instance.ShowTutorial(
                64,
                64,
                delegate
                {
                    Register(true);
                });
        }
    }

    private void Update()
    {
    }
    
    public void UpdateRegisterButton()
    {
        // Both buttons turn off once a candidate is held.
        RegisterButton.interactable = _candidate == null;
        CameraButton.interactable = _candidate == null;
    }

    public void SetCandidate(BeautyContestCandidate candidate)
    {
        _candidate = candidate;
        Init();
    }

    private void Init()
    {
        UpdateRegisterButton();

        // With no candidate the pet view is left untouched, so a snapshot shown by
        // SetTempCandidatePet stays visible.
        if (_candidate == null)
        {
            return;
        }
        
        MainPageBeautyContextPetView.InitPet(_candidate.Pet);
    }

    public void GoToPicture()
    {
        SwitchPictureMode();

        var gim = GlobalInputManager.Instance;
        if (gim != null)
        {
            gim.OnBack(delegate
            {
                SwitchPictureMode();
            });
        }
    }

    public void Register()
    {
        // Without a snapshot the player is sent to take a picture instead of registering.
        if (TempPetCandidate == null)
        {
            GoToPicture();
            return;
        }
        
        Register(false);
    }

    public void Register(bool tuto)
    {
        // Only the snapshot's AnimationIndex is sent to the server; a null index becomes 0.
        DofusPetsApi.Instance.BeautyContestCreate(TempPetCandidate.AnimationIndex.GetValueOrDefault())
            .OnSuccess(delegate(BeautyContestCandidate result)
            {
                // Stores the returned season on the account; SetCandidate then shows the
                // registered pet and disables the buttons.
                User.Instance.BeautyContestSeason = result.Season;
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.BeautyContestRegister, 1);
                SetCandidate(result);
                Init();
                
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("BeautyContestWelcome", result.Pet.Creation.Name);
                messageBox.AddButton(UiMessageBoxController.Color.Green,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
                UpdateRegisterButton();
            })
            .OnError(delegate(IO.Swagger.Client.ApiException e)
            {
                // Failures are only logged; the player sees no message.
                Debug.LogWarning("Unable to create BeautyContestCandidate : " + e.ErrorCode + " > " + e.ErrorContent);
            }).Call();
    }

    public void SetTempCandidatePet(BeautyContestPet beautyContestPet)
    {
        TempPetCandidate = beautyContestPet;
        // Shows the snapshot right away; the buttons stay tied to _candidate, not to the snapshot.
        MainPageBeautyContextPetView.InitPet(beautyContestPet);
        UpdateRegisterButton();
    }

    private void SwitchPictureMode()
    {
        _cameraMode = !_cameraMode;

        BeautyContestSceneController.Instance.SwitchCameraMode(_cameraMode);
    }
}
