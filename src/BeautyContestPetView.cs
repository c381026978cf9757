/*
 * Renders one beauty-contest entry as a still picture: the pet frozen on a chosen pose frame with
 * its skins, its poos, a four-layer background and four corner decorations. InitPet builds a
 * private PetData from the entry, plugs it into the animation handler, freezes the pose through
 * SetPosing, then fills the poos, background and decorations. Zoom toggles a close-up that moves
 * and scales this view while the other active views of this type are hidden and later restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.UI;

public class BeautyContestPetView : MonoBehaviour
{
    public SpriteRenderer BgLayer01;
    public SpriteRenderer BgLayer02;
    public SpriteRenderer BgLayer03;
    public SpriteRenderer BgLayer04;

    public SpriteRenderer TopLeftDecoration;
    public SpriteRenderer TopRightDecoration;
    public SpriteRenderer BottomLeftDecoration;
    public SpriteRenderer BottomRightDecoration;

    public PetAnimationHandler PetAnimationHandler;
    public PooDisplayer PooDisplayer;
    public Text PlayerPetname;

    public GameObject PictureRoot;
    [HideInInspector]
    public BeautyContestPet BeautyContestPet;

    /// <summary>
    /// Private preview data, replaced on every InitPet so skins from a previous entry are not
    /// carried over.
    /// </summary>
    private readonly PetDataController _fakePet = new PetDataController();
    private bool _zoomMode;
    private Vector3 _basePosition;
    /// <summary>
    /// Views hidden by the last zoom-in; filled only there and emptied on zoom-out.
    /// </summary>
    private List<BeautyContestPetView> _lazyOthers;
    private float _baseScale;

    // Use this for initialization
    private void Start()
    {
        // Unity calls OnEnable before Start, so the picture is first shown by OnEnable and then
        // hidden here if no entry has been set yet.
        if(BeautyContestPet == null && PictureRoot != null)
            PictureRoot.SetActive(false);

        _basePosition = transform.position;
        _baseScale = transform.localScale.x;
    }

    private void OnEnable()
    {
        if (PictureRoot != null)
            PictureRoot.SetActive(true);
    }

    public void InitPet(BeautyContestPet beautyContestPet)
    {
        BeautyContestPet = beautyContestPet;

        if (PlayerPetname != null)
            PlayerPetname.text = BeautyContestPet.Creation.Name;

        int animFrame = beautyContestPet.AnimationIndex.GetValueOrDefault();

        Evolution evo = beautyContestPet.Evolution;
        // The server's age and evolution type are mapped through EvolutionManager to the local
        // values stored in PetData.
        LocalEvolution localEvo = EvolutionManager.Instance.GetEvolution(evo.Age.GetValueOrDefault(), evo.Type.GetValueOrDefault());

        // we create a separate data just for this
        _fakePet.PetData = new PetData()
        {
            Age = (int)localEvo.AgeType,
            EvolutionTypeId = (int)localEvo.EvolutionType,
            DrarovioTypeId = beautyContestPet.Creation.Breed.GetValueOrDefault()
        };

        // Slots with a null or non-positive id produce no skin.
        if (beautyContestPet.Customization.Hat != null &&
            beautyContestPet.Customization.Hat.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.HEAD,
                ItemId = beautyContestPet.Customization.Hat.GetValueOrDefault()
            });
        if (beautyContestPet.Customization.Mask != null &&
            beautyContestPet.Customization.Mask.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.FACE,
                ItemId = beautyContestPet.Customization.Mask.GetValueOrDefault()
            });
        if (beautyContestPet.Customization.Accessory != null &&
            beautyContestPet.Customization.Accessory.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.ACCESSORY,
                ItemId = beautyContestPet.Customization.Accessory.GetValueOrDefault()
            });

        PetAnimationHandler.PlugToData(_fakePet);
        var gaf = PetAnimationHandler.GafMovieClip;
        // Autoplay off and a single-play wrap mode keep the clip on the frame SetPosing selects.
        gaf.settings.playAutomatically = false;
        gaf.settings.wrapMode = GAFWrapMode.Once;
        // AnimationIndex picks the frame from AvailableSequencesFrame and also serves as the
        // sequence index, so it must be valid for both tables.
        SetPosing(MenuCamera.AvailableSequencesFrame[animFrame], animFrame);

        // Each poo is placed at its server X and Y with z 0, and all use the entry's single
        // PooItemId.
        var poos = beautyContestPet.Poos.Select(poo => new SerializableVector3(poo.X.GetValueOrDefault(), poo.Y.GetValueOrDefault(), 0)).ToList();
        poos.ForEach(v =>
        {
            var poo = PooDisplayer.SpawnPoo(v);
            poo.SetItemId(beautyContestPet.Customization.PooItemId.GetValueOrDefault());
        });

        InitBg(beautyContestPet.Customization);
        InitDeco(beautyContestPet.Decoration);

        if(PictureRoot != null)
            PictureRoot.SetActive(true);
    }

    public void SetPosing(int animationFrame, int sequenceIndex)
    {
        var gaf = PetAnimationHandler.GafMovieClip;
        // Sets the sequence without playing it, then stops on the given frame.
        gaf.setSequence(MenuCamera.AvailableSequences[sequenceIndex].MiddleSequence, false);
        gaf.gotoAndStop((uint)animationFrame);
    }

    private void InitBg(Customization custo)
    {
        var itemsInfossss = ItemManager.Instance.ItemsInfos;
        var temp = PetSettingsHandler.Instance.PetSettings.DefaultBackgroundItemId;
        // A missing or non-positive Background falls back to the default from PetSettings; if the
        // item is not a BackgroundItemInfo the method returns and the layers keep their previous
        // sprites.
        var bgPatronageItemInfo = itemsInfossss[custo.Background.GetValueOrDefault() > 0 ? custo.Background.GetValueOrDefault() : temp] as BackgroundItemInfo;

        if (bgPatronageItemInfo == null)
            return;

        BgLayer01.sprite = bgPatronageItemInfo.BackgroundTexture1;
        BgLayer02.sprite = bgPatronageItemInfo.BackgroundTexture2;
        BgLayer03.sprite = bgPatronageItemInfo.BackgroundTexture3;
        BgLayer04.sprite = bgPatronageItemInfo.BackgroundTexture4;
    }

    private void InitDeco(Com.Pelnerix.Dofuspets.Swagger.Model.Decoration deco)
    {
        var itemsInfossss = ItemManager.Instance.ItemsInfos;
        // Missing corner ids become 0; any id whose item is not a DecorationItemInfo clears that
        // corner's sprite.
        var tlDecorationInfo = itemsInfossss[deco.TopLeft.GetValueOrDefault()] as DecorationItemInfo;
        var trDecorationInfo = itemsInfossss[deco.TopRight.GetValueOrDefault()] as DecorationItemInfo;
        var blDecorationInfo = itemsInfossss[deco.BottomLeft.GetValueOrDefault()] as DecorationItemInfo;
        var brDecorationInfo = itemsInfossss[deco.BottomRight.GetValueOrDefault()] as DecorationItemInfo;

        TopLeftDecoration.sprite = tlDecorationInfo == null ? null : tlDecorationInfo.Icon;
        TopRightDecoration.sprite = trDecorationInfo == null ? null : trDecorationInfo.Icon;
        BottomLeftDecoration.sprite = blDecorationInfo == null ? null : blDecorationInfo.Icon;
        BottomRightDecoration.sprite =	brDecorationInfo == null ? null : brDecorationInfo.Icon;
    }

    public void Zoom()
    {
        // The first call zooms in: others hidden, this view moved to x 0, y 0 at its own z and
        // scaled to 3 over 0.25 s; the next call restores the position and scale recorded in
        // Start.
        _zoomMode = !_zoomMode;

        EnableOthers(!_zoomMode);

        transform.DOMove(_zoomMode ? new Vector3(0, 0, _basePosition.z) : _basePosition, 0.25f);
        transform.DOScale((_zoomMode ? 3 : _baseScale) * Vector3.one, 0.25f);
    }

    private void EnableOthers(bool enable)
    {
        // This branch needs the list built by an earlier zoom-in; Zoom's toggle ensures that
        // because its first call disables.
        if (enable)
        {
            _lazyOthers.ForEach(b => b.gameObject.SetActive(true));
            _lazyOthers.Clear();
        }
        else
        {
            _lazyOthers = new List<BeautyContestPetView>();

            // FindObjectsOfType returns only active objects, so the views hidden here are kept in
            // _lazyOthers to be reactivated later; this view itself is skipped.
            FindObjectsOfType<BeautyContestPetView>().ForEach(b =>
            {
                if (b == this)
                    return;

                _lazyOthers.Add(b);
                b.gameObject.SetActive(false);
            });
        }
    }
}
