/*
 * Shows a ranked beauty-contest leaderboard, either of the player's friends or of a global league,
 * and previews the selected entry. Refresh and OnEnable start a load through UpdateLeaderBoard.
 * Global entries come from one league leaderboard request and are then resolved to account names
 * one at a time, while friend entries are fetched one friend at a time. After each arrival the
 * shared list is re-sorted by Elo and the whole list view is rebuilt, so rows appear
 * progressively. The candidate lists are static, so loaded results outlive this component, and
 * _loadVersion lets a newer refresh discard global results from an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

public class BeautyContestLeaderboardPage : MonoBehaviour
{
    public PetAnimationHandler PetAnimationHandler;
    public BeautyContestPetView BeautyContestPetView;

    public GameObject CandidateViewPrefab;
    public Transform LeaderBoardListParent;
    private GameObject _loadingCanvas;

    /// <summary>
    /// Reused preview data for whichever candidate is selected; Start gives it a PetData and
    /// SelectCandidate overwrites its fields and skins each time.
    /// </summary>
    private readonly PetDataController _fakePet = new PetDataController();

    /// <summary>
    /// Static caches of (display name, candidate) pairs kept sorted by descending Elo; because they
    /// are static, reopening the page shows them without a new request until Refresh clears the
    /// active one.
    /// </summary>
    private static List<KeyValuePair<string, BeautyContestCandidate>> _friendsCandidates = new List<KeyValuePair<string, BeautyContestCandidate>>();
    private static List<KeyValuePair<string, BeautyContestCandidate>> _globalCandidates = new List<KeyValuePair<string, BeautyContestCandidate>>();

    public bool Friends;
    /// <summary>
    /// League whose Elo ceiling is sent with the global request; only the global list depends on
    /// it.
    /// </summary>
    private BeautyContestLeague _currentLeague = BeautyContestLeague.DIAMOND;
    /// <summary>
    /// Bumped by every Refresh; global callbacks compare the value they captured with it and drop
    /// their results once a newer load has started.
    /// </summary>
    private int _loadVersion;
    public GameObject ButtonRefreshButton;

    // Use this for initialization
    private void Start()
    {
        _fakePet.PetData = new PetData();
    }

    private void OnEnable()
    {
        // Loads only when the list for the current mode is empty, so disabling and re-enabling the
        // page keeps what the static cache already holds.
        if (((_friendsCandidates.Count == 0 && Friends) || (_globalCandidates.Count == 0 && !Friends)))
            Refresh();
    }

    private void UpdateLeaderBoard()
    {
        _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
        if (Friends)
        {
            if (_friendsCandidates.Count > 0)
            {
                FillLeaderboardWith(_friendsCandidates);
            }
            else
            {
                // No cached friends: fetch the friend list, then load each friend's entry in turn;
                // with no friends the page stays empty and the refresh button stays hidden.
                NetCache.Instance.Friends(delegate(List<Friend> friends)
                {
                    Destroy(_loadingCanvas);
                    if (friends.Count <= 0)
                        return;

                    StartCoroutine(LoadFriends(friends));
                });
            }
        }
        else // global
        {
            if (_globalCandidates.Count > 0)
            {
                FillLeaderboardWith(_globalCandidates);
            }
            else
            {
                // Captured so a reply arriving after a newer Refresh is ignored, e.g. this load
                // captures 3, a league change bumps _loadVersion to 4, and 3 != 4 skips
                // LoadAccounts.
                var version = _loadVersion;
                BeautyContestManager.Instance.CurrentSeason(delegate (Season s)
                {
                    DofusPetsApi.Instance.BeautyContestLeaderboard(s.Uid, BeautyContestManager.Instance.GetEloMaxFromLeague(_currentLeague))
                        .OnSuccess((List<BeautyContestCandidate> result) =>
                        {
                            if (version == _loadVersion)
                                StartCoroutine(LoadAccounts(result));
                            Destroy(_loadingCanvas);
                        })
                        .OnError((IO.Swagger.Client.ApiException e) =>
                        {
                            Debug.LogWarning("Unable to create BeautyContestLeaderboard : " + e.ErrorCode + " > " + e.ErrorContent);

                            Destroy(_loadingCanvas);
                            // On failure the list stays empty and a message box reports too few
                            // candidates; the refresh button stays hidden because LoadAccounts
                            // never runs.
                            var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                            box.Message.text = TranslationBase.Instance.GetTranslationFor("BeautyContestNotEnoughCandidates");
                            box.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
                            box.ScrollIn();
                        })
                        .Call();
                }, delegate
                {
                    Destroy(_loadingCanvas);
                });
            }
        }
    }

    public void ChangeLeague(int league)
    {
        // The int is cast straight to the enum, so it must match a BeautyContestLeague value.
        var bcpLeague = (BeautyContestLeague) league;

        // same league
        if (_currentLeague == bcpLeague)
            return;

        _currentLeague = bcpLeague;

        Refresh();
    }

    public void Refresh()
    {
        ButtonRefreshButton.SetActive(false);
        // Hides the refresh button until the new load finishes and invalidates any global load
        // still in flight.
        _loadVersion++;

        if (Friends)
            _friendsCandidates.Clear();
        else
            _globalCandidates.Clear();

        UpdateLeaderBoard();
    }

    private IEnumerator LoadAccounts(List<BeautyContestCandidate> result)
    {
        // Accounts are resolved one at a time: each LoadAccount must signal before the next
        // starts, so additions and re-sorts never overlap.
        var candidates = new Queue<BeautyContestCandidate>(result);
        var version = _loadVersion;

        while (candidates.Count > 0)
        {
            var loaded = false;
            LoadAccount(candidates.Dequeue(), () => loaded = true);
            yield return new WaitUntil(() => loaded);
            // A Refresh during the wait ends the coroutine early and leaves the refresh button to
            // the newer load.
            if (version != _loadVersion)
                yield break;
        }

        ButtonRefreshButton.SetActive(true);
     }

    private void LoadAccount(BeautyContestCandidate candidate, Func<bool> callBack)
    {
        var version = _loadVersion;
        NetCache.Instance.Account(candidate.Account, delegate(Account acc)
        {
            // A stale reply still calls back so the waiting coroutine wakes, sees the version
            // mismatch and stops.
            if (version != _loadVersion)
            {
                callBack();
                return;
            }

            _globalCandidates.Add(new KeyValuePair<string, BeautyContestCandidate>(acc.Name, candidate));

            // Descending Elo with a missing Elo counted as 0: comparing a=1200 with b=1500 returns
            // 300, so a is placed after b.
            _globalCandidates.Sort(delegate(KeyValuePair<string, BeautyContestCandidate> a, KeyValuePair<string, BeautyContestCandidate> b)
            {
                return b.Value.Elo.GetValueOrDefault() - a.Value.Elo.GetValueOrDefault();
            });

            // The full view is rebuilt after each account, so ranks update as names arrive.
            FillLeaderboardWith(_globalCandidates);

            callBack();
        });
    }

    private IEnumerator LoadFriends(IEnumerable<Friend> friends)
    {
        var friendsQueue = new Queue<Friend>(friends);

        // Friends load sequentially; this loop does not check _loadVersion, so it always runs
        // through the whole queue.
        while (friendsQueue.Count > 0)
        {
            var loaded = false;
            LoadFriend(friendsQueue.Dequeue(), () => loaded = true);
            yield return new WaitUntil(() => loaded);
        }

        ButtonRefreshButton.SetActive(true);
    }

    /// <summary>
    /// Fetches the current season, then this friend's entry for it; the success, request-error and
    /// season-failure paths each call callBack once, so LoadFriends is released in each of them.
    /// </summary>
    private void LoadFriend(Friend friend, Func<bool> callBack)
    {
        BeautyContestManager.Instance.CurrentSeason(delegate (Season s)
        {
            DofusPetsApi.Instance.BeautyContestGet(s.Uid, friend.Account)
                .OnSuccess((BeautyContestCandidate result) =>
                {
                    // The friend's nickname, not an account name, labels the row.
                    _friendsCandidates.Add(new KeyValuePair<string, BeautyContestCandidate>(friend.NickName, result));

                    _friendsCandidates.Sort(delegate(KeyValuePair<string, BeautyContestCandidate> a, KeyValuePair<string, BeautyContestCandidate> b)
                    {
                        return b.Value.Elo.GetValueOrDefault() - a.Value.Elo.GetValueOrDefault();
                    });

                    FillLeaderboardWith(_friendsCandidates);
                    callBack();
                })
                .OnError((IO.Swagger.Client.ApiException e) =>
                {
                    Debug.LogWarning("Unable to create BeautyContestLeaderboard : " + e.ErrorCode + " > " + e.ErrorContent);
                    callBack();
                })
                .Call();
        }, delegate
        {
            Debug.LogWarning("Unable to create BeautyContestLeaderboard");
            callBack();
        });
    }

    private void FillLeaderboardWith(List<KeyValuePair<string, BeautyContestCandidate>> result)
    {
        // Unity's Destroy takes effect at the end of the frame, so the old rows stay children
        // until then while new rows are added.
        foreach (Transform t in LeaderBoardListParent)
            Destroy(t.gameObject);

        var rank = 1;
        result.ForEach(c =>
        {
            var candidateView = Instantiate(CandidateViewPrefab);

            var candidate = candidateView.GetComponent<BeautyContestLeaderboardCandidate>();

            // Rank comes from list position, so the list must already be sorted; rank 1 becomes
            // the selected preview.
            candidate.Init(c.Value.Pet, c.Value.Elo.GetValueOrDefault(), rank, c.Key);

            if (rank == 1)
                SelectCandidate(candidate);

            candidate.Selected(rank == 1);

            // SetParent keeps the world transform by default, which can distort the row's local
            // scale, so it is reset next.
            candidateView.transform.SetParent(LeaderBoardListParent);

            // fix scale
            candidateView.transform.localScale = Vector3.one;

            // Each row selects its own candidate when clicked.
            candidateView.GetComponent<Button>().onClick.AddListener(() => SelectCandidate(candidate));

            rank++;
        });
    }

    /// <summary>
    /// Copies the candidate's age, evolution type and breed onto the shared preview data, rebuilds
    /// its skins, restarts the happy loop on this page's animation handler and shows the same pet
    /// in BeautyContestPetView.
    /// </summary>
    private void SelectCandidate(BeautyContestLeaderboardCandidate beautyContestLeaderboardCandidate)
    {
        var bcPet = beautyContestLeaderboardCandidate.Pet;

        // set played pet from leaderboard
        _fakePet.PetData.Age = bcPet.Evolution.Age.GetValueOrDefault();
        _fakePet.PetData.EvolutionTypeId = bcPet.Evolution.Type.GetValueOrDefault();
        _fakePet.PetData.DrarovioTypeId = bcPet.Creation.Breed.GetValueOrDefault();

        // Cleared first because _fakePet is reused; otherwise the previous candidate's items would
        // remain.
        _fakePet.PetData.Skins.Clear();

        // Only ids above 0 become skins; a null or 0 slot leaves that slot empty.
        if (bcPet.Customization.Hat != null &&
            bcPet.Customization.Hat.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.HEAD,
                ItemId = bcPet.Customization.Hat.GetValueOrDefault()
            });

        if (bcPet.Customization.Mask != null &&
            bcPet.Customization.Mask.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.FACE,
                ItemId = bcPet.Customization.Mask.GetValueOrDefault()
            });

        if (bcPet.Customization.Accessory != null &&
            bcPet.Customization.Accessory.GetValueOrDefault() > 0)
            _fakePet.PetData.Skins.Add(new SerializableSkin
            {
                SkinType = SkinType.ACCESSORY,
                ItemId = bcPet.Customization.Accessory.GetValueOrDefault()
            });

        PetAnimationHandler.PlugToData(_fakePet);
        PetAnimationHandler.ResetStaticAnim();
        PetAnimationHandler.PlayAnimLoop(AnimationSequences.HappySequence);

        beautyContestLeaderboardCandidate.Selected(true);
        BeautyContestPetView.InitPet(bcPet);
    }

    private void Update()
    {
    }
}
