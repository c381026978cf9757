/*
 * Serializable asset holding the full list of item definitions for loading.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class ItemList : ScriptableObject {
  [JsonData] public List<ItemInfo> ItemsInfosList = new List<ItemInfo>();
}
