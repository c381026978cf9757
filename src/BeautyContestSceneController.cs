/*
 * Keeps one scene-wide instance and swaps the scene between the beauty-contest UI and camera mode.
 */
using UnityEngine;

public class BeautyContestSceneController : MonoBehaviour
{
    public GameObject CameraModeRoot;
    public GameObject CameraModeUIRoot;
    public GameObject BeautyContestUIRoot;

    public static BeautyContestSceneController Instance;

    private void Awake()
    {
        // if the singleton hasn't been initialized yet
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A later copy destroys its whole GameObject, so the first to wake stays in Instance.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// True shows both camera roots and hides the contest UI; false does the reverse.
    /// </summary>
    public void SwitchCameraMode(bool toCamera)
    {
        BeautyContestUIRoot.SetActive(!toCamera);
        CameraModeRoot.SetActive(toCamera);
        CameraModeUIRoot.SetActive(toCamera);
    }
}
