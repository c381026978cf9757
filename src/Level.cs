/*
 * Read-only settings for one level: a WamBoard, a spawn timing vector, an out duration and four
 * per-type numbers, all fixed when the constructor runs.
 */
using UnityEngine;

public class Level
{
    public readonly WamBoard Board;
    public readonly Vector3 SpawnTime;
    public readonly float OutDuration;
    public readonly float NormalNumber;
    public readonly float BombNumber;
    public readonly float ShieldNumber;
    public readonly float SpeedNumber;

    public Level(WamBoard board, Vector3 sequence, float inTime, float normalNumber, float bombNumber, float shieldNumber, float speedNumber)
    {
        Board = board;
        // The sequence argument is stored as SpawnTime and inTime as OutDuration, so the parameter
        // and field names differ.
        SpawnTime = sequence;
        OutDuration = inTime;
        BombNumber = bombNumber;
        ShieldNumber = shieldNumber;
        SpeedNumber = speedNumber;
        NormalNumber = normalNumber;
    }
}
