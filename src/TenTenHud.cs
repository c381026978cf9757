/*
 * Runs the heads-up display for a mini-game in one of two modes: a move mode with a move counter
 * and per-color goal counters, and a timer mode with a countdown. The Text fields are the state
 * themselves, so moves, color counts and goals are parsed back from the shown text on every call,
 * and those texts must hold integers before DecMoves, IncColorCount, IsObjectiveCompletes or
 * LevelCompletion run. The current mode is read from which panel is active in the hierarchy.
 * Results go to CommonMiniGameHandler.Instance.OnGameOver: true when the countdown ends or every
 * color goal is met, false when moves run out.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class TenTenHud : MonoBehaviour
{
    public Text TxtScore;

    public RectTransform ColorCounterPanel;

    public RectTransform PanelMoveCounter;

    public Text TxtMoveCounter;

    public RectTransform PanelTimeCounter;

    public Text TxtTimeCounter;

    public Text TxtRedCounter;
    public Text TxtGreenCounter;
    public Text TxtBlueCounter;
    public Text TxtPinkCounter;
    public Text TxtYellowCounter;

    public Text TxtRedMax;
    public Text TxtGreenMax;
    public Text TxtBlueMax;
    public Text TxtPinkMax;
    public Text TxtYellowMax;

    /// <summary>
    /// Duration passed to StartTimer and the wall-clock moment it was called; both are set only in
    /// StartTimer.
    /// </summary>
    private TimeSpan _timer;
    private DateTime _startTimer;

    public void ActivateMoveMode()
    {
        ColorCounterPanel.gameObject.SetActive(true);
        PanelMoveCounter.gameObject.SetActive(true);
        PanelTimeCounter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mode is derived from panel visibility; activeInHierarchy is also false when a parent is
    /// inactive, so both mode checks can return false while the HUD is hidden.
    /// </summary>
    private bool MoveModeActiv()
    {
        return PanelMoveCounter.gameObject.activeInHierarchy;
    }

    public void ActivateTimerMode()
    {
        ColorCounterPanel.gameObject.SetActive(false);
        PanelMoveCounter.gameObject.SetActive(false);
        PanelTimeCounter.gameObject.SetActive(true);
    }

    private bool TimerModeActiv()
    {
        return PanelTimeCounter.gameObject.activeInHierarchy;
    }

    public void SetMoves(int moves)
    {
        TxtMoveCounter.text = moves.ToString();
    }

    /// <summary>
    /// With a delay of 0 and an interval of 1, UpdateTimer runs at once and then every second;
    /// remaining time is measured with DateTime.Now, so it follows the wall clock rather than
    /// Time.timeScale.
    /// </summary>
    public void StartTimer(TimeSpan time)
    {
        _timer = time;
        _startTimer = DateTime.Now;
        InvokeRepeating("UpdateTimer", 0, 1);
    }

    private void UpdateTimer()
    {
        // Example: a 60 s timer with 12.4 s elapsed leaves 47.6 s, which the "00" format rounds
        // and shows as 48.
        var remaining = _timer - (DateTime.Now - _startTimer);
        TxtTimeCounter.text = remaining.TotalSeconds.ToString("00");
        // Once the deadline has passed, the round is reported as won and the repeating call is
        // cancelled so it is not reported again.
        if (!TimerComplete()) return;
        CommonMiniGameHandler.Instance.OnGameOver(true);
        CancelInvoke("UpdateTimer");
    }

    /// <summary>
    /// The counter text is the only store of remaining moves: "1" becomes "0", HasRemainingMoves
    /// then returns false, and a loss is reported. In timer mode HasRemainingMoves is always true,
    /// so no loss comes from here.
    /// </summary>
    public void DecMoves()
    {
        SetMoves(int.Parse(TxtMoveCounter.text) - 1);
        if (!HasRemainingMoves())
            CommonMiniGameHandler.Instance.OnGameOver(false);
    }

    public void UpdateScore()
    {
        // Invariant culture keeps the score format the same on every device locale.
        TxtScore.text = CommonMiniGameHandler.Instance.Score.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each goal text set here is parsed by IncColorCount, IsObjectiveCompletes and
    /// LevelCompletion, so all five must hold integers before those run; any other color value
    /// throws.
    /// </summary>
    public void SetColorMax(TenTenSquareColorType color, int max)
    {
        switch (color)
        {
            case TenTenSquareColorType.Red:
                TxtRedMax.text = max.ToString();
                break;
            case TenTenSquareColorType.Green:
                TxtGreenMax.text = max.ToString();
                break;
            case TenTenSquareColorType.Blue:
                TxtBlueMax.text = max.ToString();
                break;
            case TenTenSquareColorType.Pink:
                TxtPinkMax.text = max.ToString();
                break;
            case TenTenSquareColorType.Yellow:
                TxtYellowMax.text = max.ToString();
                break;
            default:
                throw new ArgumentOutOfRangeException("color", color, null);
        }
    }

    /// <summary>
    /// All ten texts are parsed, so any non-numeric one throws, even though only the chosen color's
    /// pair is used.
    /// </summary>
    public void IncColorCount(TenTenSquareColorType color)
    {
        var red = int.Parse(TxtRedCounter.text);
        var green = int.Parse(TxtGreenCounter.text);
        var blue = int.Parse(TxtBlueCounter.text);
        var pink = int.Parse(TxtPinkCounter.text);
        var yellow = int.Parse(TxtYellowCounter.text);
        var redmax = int.Parse(TxtRedMax.text);
        var greenmax = int.Parse(TxtGreenMax.text);
        var bluemax = int.Parse(TxtBlueMax.text);
        var pinkmax = int.Parse(TxtPinkMax.text);
        var yellowmax = int.Parse(TxtYellowMax.text);

        switch (color)
        {
            case TenTenSquareColorType.Red:
                // The count is clamped at its goal: with 2 of 3 red it becomes 3 and both texts
                // turn green; further red pieces leave it at 3. The same pattern repeats for the
                // other colors below.
                red = Math.Min(red + 1, redmax);
                TxtRedCounter.text = red.ToString();
                if (red >= redmax)
                {
                    TxtRedCounter.color = Color.green;
                    TxtRedMax.color = Color.green;
                }
                break;
            case TenTenSquareColorType.Green:
                green = Math.Min(green + 1, greenmax);
                TxtGreenCounter.text = green.ToString();
                if (green >= greenmax)
                {
                    TxtGreenCounter.color = Color.green;
                    TxtGreenMax.color = Color.green;
                }
                break;
            case TenTenSquareColorType.Blue:
                blue = Math.Min(blue + 1, bluemax);
                TxtBlueCounter.text = blue.ToString();
                if (blue >= bluemax)
                {
                    TxtBlueCounter.color = Color.green;
                    TxtBlueMax.color = Color.green;
                }
                break;
            case TenTenSquareColorType.Pink:
                pink = Math.Min(pink + 1, pinkmax);
                TxtPinkCounter.text = pink.ToString();
                if (pink >= pinkmax)
                {
                    TxtPinkCounter.color = Color.green;
                    TxtPinkMax.color = Color.green;
                }
                break;
            case TenTenSquareColorType.Yellow:
                yellow = Math.Min(yellow + 1, yellowmax);
                TxtYellowCounter.text = yellow.ToString();
                if (yellow >= yellowmax)
                {
                    TxtYellowCounter.color = Color.green;
                    TxtYellowMax.color = Color.green;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("color", color, null);
        }
        // After each increment every color is checked; one unmet goal keeps the round going.
        if (IsObjectiveCompletes())
            CommonMiniGameHandler.Instance.OnGameOver(true);
    }

    /// <summary>
    /// Timer mode has no move limit, so it always reports moves left.
    /// </summary>
    public bool HasRemainingMoves()
    {
        if (TimerModeActiv())
            return true;
        return RemainingMoves() > 0;
    }

    public int RemainingMoves()
    {
        return int.Parse(TxtMoveCounter.text);
    }

    /// <summary>
    /// Timer mode never finishes by goals. In move mode every count must reach its goal, so a goal
    /// of 0 counts as met from the start.
    /// </summary>
    public bool IsObjectiveCompletes()
    {
        if (TimerModeActiv()) return false;
        var red = int.Parse(TxtRedCounter.text);
        var green = int.Parse(TxtGreenCounter.text);
        var blue = int.Parse(TxtBlueCounter.text);
        var pink = int.Parse(TxtPinkCounter.text);
        var yellow = int.Parse(TxtYellowCounter.text);
        var redMax = int.Parse(TxtRedMax.text);
        var greenMax = int.Parse(TxtGreenMax.text);
        var blueMax = int.Parse(TxtBlueMax.text);
        var pinkMax = int.Parse(TxtPinkMax.text);
        var yellowMax = int.Parse(TxtYellowMax.text);

        return red >= redMax && green >= greenMax && blue >= blueMax && pink >= pinkMax && yellow >= yellowMax;
    }

    /// <summary>
    /// Returns true once now is past start plus duration. Before StartTimer is called, both fields
    /// hold their defaults, so outside move mode this already returns true.
    /// </summary>
    public bool TimerComplete()
    {
        if (MoveModeActiv()) return false;
        return DateTime.Now > _startTimer + _timer;
    }

    /// <summary>
    /// Progress is summed across colors: counts 2+3+0+1+4=10 against goals 3+3+2+2+5=15 gives about
    /// 0.667. Counts are clamped at their goals, so the result stays at or below 1. Timer mode
    /// always reports 0.5. If every goal is 0, the float division 0/0 gives NaN.
    /// </summary>
    public float LevelCompletion()
    {
        if (TimerModeActiv()) return 0.5f;

        var red = int.Parse(TxtRedCounter.text);
        var green = int.Parse(TxtGreenCounter.text);
        var blue = int.Parse(TxtBlueCounter.text);
        var pink = int.Parse(TxtPinkCounter.text);
        var yellow = int.Parse(TxtYellowCounter.text);
        var redMax = int.Parse(TxtRedMax.text);
        var greenMax = int.Parse(TxtGreenMax.text);
        var blueMax = int.Parse(TxtBlueMax.text);
        var pinkMax = int.Parse(TxtPinkMax.text);
        var yellowMax = int.Parse(TxtYellowMax.text);

        var countSum = red + green + blue + pink + yellow;
        var maxSum = redMax + greenMax + blueMax + pinkMax + yellowMax;

        return (float)countSum / (float)maxSum;
    }
}
