using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The evolutions of every age, read from Resources/Evolutions when the prefab wakes. A baby has
/// one evolution; each later age has one per evolution type. Kept across scenes.
/// </summary>
public class EvolutionManager : MonoBehaviour
{
    private const string EvolutionsResource = "Evolutions";

    /// <summary>
    /// Ages a pet goes through by evolving. A mature pet does not evolve further.
    /// </summary>
    private static readonly AgeType[] GrowingAges = { AgeType.BABY, AgeType.CHILD, AgeType.ADULT, AgeType.MATURE };

    public static EvolutionManager Instance;

    private List<LocalEvolution> _evolutions = new List<LocalEvolution>();

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        TextAsset data = Resources.Load<TextAsset>(EvolutionsResource);
        _evolutions = JsonConvert.DeserializeObject<List<LocalEvolution>>(data.text);
    }

    /// <summary>
    /// Takes the stored age and evolution type ids. A baby ignores the type.
    /// </summary>
    public LocalEvolution GetEvolution(int age, int evolutionTypeId)
    {
        if (age == (int) AgeType.BABY)
        {
            return _evolutions.First(e => e.AgeType == AgeType.BABY);
        }

        return _evolutions.FirstOrDefault(e => (int) e.AgeType == age && (int) e.EvolutionType == evolutionTypeId);
    }

    /// <summary>
    /// The evolution of the next age for the type the pet leans to now; null when it does not
    /// evolve further.
    /// </summary>
    public LocalEvolution GetNextEvolutionFor(PetDataController petDataController)
    {
        return GetNextEvolutionFor(petDataController, petDataController.GetBestEvolutionType());
    }

    public LocalEvolution GetNextEvolutionFor(PetDataController petDataController, EvolutionType evolutionType)
    {
        int index = System.Array.IndexOf(GrowingAges, petDataController.CurrentLocalEvolution.AgeType);
        if (index < 0 || index + 1 >= GrowingAges.Length)
        {
            return null;
        }

        AgeType nextAge = GrowingAges[index + 1];
        return _evolutions.FirstOrDefault(e => e.AgeType == nextAge && e.EvolutionType == evolutionType);
    }

    /// <summary>
    /// Every evolution, from the baby to the garden, in a fixed order.
    /// </summary>
    public List<LocalEvolution> ToList()
    {
        return _evolutions;
    }
}
