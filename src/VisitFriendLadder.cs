/*
 * Shows one pet from the likes ladder as a selectable row. InitWith fills the pet fields at once,
 * while account, then credential, then avatar lookups fill the nickname and picture. Each row asks
 * its parent VisitFriendLadderPanel to re-sort as soon as its pet fields are set. Visiting sends
 * that pet's uid with zero creeps to the visit scene.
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
public class VisitFriendLadder : MonoBehaviour, IComparable<VisitFriendLadder>
{
    public Image Avatar;
    public Text NickName;
    public Text PetName;
    public Image PetIcon;
    public Image PetFace;
    public Text RankTxt;
    public Text LikesTxt;
    public Button VisitButton;

    [HideInInspector]
    public Drarovio Drarovio;
    /// <summary>
    /// Set when the credential lookup returns; it stays null until then.
    /// </summary>
    [HideInInspector]
    public Credential Credential;

    private VisitFriendLadderPanel _panel;


    private void Awake()
    {
        _panel = GetComponentInParent<VisitFriendLadderPanel>();
        SelectionButton selection = GetComponent<SelectionButton>();
        selection.OnSelect += () =>
        {
            // Shown only when the pet's Uid differs from the one in GameHandler's
            // PetDataController.
            if (Drarovio != null && Drarovio.Uid != GameHandler.Instance.PetDataController.Uid)
            {
                VisitButton.gameObject.SetActive(true);   
            }
        };
        selection.OnDeSelect += () => VisitButton.gameObject.SetActive(false);
        VisitButton.onClick.AddListener(Visit);
    }

    public void InitWith(Drarovio drarovio)
    {
        // The account request is only started here. InitPet runs synchronously right after, so the
        // pet fields and the sort come before the nickname and avatar.
        NetCache.Instance.Account(drarovio.Account, InitAccount);
        InitPet(drarovio);
    }

    private void InitAccount(Account account)
    {
        NickName.text = account.Name;
        NetCache.Instance.Credential(account.Uid, InitCredential);
    }

    private void InitCredential(Credential credential)
    {
        Credential = credential;
        // A missing Pelnerix value is requested as 0.
        NetCache.Instance.DofusPetsAvatar(credential.Pelnerix ?? 0, avatar => { Avatar.sprite = avatar; });
    }

    private void InitPet(Drarovio drarovio)
    {
        Drarovio = drarovio;
        if (Drarovio != null)
        {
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

        // Runs once per row as the panel instantiates them, so the whole ladder is re-ranked after
        // each addition.
        _panel.Sort();
    }

    private void Visit()
    {
        GameHandler gameHandler = GameHandler.Instance;
        // Uses the pet already held by the row, with no fetch. Ladder visits carry no creeps.
        gameHandler.FriendVisit = new FriendVisitInfo { PetUids = new List<string>{Drarovio.Uid}, Creeps = 0 };
        SceneHandler.Load("Scenes/FriendVisit2");
    }

    public void SetRank(int rank)
    {
        RankTxt.text = "#" + rank;
    }

    public int CompareTo(VisitFriendLadder other)
    {
        // Same ordering as the friend row: pets first, more likes first with null likes last, then
        // earlier birth date first. BirthDate strings that DateTime.Parse rejects throw during the
        // sort.
        if (ReferenceEquals(this, other)) return 0;
        if (ReferenceEquals(null, other)) return 1;
        int noPetComparison = Comparer<bool>.Default.Compare(other.Drarovio != null, Drarovio != null);
        if (noPetComparison != 0) return noPetComparison;
        if (Drarovio == null || other.Drarovio == null) return 0;
        int likesComparison = Comparer<long?>.Default.Compare(other.Drarovio.Likes, Drarovio.Likes);
        if (likesComparison != 0) return likesComparison;
        DateTime d1 = DateTime.Parse(Drarovio.Creation.BirthDate);
        DateTime d2 = DateTime.Parse(other.Drarovio.Creation.BirthDate);
        int birthComparison = Comparer<DateTime>.Default.Compare(d1, d2);
        return birthComparison == 0 ? 0 : birthComparison;
    }
}
