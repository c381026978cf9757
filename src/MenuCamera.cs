/*
 * Runs a photo mode for the pet. While enabled, it turns off pet gestures and automatic animation,
 * spins a ring of smiley buttons, and loops the pose tied to the chosen smiley. Disabling restores
 * gestures and animation. TakePicture hides the scene UI, waits for a hidden frame to render,
 * flashes the screen through ScreenFader and captures the screenshot inside the fade callback,
 * then fades the UI back in. UseCamera must run before SwitchCameraMode, because it creates the
 * overlay controller that the switch uses.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuCamera : MonoBehaviour
{
    /// <summary>
    /// Pose list indexed by _currentPosingIndex and by each SmileyButton's Index, so those indices
    /// must stay below its length.
    /// </summary>
    public static AnimationSequenceData[] AvailableSequences =
                                              {
                                                  AnimationSequences.DefaultSequence,
                                                  AnimationSequences.HappySequence,
                                                  AnimationSequences.LaughSequence,
                                                  AnimationSequences.MockingSequence,
                                                  AnimationSequences.CaressSequence,
                                                  AnimationSequences.AngrySequence,
                                                  AnimationSequences.CrySequence,
                                                  AnimationSequences.SadSequence
                                              };

    public static int[] AvailableSequencesFrame =
                            {
                                0,
                                0,
                                0,
                                920,
                                0,
                                0,
                                377,
                                0
                            };

    public Button BtnUseCamera;
    public Button BtnSwitchCameraMode;
    public Button BtnTakePicture;
    public Button BtnChangePosing;
    public Button BtnBack;
    public GameObject CameraOverlayPrefab;
    public GameObject MruGO;
    public CanvasGroup MenuCanvasGroup;

    private CameraOverlayController _cameraOverlayController;
    private const int _defaultPosingFrame = 5;
    private int _currentPosingIndex;
    public Texture2D FadeTexture2D;
    public GameObject SmileysParent;
    public GameObject SmileysCircle;

    private SmileyButton _currentSmileyButton;


    private void Awake()
    {
        BtnUseCamera.onClick.AddListener(UseCamera);
        BtnSwitchCameraMode.onClick.AddListener(SwitchCameraMode);
        BtnTakePicture.onClick.AddListener(TakePicture);
    }

    /// <summary>
    /// Wraps the button in a closure, so each listener knows which smiley it belongs to.
    /// </summary>
    private UnityEngine.Events.UnityAction SmileyClicked(SmileyButton b)
    {
        return () => { SmileyButtonClickedInternal(b); };
    }

    /// <summary>
    /// Keeps exactly one smiley marked selected: clears the previous one (none on first use), marks
    /// the new one, and plays its pose.
    /// </summary>
    private void SmileyButtonClickedInternal(SmileyButton b)
    {
        if (_currentSmileyButton != null)
        {
            _currentSmileyButton.SelectionButton.SetSelected(false);
        }

        _currentSmileyButton = b;
        _currentSmileyButton.SelectionButton.SetSelected(true);

        _currentPosingIndex = _currentSmileyButton.Index;
        UpdatePosing();
    }

    private void UpdatePosing()
    {
        Pet.Instance.PetAnimationHandler.PlayAnimLoop(AvailableSequences[_currentPosingIndex]);
    }

    private void OnEnable()
    {
        PetGestures.Instance.Activate(false);
        MruGO.SetActive(true);

        // Rotates one full turn every 60 seconds and loops forever (-1 loops).
        SmileysCircle.transform.DORotate(Vector3.forward * 360, 60f, RotateMode.FastBeyond360).SetLoops(-1);

        var smileysButtons = SmileysParent.GetComponentsInChildren<SmileyButton>();
        smileysButtons.ForEach(b =>
        {
            // Clearing first stops listeners from piling up each time the menu is re-enabled.
            b.Button.onClick.RemoveAllListeners();
            b.Button.onClick.AddListener(SmileyClicked(b));
        });

        // Automatic animation is switched off so the looping pose chosen next is not overridden;
        // the first smiley is selected by default, so SmileysParent needs at least one
        // SmileyButton.
        Pet.Instance.PetAnimationHandler.Enabled = false;
        SmileyButtonClickedInternal(smileysButtons[0]);
    }

    private void OnDisable()
    {
        PetGestures.Instance.Activate(true);
        MruGO.SetActive(false);
        Pet.Instance.PetAnimationHandler.Enabled = true;
        // Clears the pose left over from photo mode once normal animation is back on.
        Pet.Instance.PetAnimationHandler.ResetStaticAnim();
    }

    /// <summary>
    /// Cycles through the poses and wraps to the start, so with 8 sequences index 7 steps to 0.
    /// </summary>
    private void ChangePosing()
    {
        _currentPosingIndex++;
        if (_currentPosingIndex >= AvailableSequences.Length)
        {
            _currentPosingIndex = 0;
        }

        UpdatePosing();
    }

    private void SwitchCameraMode()
    {
        _cameraOverlayController.SwitchCamera();
    }

    public void TakePicture()
    {
        StartCoroutine(InternalTakeScreenShot());
    }

    /// <summary>
    /// The 0.3 s wait outlasts the 0.25 s menu fade, so the captured frame has no menu on it.
    /// </summary>
    private System.Collections.IEnumerator InternalTakeScreenShot()
    {
        // cachage UI 
        Pet.Instance.FadeMainSceneElements(true, true);
        MenuCanvasGroup.DOFade(0f, .25f);
        // attente rendu UI 
        yield return new WaitForSeconds(.3f);

        Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_Camera");

        // The screenshot is taken only in the FadeOut callback, after both 0.05 s fades have
        // finished; the UI is restored right after.
        ScreenFader.Instance.FadeIn(.05f, () =>

        {
            ScreenFader.Instance.FadeOut(.05f, () =>

            {
                ScreenshotManager.TakeAndSendScreenShot();

                // affichage UI
                Pet.Instance.FadeMainSceneElements(false, true);
                MenuCanvasGroup.DOFade(1, .25f);
            });
        });
    }

    private void UseCamera()
    {
        // Each call creates a new overlay instance and keeps only the latest in the field.
        _cameraOverlayController =
            Instantiate(CameraOverlayPrefab).GetComponent<CameraOverlayController>();
    }
}
