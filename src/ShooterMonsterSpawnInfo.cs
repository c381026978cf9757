using System;
using UnityEngine;

// simple data structure for a monster spawn event
[Serializable]
public class ShooterMonsterSpawnInfo
{
    /// <summary>
    /// Viewport coordinates, 0 to 1 on each axis.
    /// </summary>
    public Vector2 Position;
    /// <summary>
    /// Degrees around z.
    /// </summary>
    public float Rotation;
    public int MonsterId;
    public bool IsBoss;
    public bool Shielded;
}
