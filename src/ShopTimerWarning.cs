/*
 * Shows a countdown. SetDuration converts seconds to a TimeSpan and starts a coroutine that writes
 * days, hours, minutes and seconds through a translated format once per second, then hides the
 * GameObject when the time runs out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopTimerWarning : MonoBehaviour
{
    public GameObject TimerRoot;
    public Text TimerLabel;

    private TimeSpan _duration;

	public void SetDuration(double duration)
    {
        _duration = TimeSpan.FromSeconds(duration);
        StartCoroutine(UpdateTime());
    }

    private IEnumerator UpdateTime()
    {
        while (true)
        {
            // A non-positive duration hides the object at once, without writing the label.
            if (_duration.TotalSeconds <= 0)
            {
                gameObject.SetActive(false);
                yield break;
            }

            TimerLabel.text = TranslationBase.Instance.GetTranslationFor("FormatedDayHourMinuteSecond", _duration.Days, _duration.Hours, _duration.Minutes, _duration.Seconds);

            yield return new WaitForSeconds(1);
            // Example: 90061 seconds shows 1 day, 1 hour, 1 minute, 1 second, and a second later
            // 1, 1, 1, 0.
            _duration = _duration.Subtract(TimeSpan.FromSeconds(1));
        }
    }
}
