/*
 * Drives the in-game HUD. It shows a connection warning every frame and builds an evolution gauge
 * from a prefab chosen by pet type, refreshing it every second. It also shows the growth bonus,
 * spawns hearts for likes gained through friend visits, places unequip pins next to equipped
 * skins, confirms disconnection and toggles the frost effect. Awake registers it as a pet data
 * listener. PlugToData then builds the gauge and unregisters, so it runs once per registration.
 * The heart coroutine and the heart click callback share the _toSpawn counter.
 */
using System;
using System.Collections;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InGameUIController : MonoBehaviour, PetDataListener
{
    public UiSettingsController UiSettingsController;
    public RectTransform EvolutionPanel;
    public GameObject DebugPanel1;
    private GameObject _previousMenuActivated;
    public MenuMain Menu;
    public Button UnequipHeadButton;
    public Button UnequipFaceButton;
    public Button UnequipAccessoryButton;
    public GameObject ImageConnected;
    public GameObject EvolutionFactorGameObject;
    public FriendVisitHeart FriendVisitHeartPrefab;
    /// <summary>
    /// Found inside the instantiated gauge prefab. It stays null until SetupEvolutionGauge runs,
    /// which the once-per-second refresh checks for.
    /// </summary>
    private Slider _evolutionSlider;

    public FrostEffect FrostEffect;
    /// <summary>
    /// Hearts still owed from the last visit check. Each spawn decrements it, whether the spawn
    /// comes from the coroutine or from a click.
    /// </summary>
    private long _toSpawn;

    private void Update()
    {
        // The indicator is shown while the API reports no connection.
        bool isDisconnected = !DofusPetsApi.Instance.Connected;
        ImageConnected.SetActive(isDisconnected);
    }

    public void PlugToData(PetDataController pet)
    {
        SetupEvolutionGauge(pet);
        RefreshEvolutionGauge();
        RefreshEvolutionFactor();

        // Unregistering here means later pet data notifications do not rebuild the gauge or
        // request visits again.
        GameHandler.Instance.RemovePetDataListener(this);

        NetCache.Instance.PetVisit(pet.Uid, visit => { StartCoroutine(SpawnVisitHeart(pet, visit)); }, true);
    }

    private IEnumerator SpawnVisitHeart(PetDataController pet, PetVisit visit)
    {
        // A missing Likes value counts as 0.
        long likes = visit.Likes.GetValueOrDefault();
        if (likes == pet.PetData.Likes)
        {
            yield break;
        }

        // For example, if the visit reports 35 likes and the pet data holds 30, 5 hearts are owed.
        // A lower visit count gives a negative value, and the loop below then does not run.
        _toSpawn = likes - pet.PetData.Likes;

        // The coroutine spawns at most 20 hearts, one every 0.1 s. With 50 owed, 20 come from here
        // and the other 30 come one per heart click through OnHeartDeleted.
        float localToSpawn = Mathf.Min(20f, _toSpawn);
        for (int i = 0; i < localToSpawn; i++)
        {
            yield return new WaitForSeconds(0.1f);
            // Checked on every step because clicks during the wait also spawn hearts and can bring
            // the counter to zero early.
            if (_toSpawn > 0L)
            {
                SpawnHeart();
            }
        }
    }


    /// <summary>
    /// Each heart's click callback spawns the next owed heart until the counter runs out.
    /// </summary>
    public void OnHeartDeleted()
    {
        if (_toSpawn > 0L)
        {
            SpawnHeart();
        }
    }

    private void SpawnHeart()
    {
        _toSpawn--;
        FriendVisitHeart heart = Instantiate(FriendVisitHeartPrefab, transform, false);
        heart.GetComponent<FriendVisitHeart>().OnClick = OnHeartDeleted;
        // Random local position within x -250..250 and y -200..100 relative to this controller.
        heart.transform.localPosition = new Vector3(UnityEngine.Random.Range(-250f, 250f), UnityEngine.Random.Range(-200f, 100f), 0);
    }

    private void SetupEvolutionGauge(PetDataController dataController)
    {
        // Clears any previous gauge so a new plug does not stack a second one.
        foreach (RectTransform child in EvolutionPanel)
        {
            Destroy(child.gameObject);
        }

        PetType type = dataController.PetType;
        // One prefab per pet AnimName must exist under Resources at this path.
        GameObject gaugeBg = (GameObject) Instantiate(Resources.Load("Prefabs/EvolutionGauges/btn_evolutionGaugeBg_" + type.AnimName));
        gaugeBg.GetComponent<RectTransform>().SetParent(EvolutionPanel, false);
        gaugeBg.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // The fill image can/should/will change shape from pet to pet, that why it is stored in a prefab instead of the base class
        _evolutionSlider = DrarovioUtils.FindRecursivelyByName(gaugeBg.transform, "pb_evolution").GetComponent<Slider>();
    }

    private void RefreshEvolutionGauge()
    {
        if (_evolutionSlider == null)
        {
            return;
        }
        // Called once per second by InvokeRepeating. It sets the slider to the pet's evolution
        // divided by the settings' maximum value.
        _evolutionSlider.value = GameHandler.Instance.PetDataController.Evolution / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
    }

    public void RefreshEvolutionFactor(bool bumping = false)
    {
        // The factor is truncated to a whole percent, e.g. 0.256 becomes 25. Anything under 0.01
        // becomes 0 and hides the label.
        int bonus = (int) (GameHandler.Instance.PetDataController.GetGrowthFactor() * 100f);
        EvolutionFactorGameObject.SetActive((bonus > 0));
        // A zero bonus returns here. A negative bonus hides the object but continues, and the
        // label is then set empty.
        if (Mathf.Approximately(0f, bonus))
        {
            return;
        }

        if (bumping)
        {
            // A 10% scale punch lasting one second, used when the bonus has just changed.
            EvolutionFactorGameObject.transform.DOPunchScale(Vector3.one * 0.1f, 1f);
        }
        EvolutionFactorGameObject.GetComponentInChildren<Text>().text = bonus <= 0 ? string.Empty : "+ " + bonus + "%";
    }

    void Awake()
    {
        // Registering in Awake lets the game handler call PlugToData once pet data is available.
        GameHandler.Instance.AddPetDataListener(this);
    }

    // Use this for initialization
    private void Start()
    {
        // Tweens the indicator from red back to its own colour, looping forever.
        ImageConnected.GetComponent<Image>().DOColor(Color.red, 1f).From().SetLoops(-1);
        // The first refresh runs immediately, then once every second.
        InvokeRepeating(nameof(RefreshEvolutionGauge), 0f, 1f);

        ResetDebugUi();
        // While this HUD is active, the back action quits the application.
        GlobalInputManager.Instance.OnBack(SceneHandler.ApplicationQuitAction);
    }

    public void ResetDebugUi()
    {
        // Debug UI shows only when the DebugMode pref is exactly 1.
        bool debugActive = (PlayerPrefs.GetInt("DebugMode") == 1);
        DebugPanel1.SetActive(debugActive);
    }

    public void OpenFriends()
    {
        Instantiate(GameHandler.Instance.FriendsPrefab);
    }

    public void UnEquipHeadSkin()
    {
        Pet.Instance.UnEquipSkin(SkinType.HEAD);
        DisableHeadDeletePin();
    }

    public void UnEquipFaceSkin()
    {
        Pet.Instance.UnEquipSkin(SkinType.FACE);
        DisableFaceDeletePin();
    }

    public void UnEquipAccessorySkin()
    {
        Pet.Instance.UnEquipSkin(SkinType.ACCESSORY);
        DisableAccessoryDeletePin();
    }

    public void OpenSpinWheel()
    {
        SceneHandler.Load("Scenes/spinWheel");
    }

    public void Disconnect()
    {
        UiMessageBoxController mb = MessageBox2.Instance.Create();
        mb.Message.text = TranslationBase.Instance.GetTranslationFor("DisconnectQuestion");

        mb.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), () =>
        {
            // The account is saved before saving is disabled. The reverse order would lose the
            // last save.
            SaveManager.Instance.SaveAccount();
            SaveManager.Instance.SaveEnabled = false; 
            
            User.Instance.Reset();
            FriendsManager.Instance.Clear();
            VersusRequestManager.Instance.Clear();
            VersusResultManager.Instance.Clear();
            GiftRequestManager.Instance.Clear();
            GardenMissionManager.Instance.Clear();
            IncubatorManager.Instance.Clear();
            NewsManager.Instance.Clear();
            
            // Removes the stored API key and refresh token before returning to the login scene.
            PlayerPrefs.DeleteKey("pelnerix.account.apiKey");
            PlayerPrefs.DeleteKey("pelnerix.account.refreshToken");
            
            SceneHandler.Load("Scenes/Login");
        });


        // NO has no action and only closes the box.
        mb.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), null);
        mb.ScrollIn();
    }

    public void EnableFaceDeletePin()
    {
        PetAnimationHandler handler = Pet.Instance.PetAnimationHandler;
        UnequipFaceButton.gameObject.SetActive(handler.IsSkinEquiped(SkinType.FACE));
        // The pin sits at x -150 and z -1, with y equal to the skin's y times 100. For example, a
        // skin at y 1.2 puts the pin at 120.
        UnequipFaceButton.transform.localPosition = new Vector3(-150, handler.SkinPosition(SkinType.FACE).y * 100, -1);
    }

    public void EnableHeadDeletePin()
    {
        PetAnimationHandler handler = Pet.Instance.PetAnimationHandler;
        UnequipHeadButton.gameObject.SetActive(handler.IsSkinEquiped(SkinType.HEAD));
        UnequipHeadButton.transform.localPosition = new Vector3(-150, handler.SkinPosition(SkinType.HEAD).y * 100, -1);
    }

    public void EnableAccessoryDeletePin()
    {
        PetAnimationHandler handler = Pet.Instance.PetAnimationHandler;
        UnequipAccessoryButton.gameObject.SetActive(handler.IsSkinEquiped(SkinType.ACCESSORY));
        UnequipAccessoryButton.transform.localPosition = new Vector3(-150, handler.SkinPosition(SkinType.ACCESSORY).y * 100, -1);
    }

    public void DisableFaceDeletePin()
    {
        UnequipFaceButton.gameObject.SetActive(false);
    }

    public void DisableHeadDeletePin()
    {
        UnequipHeadButton.gameObject.SetActive(false);
    }

    public void DisableAccessoryDeletePin()
    {
        UnequipAccessoryButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The effect is switched only on a state change, so repeated calls while it already matches do
    /// nothing.
    /// </summary>
    public void CheckFrostEffect(float speed = 0.2f)
    {
        bool enabled = FrostEffect.isActiveAndEnabled;
        bool needed = (GameHandler.Instance.PetDataController.HasState((int) PetState.FROZEN));
        if (needed && !enabled)
        {
            FrostEffect.Activate(true, speed);
        }
        else if (enabled && !needed)
        {
            FrostEffect.Activate(false, speed);
        }
    }
}
