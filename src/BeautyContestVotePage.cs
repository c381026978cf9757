/*
 * Runs a voting page where the player picks the nicer of two pets fetched from the server,
 * spending a vote count that refills daily or through paid or ad refills. On start it checks,
 * through the time-cheating detector, whether a new day has begun; if so it resets the refill mask
 * and refills votes. Each enable without a loaded pair requests one, and each successful vote
 * decrements the count, saves the account, refreshes the buttons and requests the next pair.
 * Refill tiers are tracked as flags in the user's BeautyContestVoteBonusMask: flags 1–3 for kamas,
 * 4–6 for ads and 7–9 for gems.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.Detectors;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BeautyContestVotePage : MonoBehaviour
{
    public BeautyContestPetView BeautyContextPetViewLeft;
    public BeautyContestPetView BeautyContextPetViewRight;
    public GameObject           KamaKollectFx;
    public Text                 VoteCountText;
    public Text                 FreeVoteInText;
    public GameObject           VoteRefillParent;
    public Button               VoteRefillKamas;
    public Button               VoteRefillGems;
    public Button               VoteRefillAd;
    public Button               VoteLeft;
    public Button               VoteRight;

    private bool                        _pairLoaded;
    private GameObject                  _loadingCanvas;
    /// <summary>
    /// The current pair as received: index 0 is shown on the left and index 1 on the right; it
    /// stays null until a request succeeds.
    /// </summary>
    private List<BeautyContestCandidate>_pair;
    /// <summary>
    /// The candidate with the higher Elo in the current pair, against which a vote is judged as a
    /// good vote.
    /// </summary>
    private BeautyContestCandidate      _bestCandidate;

    /// <summary>
    /// Set while an ad refill is in progress and cleared by RefillVoteCount, so repeated taps do
    /// not start another video.
    /// </summary>
    private bool                    _displayingAd;
    /// <summary>
    /// Two fixed pets that only InitTest uses, to fill both views without a server call.
    /// </summary>
    private readonly BeautyContestPet _beautyContestPetTest1 = new BeautyContestPet { Creation = new Creation { Breed = 0, Name = "Test1" }, Evolution = new Evolution { Age = 2, Type = 3 }, Decoration = new Com.Pelnerix.Dofuspets.Swagger.Model.Decoration { BottomLeft = 504, BottomRight = 505, TopLeft = 532, TopRight = 533 }, Customization = new Customization { Background = 1008, Accessory = 126, Hat = 155, PooItemId = 544 }, AnimationIndex = 3, AnimationFrame = 15, Poos = new List<Com.Pelnerix.Dofuspets.Swagger.Model.Poo> { new Com.Pelnerix.Dofuspets.Swagger.Model.Poo { X = 1.88f, Y = 1.2f }, new Com.Pelnerix.Dofuspets.Swagger.Model.Poo { X = 0.06f, Y = 1.6f } } };
    private readonly BeautyContestPet _beautyContestPetTest2 = new BeautyContestPet { Creation = new Creation { Breed = 3, Name = "Test2" }, Evolution = new Evolution { Age = 2, Type = 6 }, Decoration = new Com.Pelnerix.Dofuspets.Swagger.Model.Decoration { BottomLeft = 502, BottomRight = 506, TopRight = 533 }, Customization = new Customization { Background = 1003, Accessory = 129, Hat = 159, PooItemId = 543 }, AnimationIndex = 4, AnimationFrame = 15, Poos = new List<Com.Pelnerix.Dofuspets.Swagger.Model.Poo> { new Com.Pelnerix.Dofuspets.Swagger.Model.Poo { X = 0.88f, Y = 1.4f }, new Com.Pelnerix.Dofuspets.Swagger.Model.Poo { X = -0.16f, Y = 1.8f } } };

    /// <summary>
    /// The daily reset check runs before the first UI refresh, and UpdateTimer then runs
    /// immediately and once per second.
    /// </summary>
    private void Start()
    {
        CheckVoteCountDates();
        OnVoteCountUpdate();
        InvokeRepeating("UpdateTimer", 0, 1);
    }

    /// <summary>
    /// Called with false when the check passes and with true from the second callback; only a
    /// passing check may reset the day. If the stored start date is before today's midnight, the
    /// start date moves to today, the mask is cleared so every refill tier is offered again, and
    /// the vote count is refilled.
    /// </summary>
    private void TimeCheatingCallBack(bool cheat)
    {
        if (cheat)
            return;

        DateTime date = DateTime.Now;
        DateTime referenceDate = new DateTime(date.Year, DateTime.Now.Month, DateTime.Now.Day);

        if (User.Instance.BeautyContestVoteStartDate < referenceDate)
        {
            User.Instance.BeautyContestVoteStartDate = referenceDate;
            User.Instance.BeautyContestVoteBonusMask = 0;
            RefillVoteCount();
            OnVoteCountUpdate();
        }
    }

    private void CheckVoteCountDates()
    {
        // Avoids starting a second check while one is already running.
        if (TimeCheatingDetector.Instance.IsCheckingForCheat)
            return;

        TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, () => TimeCheatingCallBack(true));
    }

    /// <summary>
    /// Sets the count to the configured total rather than adding to it, so a refill with votes left
    /// gives the same total as one at zero.
    /// </summary>
    private void RefillVoteCount()
    {
        _displayingAd = false;

        User.Instance.BeautyContestVoteCount = PetSettingsHandler.Instance.PetSettings.BeautyContestVoteCount;
        SaveManager.Instance.SaveAccount();
        OnVoteCountUpdate();
    }

    private void OnEnable()
    {
        // _pairLoaded is only set on success, so after a failed request, enabling the page again
        // retries it.
        if (_pairLoaded)
            return;

        AskForPair();
    }

    private void AskForPair()
    {
        // The loading canvas is destroyed in both the success and the error handler; VoteFor also
        // uses it to block a second vote.
        _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);

        DofusPetsApi.Instance.BeautyContestPair()
            .OnSuccess((List<BeautyContestCandidate> result) =>
            {
                Debug.LogWarning("Pair recieved");

                BeautyContextPetViewLeft.InitPet(result[0].Pet);
                BeautyContextPetViewRight.InitPet(result[1].Pet);

                _pair = result;
                // The higher Elo wins; on a tie or when either Elo is null the right candidate is
                // chosen. For example, Elo 1200 on the left and 1100 on the right makes the left
                // one best.
                _bestCandidate = _pair[0].Elo != null && _pair[1].Elo != null && _pair[0].Elo.GetValueOrDefault() > _pair[1].Elo.GetValueOrDefault() ? _pair[0] : _pair[1];

                Destroy(_loadingCanvas);
                _pairLoaded = true;
            })
            .OnError((ApiException e) =>
            {
                Debug.LogWarning("Unable to create BeautyContestCandidate : " + e.ErrorCode + " > " + e.ErrorContent);
                Destroy(_loadingCanvas);

                UiMessageBoxController uiConfirmCancelMessageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);

                uiConfirmCancelMessageBox.Message.text = TranslationBase.Instance.GetTranslationFor("BeautyContestNotEnoughCandidates");
                uiConfirmCancelMessageBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));

                uiConfirmCancelMessageBox.ScrollIn();
            })
            .Call();
    }

    private void OnVoteCountUpdate()
    {
        int voteCount = User.Instance.BeautyContestVoteCount;

        // At zero votes both vote buttons are disabled, the count text is hidden and the refill
        // panel is shown instead.
        VoteLeft.interactable = voteCount > 0;
        VoteRight.interactable = voteCount > 0;

        VoteRefillParent.SetActive(voteCount == 0);

        VoteCountText.gameObject.SetActive(voteCount > 0);
        VoteCountText.text = "Votes restants : " + voteCount;

        UpdateVoteBonusButtons();
    }

    private void UpdateTimer()
    {
        // With a full count and no start date yet there is no countdown, and the text stays empty.
        FreeVoteInText.text = string.Empty;

        if (User.Instance.BeautyContestVoteCount == PetSettingsHandler.Instance.PetSettings.BeautyContestVoteCount
            && User.Instance.BeautyContestVoteStartDate == default(DateTime))
            return;

        // The countdown runs to midnight after the stored start date. For example, a start of
        // today 00:00 and a time of 18:30:15 give 05:29:45; each part is clamped at zero, so an
        // elapsed deadline shows 00:00:00.
        TimeSpan difference = User.Instance.BeautyContestVoteStartDate.AddDays(1) - DateTime.Now;

        FreeVoteInText.text = "Votes gratuits dans : " + string.Format("{0:00}:{1:00}:{2:00}", Math.Max(0, difference.Hours), Math.Max(0, difference.Minutes), Math.Max(0, difference.Seconds));
    }

    private void InitTest()
    {
        BeautyContextPetViewLeft.InitPet(_beautyContestPetTest1);
        BeautyContextPetViewRight.InitPet(_beautyContestPetTest2);
    }

    public void VoteForLeft()
    {
        // No pair has come yet (its request failed): there is nothing to vote for.
        if (_pair == null)
            return;
        // The left button votes for index 0, the candidate shown in the left view.
        VoteFor(_pair[0], BeautyContextPetViewLeft);
    }

    public void VoteForRight()
    {
        if (_pair == null)
            return;
        VoteFor(_pair[1], BeautyContextPetViewRight);
    }


    /// <summary>
    /// When every tier of a kind is used, its price getter returns int.MaxValue; the button is then
    /// disabled and shows the last tier's price (5000 kamas or 20 gems) as its label.
    /// </summary>
    private void UpdateVoteBonusButtons()
    {
        int kamasCount = GetCurrentKamasCount();
        VoteRefillKamas.interactable = kamasCount != int.MaxValue && User.Instance.Gold >= kamasCount;
        VoteRefillKamas.GetComponentInChildren<Text>().text = kamasCount != int.MaxValue ? kamasCount.ToString() : 5000.ToString();

        int gemCount = GetCurrentGemCount();
        VoteRefillGems.interactable = gemCount != int.MaxValue && User.Instance.Gems >= gemCount;
        VoteRefillGems.GetComponentInChildren<Text>().text = gemCount != int.MaxValue ? gemCount.ToString() : 20.ToString();

        VoteRefillAd.interactable = GetCurrentAdStatus() && AdManager.Instance.IsAdAvailable();
    }

    public void RefillWithKamas()
    {
        // The price is first read without marking the tier, so a player who cannot pay keeps that
        // tier; the second call with update set marks it and returns the same price.
        var kamasCount = GetCurrentKamasCount();
        if (User.Instance.Gold < kamasCount)
            return;

        User.Instance.Gold -= GetCurrentKamasCount(true);

        RefillVoteCount();
    }

    /// <summary>
    /// Returns the price of the first tier whose flag is clear: 1000, then 2000, then 5000, else
    /// int.MaxValue. For example, with flag 1 set and flag 2 clear it returns 2000, and with update
    /// set it also sets flag 2.
    /// </summary>
    private int GetCurrentKamasCount(bool update = false)
    {
        int kamasCount = int.MaxValue;

        if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 1))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 1);
            kamasCount = 1000;
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 2))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 2);
            kamasCount = 2000;
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 3))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 3);
            kamasCount = 5000;
        }

        return kamasCount;
    }

    /// <summary>
    /// Works the same as the kamas tiers, on flags 7, 8 and 9 with prices 5, 10 and 20 gems.
    /// </summary>
    private int GetCurrentGemCount(bool update = false)
    {
        int gemCount = int.MaxValue;

        if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 7))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 7);
            gemCount = 5;
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 8))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 8);
            gemCount = 10;
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 9))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 9);
            gemCount = 20;
        }

        return gemCount;
    }

    /// <summary>
    /// Returns true while one of flags 4, 5 or 6 is clear, giving three ad refills until the mask
    /// is cleared; with update set it marks the first clear flag.
    /// </summary>
    private bool GetCurrentAdStatus(bool update = false)
    {
        if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 4))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 4);
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 5))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 5);
        }
        else if (!FlagsHelper.IsSet(User.Instance.BeautyContestVoteBonusMask, 6))
        {
            if (update)
                FlagsHelper.Set(ref User.Instance.BeautyContestVoteBonusMask, 6);
        }
        else
            return false;

        return true;
    }

    public void RefillWithGems()
    {
        var gemCount = GetCurrentGemCount();
        if (User.Instance.Gems < gemCount)
            return;

        User.Instance.Gems -= GetCurrentGemCount(true);

        RefillVoteCount();
    }

    public void RefillWithAd()
    {
        if (!AdManager.Instance.IsAdAvailable())
            return;

        if (_displayingAd)
            return;

        _displayingAd = true;

        // The ad tier is marked before the video is shown, and votes are refilled only when the
        // video's success callback runs.
        if (!GetCurrentAdStatus(true))
            return;

        AdManager.Instance.ShowRewardedVideo(delegate { RefillVoteCount(); }, null);
    }

    private void VoteFor(BeautyContestCandidate beautyContestCandidate, BeautyContestPetView beautyContextPetViewLeft)
    {
        // Unity makes a destroyed object compare equal to null, so this blocks a vote only while a
        // request's canvas still exists.
        if (_loadingCanvas != null)
            return;

        _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);

        // Both pair Uids are sent along with the chosen one, so the server receives the full
        // matchup.
        DofusPetsApi.Instance.BeautyContestVote(_pair[0].Uid, _pair[1].Uid, beautyContestCandidate.Uid)
            .OnSuccess(() =>
            {
                Destroy(_loadingCanvas);

                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.BeautyContestVote);

                // A vote for the higher-Elo candidate plays a coin sound, gives 5 gold and spawns
                // five collect effects at the chosen view. Any other vote sets the good-vote
                // achievement value back to 0.
                if (beautyContestCandidate == _bestCandidate)
                {
                    Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_Coin");
                    AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.BeautyContestGoodVote);
                    User.Instance.Gold += 5;
                    for (int i = 0; i < 5; i++)
                        Instantiate(KamaKollectFx, beautyContextPetViewLeft.transform.position, Quaternion.identity);
                }
                else
                {
                    AchievementManager.Instance.SetAchievementValue(AchievementEvent.BeautyContestGoodVote, 0);
                }

                // The vote is only spent after the server accepts it; a failed vote keeps the
                // count and the current pair.
                User.Instance.BeautyContestVoteCount--;
                SaveManager.Instance.SaveAccount();
                OnVoteCountUpdate();

                AskForPair();
            })
            .OnError((ApiException e) =>
            {
                Debug.LogWarning("Unable to vote : " + e.ErrorCode + " > " + e.ErrorContent);
                Destroy(_loadingCanvas);

                UiMessageBoxController uiConfirmCancelMessageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);

                uiConfirmCancelMessageBox.Message.text = TranslationBase.Instance.GetTranslationFor("BeautyContestNotEnoughCandidates");
                uiConfirmCancelMessageBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));

                uiConfirmCancelMessageBox.ScrollIn();
            })
            .Call();
    }
}
