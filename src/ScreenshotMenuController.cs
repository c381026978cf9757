/*
 * Fades scene elements, waits 0.3 s, then runs a 0.1 s fade in and a 0.1 s fade out. Inside the
 * fade-out callback it takes and sends the screenshot, then restores the scene elements.
 */
using System.Collections;
using UnityEngine;

public class ScreenshotMenuController : MonoBehaviour
{
    public Texture2D FadeTexture2D;

    public void TakeScreenShot()
    {
        StartCoroutine(InternalTakeScreenShot());
    }

    private IEnumerator InternalTakeScreenShot()
    {
        Pet.Instance.FadeMainSceneElements(true, true);
        yield return new WaitForSeconds(0.3f);

        ScreenFader.Instance.FadeIn(0.1f, () => { ScreenFader.Instance.FadeOut(0.1f, () => { ScreenshotManager.TakeAndSendScreenShot(null); Pet.Instance.FadeMainSceneElements(false, true); }, false); }, false);
    }
}
