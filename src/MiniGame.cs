/*
 * Asset for one mini game: a JsonData id and scene name, a logo and a disabled flag.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public class MiniGame : ScriptableObject
{
    [JsonData]
    public int Id;

    [JsonData]
    public string SceneName;

    public Sprite Logo;

    public bool Disabled = false ;

}
