/*
 * Shows how many of a pet's evolution and age combinations the player has collected, out of 18.
 * OnEnable shows the counter and reads the current pet, and OnPetChange counts that pet's entries
 * in User.CollectionEvolutionEntries.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CollectionPanelView : MonoBehaviour {

    public GameObject CompletionRoot;
    public Text CompletionText;

    private void OnEnable()
    {
        CompletionRoot.SetActive(true);
        OnPetChange(GameHandler.Instance.PetDataController.PetType.Id);
    }

    private void OnDisable()
    {
        CompletionRoot.SetActive(false);
    }

    public void OnPetChange(int petIndex)
    {
        int complete = 0;

        var entries = User.Instance.CollectionEvolutionEntries;

        // An entry counts only when its Evolution is a defined EvolutionType other than None and
        // its Age is a defined AgeType other than BABY and GARDEN. A pet with no key in the
        // entries counts 0.
        var validEvolutions = System.Enum.GetValues(typeof(EvolutionType))
            .Cast<EvolutionType>()
            .Where(t => t != EvolutionType.None)
            .ToList();
        var filterEvolutions = new System.Func<CollectionEvolutionEntry, bool>(e =>
            validEvolutions.Contains((EvolutionType)e.Evolution));

        var validAges = System.Enum.GetValues(typeof(AgeType))
            .Cast<AgeType>()
            .Where(t => t != AgeType.BABY)
            .Where(t => t != AgeType.GARDEN)
            .ToList();
        var filterAges = new System.Func<CollectionEvolutionEntry, bool>(e =>
            validAges.Contains((AgeType)e.Age));

        if (entries.ContainsKey(petIndex))
        {
            complete = entries[petIndex]
                .Where(filterEvolutions)
                .Where(filterAges).Count();
        }

        // Five matching entries give "05/18".
        CompletionText.text = string.Format("{0:D2}/18", complete);
    }
}
