/*
 * Unity dialog that, while enabled, turns pet gestures off, holds a tutorial display lock from
 * Start until it is destroyed, and destroys its own GameObject on the global back input.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BeautyContestBestDialog : MonoBehaviour
{
    public BeautyContestPetView BeautyContestPetView;

    public BeautyContestBestDialog()
    {
    }

    private void Awake()
    {
        GlobalInputManager inputManager = GlobalInputManager.Instance;
        if (inputManager != null)
        {
            inputManager.OnBack(new Action(() =>
            {
                // Destroying the GameObject runs OnDisable and OnDestroy, which re-enable gestures
                // and release the lock.
                UnityEngine.Object.Destroy(base.gameObject);
            }));
        }
    }

    private void OnEnable()
    {
        PetGestures gestures = PetGestures.Instance;
        if (gestures != null)
        {
            gestures.Activate(false);
        }
    }

    private void OnDisable()
    {
        PetGestures gestures = PetGestures.Instance;
        if (gestures != null)
        {
            gestures.Activate(true);
        }
    }

    private void Start()
    {
        // Paired with the decrement in OnDestroy, so the counter stays raised only while this
        // dialog exists.
        Tutos.DisplayTutoLocks++;
        GlobalInputManager.Instance.OnBack(new Action(() =>
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }));
    }

    private void OnDestroy()
    {
        Tutos.DisplayTutoLocks--;
    }

    private void Update()
    {
    }

    public void GoToBeautyContest()
    {
        SceneHandler.LoadBeautyContest();
    }
}
