/*
 * Runs one countdown of DemoDuration seconds (600) that persists across scene loads. When the
 * countdown drops below zero, it waits for any scene load in progress to finish and then loads the
 * demo scene. ResetTimer restarts the countdown. Start leaves the object inactive, so it does not
 * tick until something activates it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DemoHandler : MonoBehaviour
{
    public static DemoHandler Instance;

    public Text    TimerText;
    public const float DemoDuration = 10f * 60;

    private float _remainingDuration;

    private bool  _durationReached;

    private void Awake()
    {
        // A later copy destroys itself, so Instance always stays the first handler created.
        if (Instance != null)
        {
            DestroyImmediate(gameObject, true);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        ResetTimer();
        gameObject.SetActive(false);
    }

    public void ResetTimer()
    {
        _remainingDuration = DemoDuration;
        _durationReached = false;
    }

    private void Update()
    {
        // Once the countdown expires it stops ticking, so OnTimerEnd starts only once per
        // ResetTimer.
        if (_durationReached) return;

        _remainingDuration -= Time.deltaTime;
        if (TimerText != null)
            UpdateTimer();

        if (_remainingDuration < 0)
        {
            _durationReached = true;
            StartCoroutine(OnTimerEnd());
        }
    }

    public IEnumerator OnTimerEnd()
    {
        while (SceneHandler.LoadingScene)
        {
            yield return null;
        }
        yield return new WaitForSeconds(.1f);
        SceneHandler.Load("Scenes/Demo");
    }

    private void UpdateTimer()
    {
        TimerText.text = GetFormatedTime();
    }
    
    public string GetFormatedTime()
    {
        var duration = _remainingDuration;
        // Example: 125.7 s gives minutes 2 and remainder 5.7, which displays as "02 : 05".
        var minutes = (int) duration / 60;
        duration %= 60;
        return (minutes > 9 ? string.Empty : "0") + minutes + " : " + (duration >= 10 ? string.Empty : "0") + (int) duration;
    }
}
