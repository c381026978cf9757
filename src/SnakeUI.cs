/*
 * Drives the snake mini-game HUD. Each frame it redraws a zero-padded score and the snake's part
 * count, and it punches the count's scale whenever the count changes. It also keeps a count of
 * each food eaten against its threshold, both to show progress and to compute a completion ratio.
 * Initialise must run before FoodEaten or GetLevelCompletion, because it creates both lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SnakeUI : MonoBehaviour
{
    private const int MaxDigits = 5;

    public Text ScoreText;
    public Text RadishFood;
    public Text CarrotFood;
    public Text BananaFood;
    public Text ChildCount;
    public GameObject ChildParent;

    private int _previousChildCount;

    private Tweener _foodPunchScale;
    private Tweener _childPunchScale;
    
    /// <summary>
    /// FoodEaten indexes both lists by (int)SnakeFoodType, and Initialise fills them in radish,
    /// carrot, banana order.
    /// </summary>
    private List<int> m_foodEatenCount;
    private List<int> m_thresholds;

    private void Start()
    {
    }

    public void Initialise(int radishThreshold, int carrotThreshold, int bananaThreshold)
    {
        m_thresholds = new List<int>() {radishThreshold, carrotThreshold, bananaThreshold};
        
        m_foodEatenCount = new List<int>();
        m_foodEatenCount.Add(0);
        m_foodEatenCount.Add(0);
        m_foodEatenCount.Add(0);
        
        SetText(RadishFood, 0, radishThreshold);
        SetText(CarrotFood, 0, carrotThreshold);
        SetText(BananaFood, 0, bananaThreshold);
    }

    /// <summary>
    /// Each eaten count is capped at its threshold, so eating extra of one food cannot make up for
    /// another, and the sum is divided by the sum of thresholds. For example, thresholds 5, 5, 10
    /// with counts 7, 2, 0 give (5+2+0)/20 = 0.35. If every threshold is zero, the float division
    /// yields NaN instead of throwing.
    /// </summary>
    public float GetLevelCompletion()
    {
        float total = 0;
        
        total += Mathf.Min(m_foodEatenCount[0], m_thresholds[0]);
        total += Mathf.Min(m_foodEatenCount[1], m_thresholds[1]);
        total += Mathf.Min(m_foodEatenCount[2], m_thresholds[2]);

        int f_totalThresholds = 0;
        m_thresholds.ForEach(i => f_totalThresholds += i);
        
        return (total / f_totalThresholds);
    }

    private void OnDestroy()
    {
    }

    private void Update()
    {
        var score = ((long)CommonMiniGameHandler.Instance.Score).ToString();
        // Left-pads the score with zeros up to MaxDigits, so 42 becomes 00042. A score longer than
        // five digits is shown in full and not cut.
        ScoreText.text = new string('0', Mathf.Max(0, MaxDigits - score.Length)) + score;

        int f_childCount = SnakeGameHandler.Instance.Snake.SnakeParts.Count;
        ChildCount.text = "x " + f_childCount;
        // The punch tween is created only once, with auto-kill off, so that each later change
        // restarts it instead of stacking new tweens.
        if (_previousChildCount != f_childCount)
        {
            _previousChildCount = f_childCount;
            if (_childPunchScale != null)
            {
                _childPunchScale.Restart();
            }
            else
            {
                _childPunchScale = ChildParent.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10, 1).SetAutoKill(false);
            }
        }
    }

    public void FoodEaten(SnakeFoodType foodType)
    {
        // The count is incremented before the switch, so it goes up even for a food type that has
        // no matching label.
        m_foodEatenCount[(int)foodType]++;

        Text text = null;
        switch (foodType)
        {
            case SnakeFoodType.RADIS:
                text = RadishFood;
                break;

            case SnakeFoodType.CARROT:
                text = CarrotFood;
                break;

            case SnakeFoodType.BANANA:
                text = BananaFood;
                break;
        }

        if (text == null)
        {
            return;
        }

        if (_foodPunchScale != null)
        {
            _foodPunchScale.Restart();
        }
        else
        {
            _foodPunchScale = text.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10, 1).SetAutoKill(false);
        }

        SetText(text, m_foodEatenCount[(int)foodType], m_thresholds[(int)foodType]);
    }

    /// <summary>
    /// Shows the value capped at the threshold, so 7 of 5 reads "5 / 5", and turns green once the
    /// value reaches the threshold.
    /// </summary>
    private void SetText(Text text, int value, int treshold)
    {
        text.text = $"{Mathf.Min(value, treshold)} / {treshold}";
        text.color = (value < treshold) ? Color.white : Color.green;
    }
}
