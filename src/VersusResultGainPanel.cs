/*
 * Fills the result screen for one finished versus match and pays out its reward. InitWith picks
 * the winner and loser by score and starts NetCache lookups that fill each side's name, avatar and
 * pet. It credits gold to User.Instance and toggles the domination decorations. Achievements are
 * updated and the account saved only inside the callback of a Domination lookup on the opponent.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Com.Pelnerix.Dofuspets.Swagger.Model;

public class VersusResultGainPanel : MonoBehaviour
{
    public const int GoldWin = 100;
    public const int GoldLose = 25;
    
    public Image WinnerAvatar;
    public Image WinnerPet;
    public Text WinnerNickname;
    public Text WinnerScore;
    
    public Image LoserAvatar;
    public Image LoserPet;
    public Text LoserNickname;
    public Text LoserPetname;
    public Text LoserScore;

    public GameObject[] DominationElements;

    
    public void InitWith(VersusResult versus)
    {
        // Missing scores count as 0, and a tie goes to AccountFrom: 120 to 120 shows AccountFrom
        // as winner with 120 on both sides.
        long from = versus.ScoreFrom?? 0;
        long to = versus.ScoreTo?? 0;

        string winner = from < to ? versus.AccountTo : versus.AccountFrom;
        WinnerScore.text = (from < to ? to : from).ToString();
        InitWinner(winner);
        
        string loser = from < to ? versus.AccountFrom : versus.AccountTo;
        LoserScore.text = (from < to ? from : to).ToString();
        InitLoser(loser);

        // Uses the same tie rule for AccountFor: as AccountFrom it wins on from >= to, and as
        // AccountTo only on to > from.
        var win = versus.AccountFor == versus.AccountFrom && from >= to ||
                  versus.AccountFor == versus.AccountTo && to > from;
        if (win)
        {
            // Gold is added on each call: 100 for a win and 25 otherwise.
            User.Instance.Gold += GoldWin;
        }
        else
        {
            User.Instance.Gold += GoldLose;
        }
        
        // A null Domination flag counts as no domination, and every element in DominationElements
        // is shown or hidden to match.
        var isDomination = versus.Domination ?? false;

        if (isDomination)
        {
            DominationElements.ForEach(e => e.SetActive(true));
        }
        else
        {
            DominationElements.ForEach(e => e.SetActive(false));
        }

        // The opponent is whichever account is not AccountFor. The callback ignores the list it
        // receives and only triggers the achievement update.
        var opponent = versus.AccountFor == versus.AccountFrom ? versus.AccountTo : versus.AccountFrom;
        NetCache.Instance.Domination(opponent, l =>
        {
            UpdateAchievements(win, isDomination);
        }, true);
    }

    
    /// <summary>
    /// Counts one versus played, one more won on a win, and one domination only when that win was a
    /// domination, then saves the account.
    /// </summary>
    private static void UpdateAchievements(bool win, bool isDomination)
    {
        NetCache.Instance.CheckDominationAchievement();
        AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Versus, 1);
                
        if (win)
        {
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.VersusWon, 1);

            if (isDomination)
            {
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.VersusDominate, 1);
            }
        }

        SaveManager.Instance.SaveAccount();
    }

    /// <summary>
    /// The pet lookup and the account chain are separate: the account's Uid gives the credential,
    /// whose Pelnerix id (0 when null) gives the avatar sprite.
    /// </summary>
    private void InitWinner(string account)
    {
        NetCache.Instance.DrarovioByAccount(account, InitWinnerPet);
        NetCache.Instance.Account(account, a =>
        {
            WinnerNickname.text = a.Name;
            NetCache.Instance.Credential(a.Uid, credential => 
                NetCache.Instance.DofusPetsAvatar(credential.Pelnerix ?? 0, avatar => WinnerAvatar.sprite = avatar));
        });
    }

    /// <summary>
    /// A null drarovio means the account has no pet. A missing Breed or evolution Type falls back to
    /// 0.
    /// </summary>
    private void InitWinnerPet(Drarovio drarovio)
    {
        if (drarovio != null)
        {
            int breed = drarovio.Creation.Breed ?? 0;
            int level = drarovio.Evolution.Type ?? 0;
            WinnerPet.sprite = UiFriendUtils.PetIconFace(breed, level);
        }
        else
        {
            WinnerPet.sprite = GameHandler.Instance.EvoNoneSprite;
        }
    }
    
    private void InitLoser(string account)
    {
        NetCache.Instance.DrarovioByAccount(account, IniLoserPet);
        NetCache.Instance.Account(account, a =>
        {
            LoserNickname.text = a.Name;
            NetCache.Instance.Credential(a.Uid, credential =>
                NetCache.Instance.DofusPetsAvatar(credential.Pelnerix ?? 0, avatar => LoserAvatar.sprite = avatar));
        });
    }

    /// <summary>
    /// Works like InitWinnerPet but also sets the pet name; with no pet it shows the translated
    /// NO_PET text in UiFriendUtils.NoPetColor.
    /// </summary>
    private void IniLoserPet(Drarovio drarovio)
    {
        if (drarovio != null)
        {
            LoserPetname.text = drarovio.Creation.Name;
            int breed = drarovio.Creation.Breed ?? 0;
            int level = drarovio.Evolution.Type ?? 0;
            LoserPet.sprite = UiFriendUtils.PetIconFace(breed, level);
        }
        else
        { 
            LoserPetname.text = TranslationBase.Instance.GetTranslationFor("NO_PET");
            LoserPetname.color = UiFriendUtils.NoPetColor;
            LoserPet.sprite = GameHandler.Instance.EvoNoneSprite;
        }
    }
}
