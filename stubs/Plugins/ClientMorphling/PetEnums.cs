// Stand-in for the maker's ClientMorphling library (not in the repo): the pet state and disease ids PetAnimation names, with the values the game's own code uses for them (frozen is state 9; diseases 0 parasite/cough, 1 solitary, 2 flue, 3 virus). Not the real library (see README.md).
namespace ClientMorphling
{
    /// <summary>Pet state ids, as held in PetData.States.</summary>
    public static class PetStateEnum
    {
        public const int FROZEN = 9;
    }

    /// <summary>Disease ids (the sickness state ids).</summary>
    public enum DiseaseEnum
    {
        CARPOULIA = 0,
        AVITAMINOSE = 1,
        ROUGEOLE = 2,
        VARICELLE = 3
    }
}
