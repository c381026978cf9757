/*
 * Keeps the scene's four stacked background layers, four decoration slots and a poo preview in
 * step with the pet's saved data. At Start it builds everything from that data; the equip, delete
 * and change methods then write new item ids back into it, send dress and undress analytics
 * events, and raise OnDecoChanged. A background change cross-fades every layer by fading in a
 * temporary copy of it. Background drags loop a preview against the current background until the
 * drop. Sound and particle settings are looked up from the current background's item id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

public class BackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Raised with the item id that was added or removed; a background change raises it twice, old
    /// id first and then new id.
    /// </summary>
    public event Action<int> OnDecoChanged;

    /// <summary>
    /// Set by the first instance to wake; any later instance destroys itself in Awake.
    /// </summary>
    public static BackgroundManager Instance;

    /// <summary>
    /// Indexes 0 to 3 are read throughout, so the list needs at least four entries, and index 1
    /// also hosts the background particle effect.
    /// </summary>
    public List<BackgroundInfo> Backgrounds = new List<BackgroundInfo>();

    /// <summary>
    /// Updated only after a background cross-fade ends, so the pet data can already hold the new id
    /// while this still holds the old one.
    /// </summary>
    public BackgroundItemInfo CurrentBackgroundItemInfo { get; private set; }
    public Decoration BottomLeftDecoration;
    public Decoration BottomRightDecoration;
    public Decoration TopLeftDecoration;
    public Decoration TopRightDecoration;

    public GameObject BottomLeftDecorationDeleteButton;
    public GameObject BottomRightDecorationDeleteButton;
    public GameObject TopLeftDecorationDeleteButton;
    public GameObject TopRightDecorationDeleteButton;

    private bool _side = true;
    private bool _toRight;
    /// <summary>
    /// Kept so OnBackgroundDrop can stop the loop that OnBackgroundDrag started.
    /// </summary>
    private IEnumerator _onBackgroundDragCoroutine;

    /// <summary>
    /// Preview of a dragged poo item; EquipPoo plays it and then hides it, and a hidden preview is
    /// replaced on the next poo drag.
    /// </summary>
    private GAFBakedMovieClip _fakePoo;
    /// <summary>
    /// The endless alpha pulse on the poo preview, killed by EquipPoo.
    /// </summary>
    private Sequence _sequence;

    void Awake()
    {
        if (Instance != null)
        {
            // The duplicate is removed at once, so its Start never runs and its handlers and
            // decorations are never wired.
            DestroyImmediate(gameObject, true);
        }
        else
        {
            Instance = this;
        }
    }

    void Start()
    {
        Debug.Log("Init background");
        // The background is set first so that ApplySounds and ApplyParticle read a non-null
        // CurrentBackgroundItemInfo.
        InitBackground();
        BottomLeftDecorationDeleteButton.GetComponentInChildren<Button>().onClick.AddListener(DeleteBottomLeftDecoration);
        BottomRightDecorationDeleteButton.GetComponentInChildren<Button>().onClick.AddListener(DeleteBottomRightDecoration);
        TopLeftDecorationDeleteButton.GetComponentInChildren<Button>().onClick.AddListener(DeleteTopLeftDecoration);
        TopRightDecorationDeleteButton.GetComponentInChildren<Button>().onClick.AddListener(DeleteTopRightDecoration);
        InitDecorations();
    }

    private void InitBackground()
    {
        var petDataController = GameHandler.Instance.PetDataController;
        var backgroundId = petDataController.PetData.Background;
        var defaultBackgroundItemId = PetSettingsHandler.Instance.PetSettings.DefaultBackgroundItemId;

        // A stored id of 0 or below means no choice was saved, so the default item id from the pet
        // settings is used instead.
        CurrentBackgroundItemInfo = (BackgroundItemInfo) ItemManager.Instance.ItemsInfos[backgroundId > 0 ? backgroundId : defaultBackgroundItemId];

        Backgrounds[0].Background.sprite = CurrentBackgroundItemInfo.BackgroundTexture1;
        Backgrounds[1].Background.sprite = CurrentBackgroundItemInfo.BackgroundTexture2;
        Backgrounds[2].Background.sprite = CurrentBackgroundItemInfo.BackgroundTexture3;
        Backgrounds[3].Background.sprite = CurrentBackgroundItemInfo.BackgroundTexture4;

        ApplySounds();
        ApplyParticle();
    }

    private void InitDecorations()
    {
        // All four slots must be assigned before anything is set up; if any one is missing, none
        // of them are.
        if (!BottomLeftDecoration || !BottomRightDecoration || !TopLeftDecoration || !TopRightDecoration)
        {
            return;
        }

        var petDataController = GameHandler.Instance.PetDataController;
        BottomLeftDecoration.InitWithItem(petDataController.PetData.BottomLeftDecoration);
        BottomRightDecoration.InitWithItem(petDataController.PetData.BottomRightDecoration);
        TopLeftDecoration.InitWithItem(petDataController.PetData.TopLeftDecoration);
        TopRightDecoration.InitWithItem(petDataController.PetData.TopRightDecoration);
    }

    public void ChangeBackground(BackgroundItemInfo item)
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        // Re-equipping the current background does nothing, so no duplicate analytics events are
        // sent.
        if (petData.Background == item.ItemId)
        {
            return;
        }

        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = petData.Background
        });

        // The pet data changes at once, but the switch on screen and CurrentBackgroundItemInfo
        // wait for the cross-fade coroutine.
        petData.Background = item.ItemId;

        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = item.ItemId
        });

        PetDesireManager.Instance.CheckDesire(GameHandler.Instance.PetDataController, PetDesireManager.DesireType.Backgrounds, item.ItemId);

        StartCoroutine(ChangeBackgroundAndUnload(item));
    }

    private IEnumerator ChangeBackgroundAndUnload(BackgroundItemInfo item)
    {
        // With a zero duration the layers swap at once, and the temporary copies are destroyed
        // about 0.1 seconds later.
        yield return StartCoroutine(ChangeBackgroundsInternal(item, 0f));

        var oldItemId = CurrentBackgroundItemInfo.ItemId;
        // The old item is unloaded only after the fade, because its sprites were still shown on
        // the copies until then.
        CurrentBackgroundItemInfo.Unload();
        CurrentBackgroundItemInfo = item;
        var newItemId = CurrentBackgroundItemInfo.ItemId;

        /* Sounds */

        ApplySounds();

        /* Particles */

        ApplyParticle();

        /* Event */

        OnDecoChanged?.Invoke(oldItemId);
        OnDecoChanged?.Invoke(newItemId);
    }

    public void OnDecorationDrag(DecorationItemInfo decorationItemInfo)
    {
        switch (decorationItemInfo.DecorationType)
        {
            case DecorationType.TOP:
                TopLeftDecoration.FadeDecoration(decorationItemInfo);
                TopRightDecoration.FadeDecoration(decorationItemInfo);
                break;
            case DecorationType.FLOOR:
                BottomLeftDecoration.FadeDecoration(decorationItemInfo);
                BottomRightDecoration.FadeDecoration(decorationItemInfo);
                break;
            case DecorationType.POO:
            {
                // While a preview is visible, either pulsing or playing after EquipPoo, a new poo
                // drag leaves it alone.
                if (_fakePoo != null && _fakePoo.gameObject.activeSelf)
                {
                    return;
                }

                if (_fakePoo != null)
                {
                    DestroyImmediate(_fakePoo.gameObject);
                }

                var id = decorationItemInfo.PooAnimation;

                var original = AnimationResourceLibrary.Instance.GetPooAnimation(id);
                var poo = Instantiate(original);
                // The preview is placed half a unit below the pet and scaled down to 1/40 of the
                // prefab's size.
                poo.transform.localPosition = Pet.Instance.transform.position + Vector3.down * 0.5f;
                poo.transform.localScale = Vector3.one * (1f / 40f);

                _fakePoo = poo.GetComponent<GAFBakedMovieClip>();
                _fakePoo.reload();
                _fakePoo.settings.playAutomatically = false;
                _sequence = DOTween.Sequence();
                // The alpha goes from 1 to 0 over one second and back to 1 over one second, and
                // SetLoops(-1) repeats this until EquipPoo kills it.
                _sequence.Append(DOTween.To(() => _fakePoo.GetAlpha(), a => _fakePoo.SetAlpha(a), 0f, 1f))
                    .Append(DOTween.To(() => _fakePoo.GetAlpha(), a => _fakePoo.SetAlpha(a), 1f, 1f))
                    .SetLoops(-1).Play();
                break;
            }
        }
    }

    /// <summary>
    /// Needs _fakePoo and _sequence from an earlier poo drag. The pet data is updated at once, but
    /// PooManager gets the new id only after the preview's single play ends, and the preview is
    /// then hidden.
    /// </summary>
    public void EquipPoo(DecorationItemInfo deco)
    {
        var pooItemId = deco.ItemId;
        GameHandler.Instance.PetDataController.PetData.PooItemId = pooItemId;

        _sequence.Kill();
        _fakePoo.SetAlpha(1);

        _fakePoo.play();
        _fakePoo.on_stop_play += clip =>
        {
            PooManager.Instance.SetPooItemId(pooItemId);
            _fakePoo.gameObject.SetActive(false);
        };
    }

    public void OnDecorationDrop()
    {
        // Reloads every slot from the pet data, which undoes any fading started by
        // OnDecorationDrag.
        InitDecorations();
    }

    public void DisableDecorationsDeletePin()
    {
        // Each button shrinks to zero over 0.2 seconds and is only deactivated when that tween
        // finishes.
        BottomLeftDecorationDeleteButton.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { BottomLeftDecorationDeleteButton.gameObject.SetActive(false); });
        BottomRightDecorationDeleteButton.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { BottomRightDecorationDeleteButton.gameObject.SetActive(false); });
        TopLeftDecorationDeleteButton.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { TopLeftDecorationDeleteButton.gameObject.SetActive(false); });
        TopRightDecorationDeleteButton.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { TopRightDecorationDeleteButton.gameObject.SetActive(false); });
    }

    public void EnableDecorationsDeletePin()
    {
        var bl = BottomLeftDecoration.SpriteRenderer.sprite;
        var br = BottomRightDecoration.SpriteRenderer.sprite;
        var tl = TopLeftDecoration.SpriteRenderer.sprite;
        var tr = TopRightDecoration.SpriteRenderer.sprite;
        // A Sprite converts to false when it is null, so only slots that currently show a sprite
        // get a visible delete button.
        BottomLeftDecorationDeleteButton.gameObject.SetActive(bl);
        BottomRightDecorationDeleteButton.gameObject.SetActive(br);
        TopLeftDecorationDeleteButton.gameObject.SetActive(tl);
        TopRightDecorationDeleteButton.gameObject.SetActive(tr);

        BottomLeftDecorationDeleteButton.transform.DOScale(Vector3.one, 0.2f);
        BottomRightDecorationDeleteButton.transform.DOScale(Vector3.one, 0.2f);
        TopLeftDecorationDeleteButton.transform.DOScale(Vector3.one, 0.2f);
        TopRightDecorationDeleteButton.transform.DOScale(Vector3.one, 0.2f);
    }

    public void EquipBottomLeftDecoration(DecorationItemInfo item)
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        // Equipping the item already in this slot does nothing.
        if (petData.BottomLeftDecoration == item.ItemId)
        {
            return;
        }

        if (petData.BottomLeftDecoration != 0)
        {
            // Clearing the old item first sends its undress event, saves the pet with the slot
            // empty and raises OnDecoChanged with the old id.
            DeleteBottomLeftDecoration();
        }

        BottomLeftDecoration.SetDecoration(item);

        EnableDecorationsDeletePin();

        PetDesireManager.Instance.CheckDesire(GameHandler.Instance.PetDataController, PetDesireManager.DesireType.Decorations, item.ItemId);

        // Unlike the delete path, no SavePet call is made after this assignment.
        petData.BottomLeftDecoration = item.ItemId;
        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = item.ItemId
        });

        CheckDecorationAchievement();

        OnDecoChanged?.Invoke(item.ItemId);
    }

    /// <summary>
    /// Counts the slots holding a positive id and reports that count as the Decorate achievement
    /// value. For example, bottom-left and top-right filled gives 2.
    /// </summary>
    private static void CheckDecorationAchievement()
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        var value = 0;
        if (petData.BottomLeftDecoration > 0)
        {
            value++;
        }

        if (petData.BottomRightDecoration > 0)
        {
            value++;
        }

        if (petData.TopLeftDecoration > 0)
        {
            value++;
        }

        if (petData.TopRightDecoration > 0)
        {
            value++;
        }

        AchievementManager.Instance.SetAchievementValue(AchievementEvent.Decorate, value);
    }

    public void EquipBottomRightDecoration(DecorationItemInfo item)
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        if (petData.BottomRightDecoration == item.ItemId)
        {
            return;
        }

        if (petData.BottomRightDecoration != 0)
        {
            DeleteBottomRightDecoration();
        }

        BottomRightDecoration.SetDecoration(item);

        EnableDecorationsDeletePin();

        PetDesireManager.Instance.CheckDesire(GameHandler.Instance.PetDataController, PetDesireManager.DesireType.Decorations, item.ItemId);

        petData.BottomRightDecoration = item.ItemId;
        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = item.ItemId
        });

        CheckDecorationAchievement();

        OnDecoChanged?.Invoke(item.ItemId);
    }

    public void EquipTopLeftDecoration(DecorationItemInfo item)
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        if (petData.TopLeftDecoration == item.ItemId)
        {
            return;
        }

        if (petData.TopLeftDecoration != 0)
        {
            DeleteTopLeftDecoration();
        }

        TopLeftDecoration.SetDecoration(item);

        EnableDecorationsDeletePin();

        PetDesireManager.Instance.CheckDesire(GameHandler.Instance.PetDataController, PetDesireManager.DesireType.Decorations, item.ItemId);

        petData.TopLeftDecoration = item.ItemId;
        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = item.ItemId
        });

        CheckDecorationAchievement();

        OnDecoChanged?.Invoke(item.ItemId);
    }

    public void EquipTopRightDecoration(DecorationItemInfo item)
    {
        var petData = GameHandler.Instance.PetDataController.PetData;
        if (petData.TopRightDecoration == item.ItemId)
        {
            return;
        }

        if (petData.TopRightDecoration != 0)
        {
            DeleteTopRightDecoration();
        }

        TopRightDecoration.SetDecoration(item);

        EnableDecorationsDeletePin();

        PetDesireManager.Instance.CheckDesire(GameHandler.Instance.PetDataController, PetDesireManager.DesireType.Decorations, item.ItemId);

        petData.TopRightDecoration = item.ItemId;
        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = item.ItemId
        });

        CheckDecorationAchievement();

        OnDecoChanged?.Invoke(item.ItemId);
    }

    public void DeleteBottomLeftDecoration()
    {
        // A short 0.1 punch on the button, lasting 0.2 seconds with 10 vibrations, shows that the
        // press was taken.
        BottomLeftDecorationDeleteButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10);
        var petDataController = GameHandler.Instance.PetDataController;
        // The id is read before it is cleared, so the analytics event and OnDecoChanged name the
        // removed item; for an empty slot both carry 0.
        var itemId = petDataController.PetData.BottomLeftDecoration;
        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = itemId
        });

        // The slot is cleared in the data before SavePet, so the save already holds the empty
        // slot.
        petDataController.PetData.BottomLeftDecoration = 0;
        BottomLeftDecoration.DeleteItem();
        EnableDecorationsDeletePin();
        SaveManager.Instance.SavePet();

        OnDecoChanged?.Invoke(itemId);
    }

    public void DeleteBottomRightDecoration()
    {
        BottomRightDecorationDeleteButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10);
        var petDataController = GameHandler.Instance.PetDataController;
        var itemId = petDataController.PetData.BottomRightDecoration;
        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = itemId
        });

        petDataController.PetData.BottomRightDecoration = 0;
        BottomRightDecoration.DeleteItem();
        EnableDecorationsDeletePin();
        SaveManager.Instance.SavePet();

        OnDecoChanged?.Invoke(itemId);
    }

    public void DeleteTopLeftDecoration()
    {
        TopLeftDecorationDeleteButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10);
        var petDataController = GameHandler.Instance.PetDataController;
        var itemId = petDataController.PetData.TopLeftDecoration;
        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = itemId
        });

        petDataController.PetData.TopLeftDecoration = 0;
        TopLeftDecoration.DeleteItem();
        EnableDecorationsDeletePin();
        SaveManager.Instance.SavePet();

        OnDecoChanged?.Invoke(itemId);
    }

    public void DeleteTopRightDecoration()
    {
        TopRightDecorationDeleteButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10);
        var petDataController = GameHandler.Instance.PetDataController;
        var itemId = petDataController.PetData.TopRightDecoration;
        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = itemId
        });

        petDataController.PetData.TopRightDecoration = 0;
        TopRightDecoration.DeleteItem();
        EnableDecorationsDeletePin();
        SaveManager.Instance.SavePet();

        OnDecoChanged?.Invoke(itemId);
    }

    /// <summary>
    /// Cross-fades all four layers to the given item, then waits duration plus 0.1 seconds before
    /// destroying the copies. With the default 0.5 that wait is 0.6 seconds, so every fade has
    /// finished first.
    /// </summary>
    private IEnumerator ChangeBackgroundsInternal(BackgroundItemInfo backgroundItemInfo, float duration = 0.5f)
    {
        List<GameObject> toDelete = new List<GameObject>();

        toDelete.Add(ChangeBackgroundInternal(duration, Backgrounds[0], backgroundItemInfo.BackgroundTexture1));
        toDelete.Add(ChangeBackgroundInternal(duration, Backgrounds[1], backgroundItemInfo.BackgroundTexture2));
        toDelete.Add(ChangeBackgroundInternal(duration, Backgrounds[2], backgroundItemInfo.BackgroundTexture3));
        toDelete.Add(ChangeBackgroundInternal(duration, Backgrounds[3], backgroundItemInfo.BackgroundTexture4));

        yield return new WaitForSeconds(duration + 0.1f);

        // Each entry is one layer's temporary copy that held the old sprite.
        for (int i = toDelete.Count - 1; i >= 0; i--)
        {
            Destroy(toDelete[i]);
        }
    }

    private static GameObject ChangeBackgroundInternal(float duration, BackgroundInfo info, Sprite texture)
    {
        var background = info.Background;
        var go = background.gameObject;
        // The copy is made before the sprite swap, so it starts out as a full-opacity sibling
        // under the same parent, with the same children.
        var duplicatedGo = Instantiate(go, go.transform.parent);

        var oldSprite = background.sprite;
        // The real layer goes transparent with the new sprite and fades in while the copy fades
        // out, which gives the cross-fade.
        background.color = new Color(1, 1, 1, 0);
        background.sprite = texture;

        var duplicated = duplicatedGo.GetComponent<SpriteRenderer>();
        duplicated.sprite = oldSprite;

        background.DOFade(1, duration);
        duplicated.DOFade(0, duration);
        return duplicatedGo;
    }

    public void OnBackgroundDrag(BackgroundItemInfo backgroundItemInfo)
    {
        DestroyParticle();
        // The enumerator is stored so that OnBackgroundDrop can stop this same loop.
        _onBackgroundDragCoroutine = OnBackgroundDragCoroutine(backgroundItemInfo);
        StartCoroutine(_onBackgroundDragCoroutine);
    }

    /// <summary>
    /// Alternates forever: a 1 second fade to the dragged item, a 1 second hold, a 1 second fade
    /// back to the current item and another 1 second hold.
    /// </summary>
    private IEnumerator OnBackgroundDragCoroutine(BackgroundItemInfo backgroundItemInfo)
    {
        while (true)
        {
            yield return StartCoroutine(ChangeBackgroundsInternal(backgroundItemInfo, 1));
            yield return new WaitForSeconds(1f);
            yield return StartCoroutine(ChangeBackgroundsInternal(CurrentBackgroundItemInfo, 1));
            yield return new WaitForSeconds(1f);
        }
    }

    public void OnBackgroundDrop()
    {
        // Needs a prior OnBackgroundDrag. Stopping the outer loop leaves any cross-fade already in
        // progress running, and that fade still destroys its own copies.
        StopCoroutine(_onBackgroundDragCoroutine);
        // Returns to the current background with the default 0.5 second fade and then puts back
        // the particle removed at drag start.
        StartCoroutine(ChangeBackgroundsInternal(CurrentBackgroundItemInfo));
        ApplyParticle();
    }

    public bool IsEquipped(int itemId)
    {
        // An item counts as equipped if it is in any of the four slots or is the current
        // background.
        return TopLeftDecoration.ItemId == itemId
               || TopRightDecoration.ItemId == itemId
               || BottomLeftDecoration.ItemId == itemId
               || BottomRightDecoration.ItemId == itemId
               || CurrentBackgroundItemInfo.ItemId == itemId;
    }

    private void ApplySounds()
    {
        var index = GetSoundsId();
        var audioManager = AudioManager.Get();
        audioManager.UpdateParameterValue(AudioParameterLink.Background, index);
        // NotifyStateEnter is run as a coroutine, so the state change may finish on later frames.
        StartCoroutine(audioManager.NotifyStateEnter("MainScene"));
    }

    /// <summary>
    /// Maps the current background's item id to the value sent as the Background audio parameter;
    /// for example, 1004 gives 1. Any id not listed throws ArgumentOutOfRangeException, which stops
    /// InitBackground or ChangeBackgroundAndUnload partway.
    /// </summary>
    public float GetSoundsId()
    {
        return (float) CurrentBackgroundItemInfo.ItemId switch
        {
            1000 => 0,
            1001 => 0,
            1002 => 0,
            1003 => 3,
            1004 => 1,
            1005 => 2,
            1006 => 4,
            1008 => 5,
            1007 => 0,
            1009 => 1,
            1010 => 0,
            1011 => 1,
            1012 => 0,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private void ApplyParticle()
    {
        // The prefab is fetched before the old effect is removed, so an unlisted id throws and
        // leaves the old effect in place.
        var fx = GetParticle(CurrentBackgroundItemInfo.ItemId);
        DestroyParticle();
        // The effect is parented to layer 1 with worldPositionStays false, so it takes its local
        // placement from the prefab.
        Instantiate(fx, Backgrounds[1].Background.transform, false);
    }

    /// <summary>
    /// Loads the layer-2 particle prefab for a background item id from Resources; unlisted ids
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    public ParticleSystem GetParticle(int itemId)
    {
        return itemId switch
        {
            1000 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Forest_FXs_Layer2"),
            1001 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Meadow_FXs_Layer2"),
            1002 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Tuto_FXs_Layer2"),
            1003 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Night_FXs_Layer2"),
            1004 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/IceField_FXs_Layer2"),
            1005 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/WheatField_FXs_Layer2"),
            1006 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Beach_FXs_Layer2"),
            1008 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Stadium_FXs_Layer2"),
            1007 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Coqueline_FXs_Layer2"),
            1009 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Eca_FXs_Layer2"),
            1010 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Enu_FXs_Layer2"),
            1011 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Nowel_FXs_Layer2"),
            1012 => Resources.Load<ParticleSystem>("FXs/ParticleSystems/BackGrounds/Halouine_FXs_Layer2"),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private void DestroyParticle()
    {
        // Only the first particle system found under layer 1 is removed; Destroy takes effect at
        // the end of the frame.
        var fx = Backgrounds[1].Background.GetComponentInChildren<ParticleSystem>();
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }
    }

    /// <summary>
    /// Serializable so the Backgrounds list can be filled in the Unity inspector, one
    /// SpriteRenderer per layer.
    /// </summary>
    [Serializable]
    public class BackgroundInfo
    {
        public SpriteRenderer Background;
    }
}
