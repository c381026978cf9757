using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the game balance values, read from Resources/PetSettings when the prefab wakes. Kept
/// across scenes.
/// </summary>
public class PetSettingsHandler : MonoBehaviour
{
    private const string SettingsResource = "PetSettings";

    public static PetSettingsHandler Instance;

    public PetSettings PetSettings;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        TextAsset data = Resources.Load<TextAsset>(SettingsResource);
        PetSettings = JsonConvert.DeserializeObject<PetSettings>(data.text);
    }
}
