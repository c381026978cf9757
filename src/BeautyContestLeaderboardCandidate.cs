/*
 * Fills one leaderboard row with rank, score, pet name and user name. A static _selected shared by
 * every row keeps at most one selection image on at a time.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

public class BeautyContestLeaderboardCandidate : MonoBehaviour
{
    public Text RankText;
    public Text PetNameText;
    public Text UserNameText;
    public Text ScoreText;
    public BeautyContestPet Pet;

    public GameObject SelectionImage;

    private static BeautyContestLeaderboardCandidate _selected;

    public void Init(BeautyContestPet pet, int elo, int rank, string userName)
    {
        Pet = pet;
        RankText.text = rank.ToString();
        ScoreText.text = elo.ToString();
        PetNameText.text = pet.Creation.Name;
        UserNameText.text = userName;
    }

    /// <summary>
    /// Selecting a row deselects the previous one; that inner false call leaves _selected alone.
    /// Reselecting the same row turns it off and then on again.
    /// </summary>
    public void Selected(bool selected)
    {
        if (selected)
        {
            if (_selected != null)
            {
                _selected.Selected(false);
            }
            
            _selected = this;
        }
        SelectionImage.SetActive(selected);
    }
}
