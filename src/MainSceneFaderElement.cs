/*
 * Calls FadeMainSceneElements with true when this object starts and with false when it is
 * destroyed. The second call is skipped while the application is closing or a scene is loading.
 */
using UnityEngine;

public class MainSceneFaderElement : MonoBehaviour
{
    private void Start()
    {
        Pet.Instance.FadeMainSceneElements(true, false);
    }

    private void OnDestroy()
    {
        if(GameHandler.Instance.ApplicationClosing)
        {
            return;
        }

        if (SceneHandler.LoadingScene)
        {
            return;
        }
        Pet.Instance.FadeMainSceneElements(false, false);
    }
}
