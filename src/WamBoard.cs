/*
 * Holds the holes and spawns a mole of a given type into a random hole whose mole is Hidden, doing
 * nothing when no hole is free.
 */
using System.Collections.Generic;
using Assets.Scripts.game.miniGames.WhacAMole;
using UnityEngine;

public class WamBoard : MonoBehaviour
{

    public GameObject      HolePrefab;
    public List<Hole>      Holes;
    
    void Start()
    {
    }

    public void SpawnMole(MoleType type, float outDuration)
    {
        List<int> indexes = new List<int>();

        for(int i = 0; i < Holes.Count; i++)
            if (Holes[i].MyMole.State == MoleState.Hidden)
                indexes.Add(i);

        if (indexes.Count == 0)
            return;

        int randomIndex = (int)(Random.value*indexes.Count);

        // Speed moles stay out half as long, so 2 s becomes 1 s.
        Holes[indexes[randomIndex]].SpawnMole(type, outDuration*(type == MoleType.Speed ? 0.5f : 1));
        
    }

    public void Initialize()
    {
        foreach(var hole in Holes)
            hole.HideMole();
    }
}
