/*
 * Runs the egg-creation screen: six egg buttons, of which at most one is selected at a time, a
 * name field, and a play button that creates the pet on the server. Start fills a pool of eggs and
 * selects the first breed, and Update periodically shakes or rocks a random unselected egg drawn
 * from that pool. The breed callbacks record the chosen breed. After its punch animation, the play
 * button triggers CreatePet, which sends name, breed and birth date. On success the pet data is
 * stored and the main scene loads; on error a message box allows a retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelnerix.OMG.Audio;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using UnityEngine.SceneManagement;

public class EggCreationHandler : MonoBehaviour
{
    public InputField NameField;
    public Button RandomNameBtn;
    public Button PlayBtn;

    public EggCreationButton Btn01;
    public EggCreationButton Btn02;
    public EggCreationButton Btn03;
    public EggCreationButton Btn04;
    public EggCreationButton Btn05;
    public EggCreationButton Btn06;

    /// <summary>
    /// Currently selected button, null until the first selection; OnButtonSelected unselects it
    /// before selecting another.
    /// </summary>
    private EggCreationButton _previousButton;
    /// <summary>
    /// Eggs not yet picked for an idle animation; PickRandomEgg removes each pick and refills the
    /// pool when it is empty, so each egg gets one turn per round.
    /// </summary>
    private List<EggCreationButton> _eggList = new List<EggCreationButton>();
    private NetworkDrarovioType _breed;

    /// <summary>
    /// Blocks repeated CreatePet calls; only the error box's OK button clears it, since success
    /// leaves the scene.
    /// </summary>
    private bool _creationStarted = false;

    /// <summary>
    /// Range in seconds between idle animations, read by RefreshShakeDuration.
    /// </summary>
    private const float MinShakeDuration = 3;
    private const float MaxShakeDuration = 5;
    /// <summary>
    /// Time.time at which Update next animates an egg; it starts at 0, so the first Update animates
    /// at once.
    /// </summary>
    private float _nextTime;

    private GameObject _loadingCanvas;

    void Start()
    {
        // The dragon egg's padlock is hidden once a pet is finished, the same check
        // OnBreed04Selected uses to allow the selection.
        if (User.Instance.HasOnePetFinished())
            Btn04.transform.Find("PadLock").gameObject.SetActive(false);

        // The pool is filled before the first Update draws from it, and selecting breed 01 gives
        // the screen a default breed.
        FillEggList();
        OnBreed01Selected();
    }

    private void FillEggList()
    {
        _eggList.Add(Btn01);
        _eggList.Add(Btn02);
        _eggList.Add(Btn03);
        _eggList.Add(Btn04);
        _eggList.Add(Btn05);
        _eggList.Add(Btn06);
    }

    private void RefreshShakeDuration()
    {
        // Float Range, so any delay between 3 and 5 seconds; a roll of 4.2 schedules the next
        // animation 4.2 s from now.
        var duration = UnityEngine.Random.Range(MinShakeDuration, MaxShakeDuration);
        _nextTime = Time.time + duration;
    }

    private void Update()
    {
        if (_nextTime > Time.time)
            return;

        RefreshShakeDuration();

        // The selected egg still uses up its turn in the round; it is simply skipped with no
        // animation.
        var egg = PickRandomEgg();
        if (egg.Selected)
            return;

        // Half the time a short scale shake, otherwise a rock to each side.
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
            egg.Egg.DOShakeScale(0.2f + UnityEngine.Random.Range(0.1f, 0.5f), 0.05f + UnityEngine.Random.Range(0.025f, 0.05f), 10, 90f).Play();
        else
        {
            // The pivot is set to (0.5, 0) for the rocking and set back to (0.5, 0.5) when the
            // sequence completes.
            egg.Egg.SetPivot(new Vector2(0.5f, 0f));
            // Tilts to a z angle of -2 to -4 degrees, then to +2 to +4, then back to zero, over
            // 0.4 s in all.
            DOTween.Sequence()
                .Append(egg.Egg.DORotate(Vector3.back * UnityEngine.Random.Range(2f, 4f), 0.1f))
                .Append(egg.Egg.DORotate(Vector3.forward * UnityEngine.Random.Range(2f, 4f), 0.2f))
                .Append(egg.Egg.DORotate(Vector3.zero, 0.1f))
                .OnComplete(() =>
                {
                    egg.Egg.SetPivot(new Vector2(0.5f, 0.5f));
                });
        }
    }

    private EggCreationButton PickRandomEgg()
    {
        if (_eggList.Count == 0)
            FillEggList();

        // Integer Range excludes the maximum, so the index runs from 0 to Count - 1.
        EggCreationButton egg = _eggList[UnityEngine.Random.Range(0, _eggList.Count)];
        _eggList.Remove(egg);
        return egg;
    }

    /// <summary>
    /// Intended to : Callback to toggle on-off the button's selection state.
    /// <param name="button">The toggled button.</param>
    /// </summary>
    private void OnButtonSelected(EggCreationButton button)
    {
        // Re-selecting the selected egg does nothing, so no click sound plays and its jump loop
        // keeps running.
        if (button.Selected)
            return;

        // Deselect the currently selected button, if any.
        if (_previousButton != null)
            _previousButton.Unselect();

        // Select the newly selected button.
        button.Select();
        _previousButton = button;

        // Play sound effects
        AudioManager.Play("event:/GUI/GUI_Clic");
    }

    public void OnBreed01Selected()
    {
        OnButtonSelected(Btn01);
        // The breed is stored after the selection and later sent by CreatePet cast to int.
        _breed = NetworkDrarovioType.CHACHA; // send to api
    }

    public void OnBreed02Selected()
    {
        OnButtonSelected(Btn02);
        _breed = NetworkDrarovioType.TOFU; // send to api
    }

    public void OnBreed03Selected()
    {
        OnButtonSelected(Btn03);
        _breed = NetworkDrarovioType.BOON; // send to api
    }

    public void OnBreed04Selected()
    {
        // Without a finished pet, a message box explains the lock and neither the selection nor
        // _breed changes.
        if (!User.Instance.HasOnePetFinished())
        {
            var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("FINISH_PET_TO_UNLOCK_DRAGON");
            messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
            messageBox.ScrollIn();
            return;
        }
        OnButtonSelected(Btn04);
        _breed = NetworkDrarovioType.DRAGON; // send to api
    }

    public void OnGenerateRandomName()
    {
        NameField.text = (NameGenerator.GenPetName());
    }

    public void OnPlayButtonClick()
    {
        // Audio Manager
        AudioManager.Play("event:/GUI/GUI_MenuStart");

        // Init loading Canvas
        if (_loadingCanvas == null)
            _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);

        // Creation starts only when the punch finishes; each click queues a CreatePet call, and
        // _creationStarted lets the first one through.
        PlayBtn.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f).OnComplete(CreatePet);
    }

    private void CreatePet()
    {
        if (_creationStarted)
            return;

        // Audio Manager
        AudioManager.Play("event:/GUI/GUI_Clic");

        // Set before the request, so a second punch that completes while it is pending returns
        // early.
        _creationStarted = true;
        // An empty field gets a generated name, a typed name is trimmed, and the birth date is
        // local time with seven fractional digits and the UTC offset in invariant culture.
        var creation = new Com.Pelnerix.Dofuspets.Swagger.Model.Creation
        {
            Name = !string.IsNullOrEmpty(NameField.text) ? NameField.text.Trim() : NameGenerator.GenPetName(),
            Breed = (int)_breed,
            BirthDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", System.Globalization.CultureInfo.InvariantCulture)
        };

        DofusPetsApi.Instance.DrarovioCreate(creation)
            .OnSuccess(drarovio =>
            {
                Debug.Log("DrarovioCreate success");
                var data = new PetData();
                data.FromNetwork(drarovio);
                // The starting stats overwrite whatever FromNetwork set for these fields before
                // the data is handed to GameHandler.
                InitializePet(data);
                GameHandler.Instance.SetPetData(data);
                GameHandler.Instance.PetDataController.LastGiftDate = DateTime.Now;
                GameHandler.Instance.NewPet = true;
                SceneHandler.Load("Scenes/main");
            })
            .OnError(e =>
            {
                Debug.LogWarning("DrarovioCreate error : " + e);
                // The loading canvas is destroyed and cleared so that the next play click creates
                // a new one.
                if (_loadingCanvas != null)
                    Destroy(_loadingCanvas);
                _loadingCanvas = null;
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                // The message depends on whether the API still reports a connection.
                var key = DofusPetsApi.Instance.Connected ? "UpdatePetError" : "VerifyConnection";
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor(key);
                // Creation can be retried only after the player dismisses this box.
                messageBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"),
                () => { _creationStarted = false; });
                messageBox.ScrollIn();
            })
            .Call();
    }

    /// <summary>
    /// Starting stats for a new pet: full health and energy, happiness 20, hunger 10 and weight 0.
    /// </summary>
    private static void InitializePet(PetData pet)
    {
        pet.Health = 100f;
        pet.Happiness = 20f;
        pet.Hungriness = 10f;
        pet.Energy = 100f;
        pet.Weight = 0f;
    }
}
