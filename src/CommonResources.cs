using UnityEngine;

/// <summary>
/// Art shared by many screens, wired on the prefab. Kept across scenes.
/// </summary>
public class CommonResources : MonoBehaviour
{
    public static CommonResources Instance;

    public Sprite KamaSprite;
    public Sprite GemSprite;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
