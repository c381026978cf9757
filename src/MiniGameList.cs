/*
 * Asset holding the list of MiniGame entries that MiniGameLibrary loads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class MiniGameList : ScriptableObject
{
    [JsonData]
    public List<MiniGame> MiniGameInfosList = new List<MiniGame>();
}
