/*
 * Builds a beauty-contest snapshot of the player's pet when the dialog starts and shows it in the
 * pet view. It wires each smiley button to pick a posing animation. When a picture is taken, it
 * hands that snapshot to the home page as the temporary candidate. The snapshot in
 * _beautyContestPet is shared state: smiley clicks write the chosen pose into it, so the picture
 * carries the last pose picked. _screenShotRunning keeps one capture sequence at a time, from the
 * UI fade-out through the flash to the UI fade-in.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class BeautyContestCameraDialogController : MonoBehaviour
{
    public CanvasGroup MenuCanvasGroup;
    public CanvasGroup SmileyCanvasGroup;
    public GameObject SmileysParent;
    public GameObject SmileysCircle;

    public BeautyContestPetView PetView;

    /// <summary>
    /// Starts true to match the smiley group being shown at first; SwitchSmileyVisibility flips it
    /// on each call.
    /// </summary>
    private bool _visibility = true;
    private int _currentPosingIndex;
    /// <summary>
    /// Frame written into the snapshot at Start; smiley clicks change AnimationIndex but leave this
    /// frame as it is.
    /// </summary>
    private const int DefaultPosingFrame = 15;
    /// <summary>
    /// Set when the capture coroutine begins and cleared only in the innermost fade callback, so
    /// TakePicture ignores presses until the whole flash sequence has finished.
    /// </summary>
    private bool _screenShotRunning = false;
    private SmileyButton _currentSmileyButton;

    private BeautyContestPet _beautyContestPet;

    private void Start()
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        var petDataController = GameHandler.Instance.PetDataController;
        // Values are copied from the pet data once, at Start, so later changes to the pet are not
        // reflected. Each skin slot with nothing equipped becomes -1; for example, no HEAD skin
        // gives Hat = -1. The Has check runs before the Get call for each slot.
        _beautyContestPet = new BeautyContestPet
        {
            Creation = new Creation
            {
                Breed = petData.DrarovioTypeId,
                Name = petData.Name
            },
            Evolution = new Evolution
            {
                Age = petData.Age,
                Type = petData.EvolutionTypeId
            },
            Decoration = new Com.Pelnerix.Dofuspets.Swagger.Model.Decoration
            {
                BottomLeft = petData.BottomLeftDecoration,
                BottomRight = petData.BottomRightDecoration,
                TopLeft = petData.TopLeftDecoration,
                TopRight = petData.TopRightDecoration
            },
            Customization = new Customization
            {
                Background = petData.Background,
                Accessory = petDataController.HasEquipedSkinOfType(SkinType.ACCESSORY) ? petDataController.GetEquipedSkinOfType(SkinType.ACCESSORY).ItemId : -1,
                Hat = petDataController.HasEquipedSkinOfType(SkinType.HEAD) ? petDataController.GetEquipedSkinOfType(SkinType.HEAD).ItemId : -1,
                Mask = petDataController.HasEquipedSkinOfType(SkinType.FACE) ? petDataController.GetEquipedSkinOfType(SkinType.FACE).ItemId : -1,
                PooItemId = petDataController.PetData.PooItemId
            },
            AnimationIndex = 0,
            AnimationFrame = DefaultPosingFrame
        };

        // A fresh list gets one entry per stored poo position, with X and Y copied across.
        _beautyContestPet.Poos = new List<Com.Pelnerix.Dofuspets.Swagger.Model.Poo>();
        petData.PooPositions.ForEach(p =>
        {
            var poo = new Com.Pelnerix.Dofuspets.Swagger.Model.Poo
            {
                X = p.X,
                Y = p.Y
            };
            _beautyContestPet.Poos.Add(poo);
        });

        PetView.InitPet(_beautyContestPet);

        // Turns the circle a full 360 degrees every 60 seconds; a loop count of -1 repeats it
        // without end.
        SmileysCircle.transform.DORotate(Vector3.forward * 360, 60, RotateMode.Fast)
            .SetLoops(-1);

        var smileyButtons = SmileysParent.GetComponentsInChildren<SmileyButton>();
        smileyButtons.ForEach(b =>
        {
            // Clearing the runtime listeners first leaves each button with exactly one click
            // handler from this controller, even if Start's wiring is reached again.
            b.Button.onClick.RemoveAllListeners();
            // SmileyClicked captures b in a closure, so each button reports itself to the shared
            // handler.
            b.Button.onClick.AddListener(SmileyClicked(b));
        });
    }

    public void SwitchSmileyVisibility()
    {
        _visibility = !_visibility;

        SmileyCanvasGroup.DOFade(_visibility ? 1 : 0, .25f);
        // Interactability changes at once, while the alpha tweens over 0.25 s, so smileys that are
        // fading out already ignore clicks.
        SmileyCanvasGroup.interactable = _visibility;
    }

    public void TakePicture()
    {
        if (_screenShotRunning)
        {
            return;
        }
        
        StartCoroutine(InternalTakeScreenShot());
    }

    public void ChangeSkin()
    {
        var gim = GlobalInputManager.Instance;
        if (gim == null)
        {
            return;
        }

        gim.OnBack(delegate { SwitchSkin(false); });
    }

    void SwitchSkin(bool activate)
    {
    }

    UnityEngine.Events.UnityAction SmileyClicked(SmileyButton b)
    {
        return delegate { SmileyButtonClickedInternal(b); };
    }

    private void SmileyButtonClickedInternal(SmileyButton b)
    {
        // The previously chosen button is unhighlighted first; on the first click there is none
        // and this step is skipped.
        if (_currentSmileyButton != null)
        {
            _currentSmileyButton.SelectionButton.SetSelected(false);
        }

        _currentSmileyButton = b;
        _currentSmileyButton.SelectionButton.SetSelected(true);
        
        _currentPosingIndex = _currentSmileyButton.Index;
        // Writing the pose into the snapshot makes it part of what InternalTakeScreenShot later
        // hands to the home page.
        _beautyContestPet.AnimationIndex = _currentPosingIndex;
        
        UpdatePosing();
    }

    private void UpdatePosing()
    {
        // The button's Index is used both to look up the frame in
        // MenuCamera.AvailableSequencesFrame and as the sequence number, so it must fall inside
        // that array.
        PetView.SetPosing(MenuCamera.AvailableSequencesFrame[_currentPosingIndex], _currentPosingIndex);
    }

    private IEnumerator InternalTakeScreenShot()
    {
        _screenShotRunning = true;
        MenuCanvasGroup.DOFade(0, .25f);
        SmileyCanvasGroup.DOFade(0, .25f);

        // Waits 0.3 s, just past the 0.25 s fades, so the menus are fully hidden before the sound
        // and flash.
        yield return new WaitForSeconds(.3f);
        AudioManager.Play("event:/GUI/GUI_Camera");

        // FadeIn and FadeOut last 0.05 s each and are nested. The handoff and the UI restore run
        // only after both have completed.
        ScreenFader.Instance.FadeIn(.05f, delegate
        {
            ScreenFader.Instance.FadeOut(.05f, delegate
            {
                // Passes the snapshot object itself, which the home page stores as
                // TempPetCandidate. Smiley clicks made after this therefore also change the home
                // page's AnimationIndex.
                BeautyContestDialogController.Instance.HomePageRoot.SetTempCandidatePet(_beautyContestPet);
                MenuCanvasGroup.DOFade(1, .25f);
                SmileyCanvasGroup.DOFade(1, .25f);
                _screenShotRunning = false;
            });
        });
    }
}
