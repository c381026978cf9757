/*
 * Turns pet gestures off while this panel is enabled and back on when it is disabled. On Start it
 * lets the back action destroy the panel and shows the news panel.
 */
using UnityEngine;

public class UiNewsOffersController : MonoBehaviour
{
    public UiNewsController PnlNews;

    void OnEnable ()
    {
        PetGestures.Instance.Activate(false);
    }

    void OnDisable ()
    {
        PetGestures.Instance.Activate (true);
    }

    void Start ()
    {
        var gp = GlobalInputManager.Instance;
        if (gp != null)
        {
            // Back is wired only when the global input manager exists.
            gp.OnBack (delegate { Destroy (gameObject); });
        }

        PnlNews.gameObject.SetActive (true);
    }
}
