/*
 * Shows one friend as a selectable row in the friends list. InitWith stores the friend, a creep
 * count and a completion callback, then chains two NetCache lookups: the avatar first, then the
 * pet. Once the pet is known, the row asks its parent VisitFriendPanel to re-sort all rows and
 * then invokes the callback, which the panel uses to load rows one at a time. Rows given creeps
 * run an endless DOTween patrol of the creep image, and visiting passes the pet uid and creep
 * count to the visit scene through GameHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using Facebook.Unity;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(SelectionButton))]
public class VisitFriendFriend : MonoBehaviour, IComparable<VisitFriendFriend>
{
    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Image PetFace;
    public Text RankTxt;
    public Text LikesTxt;
    public Image ImgCreep;
    public Button VisitButton;

    [HideInInspector]
    public Friend Friend;
    [HideInInspector]
    public Drarovio Drarovio;
    /// <summary>
    /// Number of creeps handed to this row by the panel. Zero leaves the creep image hidden, and
    /// the same value is passed on when visiting.
    /// </summary>
    [HideInInspector]
    public int Creeps;

    private VisitFriendPanel _panel;
    private Action _callback;
    private Sequence _creepSequence;

    private void Awake()
    {
        _panel = GetComponentInParent<VisitFriendPanel>();
        SelectionButton selection = GetComponent<SelectionButton>();
        // The visit button appears only once a pet has loaded and its Uid differs from the pet
        // held by GameHandler's PetDataController.
        selection.OnSelect += () =>
        {
            if (Drarovio != null && Drarovio.Uid != GameHandler.Instance.PetDataController.Uid)
            {
                VisitButton.gameObject.SetActive(true);   
            }
        };
        selection.OnDeSelect += () => VisitButton.gameObject.SetActive(false);
        VisitButton.onClick.AddListener(Visit);

        ImgCreep.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // The creep sequence loops without end, so it is killed here to stop it tweening this
        // row's image after destruction.
        if (_creepSequence != null) _creepSequence.Kill();
    }

    public void InitWith(Friend friend, int creeps, Action callback)
    {
        Friend = friend;
        Creeps = creeps;
        _callback = callback;

        NickName.text = Friend.NickName;
        // A missing Pelnerix value is requested as 0. InitAvatar continues the chain, so the pet
        // is requested only after the avatar has arrived.
        NetCache.Instance.DofusPetsAvatar(Friend.Pelnerix ?? 0, InitAvatar);
    }

    private void InitAvatar(Sprite avatar)
    {
        Avatar.sprite = avatar;
        NetCache.Instance.DrarovioByAccount(Friend.Account, InitPet);
    }

    private void InitPet(Drarovio drarovio)
    {
        Drarovio = drarovio;
        if (Drarovio != null)
        {
            if (Creeps > 0) StartCoroutine(EnableCreep());
            PetName.text = Drarovio.Creation.Name;
            LikesTxt.text = "" + Drarovio.Likes;

            int breed = Drarovio.Creation.Breed ?? 0;
            int evo = Drarovio.Evolution.Type ?? 0;
            PetFace.sprite = UiFriendUtils.BreedFace(breed);
            PetIcon.sprite = UiFriendUtils.PetIconFace(breed, evo);
        }
        else
        {
            LikesTxt.text = "0";
            PetName.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
            PetName.color = UiFriendUtils.NoPetColor;
            PetIcon.sprite = GameHandler.Instance.EvoNoneSprite;
        }

        // Sorting on every load re-ranks all rows as each one fills in. The callback comes after
        // it, so the panel's coroutine moves on only once this row is placed.
        _panel.Sort();
        if (_callback != null) _callback();
    }

    private IEnumerator EnableCreep()
    {
        // Waiting one frame means the rect below is read after the row's first frame rather than
        // straight after instantiation.
        yield return null;
        ImgCreep.gameObject.SetActive(true);
        Rect areaRect = GetComponent<RectTransform>().rect;
        // Although called speed, this is the duration in seconds of each leg, so larger values
        // move the creep more slowly.
        float speed = UnityEngine.Random.Range(10f, 20f);
        // The near-instant scale steps flip the image to face its direction of travel. It faces
        // right while moving to the right edge minus its width, then is mirrored while moving back
        // to the left edge plus its width, looping forever.
        _creepSequence = DOTween.Sequence()
            .Append(ImgCreep.rectTransform.DOScaleX(1, 0.00001f))
            .Append(ImgCreep.rectTransform.DOLocalMoveX(areaRect.xMax - ImgCreep.rectTransform.sizeDelta.x, speed).SetEase(Ease.Linear))
            .Append(ImgCreep.rectTransform.DOScaleX(-1, 0.00001f))
            .Append(ImgCreep.rectTransform.DOLocalMoveX(areaRect.xMin + ImgCreep.rectTransform.sizeDelta.x, speed).SetEase(Ease.Linear))
            .SetLoops(-1)
            .Play();
    }

    private void Visit()
    {
        // The pet is fetched again here, with the extra true argument, instead of reusing the
        // Drarovio field. The scene loads only from inside the callback.
        NetCache.Instance.DrarovioByAccount(Friend.Account, m =>
        {
            GameHandler gameHandler = GameHandler.Instance;
            gameHandler.FriendVisit = new FriendVisitInfo { PetUids = new List<string>(){m.Uid}, Creeps = Creeps };
            SceneHandler.Load("Scenes/FriendVisit2");
        }, true);
    }

    public void SetRank(int rank)
    {
        RankTxt.text = "#" + rank;
    }

    public int CompareTo(VisitFriendFriend other)
    {
        // Ordering used by List.Sort puts rows with a pet before rows without, then more likes
        // first, then earlier birth date first. For example, with pets at 12 and 30 likes,
        // comparing the 12-like row gives Compare(30, 12) > 0, so the 30-like row ranks #1. Null
        // Likes count below any number.
        if (ReferenceEquals(this, other)) return 0;
        if (ReferenceEquals(null, other)) return 1;
        int noPetComparison = Comparer<bool>.Default.Compare(other.Drarovio != null, Drarovio != null);
        if (noPetComparison != 0) return noPetComparison;
        // Neither row has a pet here, so they count as equal.
        if (Drarovio == null || other.Drarovio == null) return 0;
        int likesComparison = Comparer<long?>.Default.Compare(other.Drarovio.Likes, Drarovio.Likes);
        if (likesComparison != 0) return likesComparison;
        // BirthDate is a string parsed with the current culture. A value DateTime.Parse cannot
        // read throws out of the sort.
        DateTime d1 = DateTime.Parse(Drarovio.Creation.BirthDate);
        DateTime d2 = DateTime.Parse(other.Drarovio.Creation.BirthDate);
        int birthComparison = Comparer<DateTime>.Default.Compare(d1, d2);
        return birthComparison == 0 ? 0 : birthComparison;
    }
}
