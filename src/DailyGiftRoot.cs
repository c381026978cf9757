/*
 * Runs the daily gift screen. It slides the panel in, rolls today's rewards from the
 * consecutive-day streak, animates the progress arrow up to that day's step, and unlocks the
 * collect button once the arrow arrives. Collecting credits the rewards, advances the streak and
 * saves; the panel then slides out and hands the rewards to a spawned gift object before
 * destroying itself. In recap mode the intro and rewards are skipped, and the arrow jumps straight
 * to the final step.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftRoot : MonoBehaviour
{
    public int ConsecutiveDay = 5;

    public AnimationCurve speedByProgressionPercent;

    public Transform VisualParent;
    public List<float> DaySteps;
    public ParticleSystem buttonParticle;
    public Animator buttonAnimator;
    public GameObject topAnimation;

    public DailyGiftArrow Arrow;

    [Header("Interaction")] public GameObject CollectButton;

    [Header("Chrono")] public Text NextGiftTimer;

    [Header("cadeau")]
    public GameObject GiftPrefab;

    [Header("Recap")]
    public bool recapOnly;

    private bool m_ReachedEnd;

    /// <summary>
    /// Starts below zero but is clamped to 0 on the first initialized frame.
    /// </summary>
    private float m_curentAmount = -0.5f;

    private List<ItemInfo> m_items;
    private int KamaWon;
    private int GemWon;
    private int TokenWon;
    private float m_finalPercent;
    private bool m_initialized;
    private bool _clic;

    public IEnumerator Start()
    {
        if (!recapOnly)
        {
            CollectButton.GetComponent<Animator>().enabled = false;
            CollectButton.GetComponentInChildren<Button>().interactable = false;
            Arrow.SetCompletion(0f);

            // Parked 1000 units up, then dropped back to 0 after a two-second wait.
            VisualParent.localPosition = new Vector3(0, 1000, 0);

            yield return new WaitForSeconds(2f);
            DOTween.Sequence()
                .Append(VisualParent.DOLocalMoveY(0f, 0.2f).SetEase(Ease.OutBack, 1f, .6f))
                .Play();
            AudioManager.Play("event:/GUI/GUI_Panel");
            yield return new WaitForSeconds(0.4f);
            topAnimation.SetActive(true);
        }

        // Init runs after the intro, so Update leaves the arrow alone until then.
        Init();
    }

    private void OnEnable()
    {
        PetGestures.Instance.Activate(false);
    }

    private void OnDisable()
    {
        _clic = false;
        PetGestures.Instance.Activate(true);
    }

    // Update is called once per frame
    private void Update ()
    {
        UpdateChrono();

        if (!recapOnly)
        {
            if (!m_initialized)
            {
                return;
            }
            // Speed follows the curve at the current fraction of the way. A curve value of 1 moves
            // 0.5 per second, so reaching a final step of 0.6 takes about 1.2 s.
            m_curentAmount += (speedByProgressionPercent.Evaluate(GetRelativePercent()) * 0.5f) * Time.deltaTime;
            m_curentAmount = Mathf.Clamp(m_curentAmount, 0.0f, m_finalPercent);

            // Exact equality holds because the clamp snaps to m_finalPercent; the flag makes the
            // button unlock only once.
            if (m_curentAmount == m_finalPercent && !m_ReachedEnd)
            {
                m_ReachedEnd = true;
            
                CollectButton.GetComponent<Animator>().enabled = true;
                CollectButton.GetComponentInChildren<Button>().interactable = true;
            }
        }
        else
        {
            m_curentAmount = m_finalPercent;
        }
        Arrow.SetCompletion(m_curentAmount);
    }

    private float GetRelativePercent()
    {
        if (m_finalPercent == 0)
        {
            return 0f;
        }
        return m_curentAmount / m_finalPercent;
    }

    void Init()
    {
        if(GameHandler.Instance != null)
        {
            ConsecutiveDay = GameHandler.Instance.PetDataController.ConsecutifGift;
        }

        m_items = new List<ItemInfo>();
        // The streak is clamped into DaySteps; for example, a streak of 7 with five steps uses the
        // last step.
        m_finalPercent = DaySteps[Mathf.Clamp(ConsecutiveDay, 0, DaySteps.Count - 1)];
        m_initialized = true;

        if (!recapOnly)
        {
            // Rewards stack: a streak of 3 rolls days 1 to 4, and a negative streak rolls none.
            if (ConsecutiveDay >= 0)
            {
                InitDay1();
            }

            if (ConsecutiveDay >= 1)
            {
                InitDay2();
            }

            if (ConsecutiveDay >= 2)
            {
                InitDay3();
            }

            if (ConsecutiveDay >= 3)
            {
                InitDay4();
            }

            if (ConsecutiveDay >= 4)
            {
                InitDay5();
            }
        }
    }
    
    void UpdateChrono()
    {
        if (GameHandler.Instance == null)
        {
            return;
        }

        // Time until one day after the last gift. When that is already past, whole days are added
        // until the hours part is no longer negative. Only hours, minutes and seconds are shown.
        var time = GameHandler.Instance.PetDataController.LastGiftDate.AddDays(1) - DateTime.Now;

        while (time.Hours < 0)
        {
            time = time.Add(new TimeSpan(1, 0, 0, 0));
        }

        NextGiftTimer.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
    }

    public void InitDay1()
    {
        // Random.value is in [0, 1], so the gold amount is 11 to 60.
        KamaWon = (int)(UnityEngine.Random.value * 49) + 11;
        Arrow.SetKama(KamaWon);
    }

    public void InitDay2()
    {
        for (var i = 0; i < 3; i++)
        {
            var item = ItemManager.Instance.GetRandomItemForHungriness(50);
            // Items fill reward slots 1 to 3; day 3 uses slots 4 and 5.
            AddItem(item, 1 + i);
        }
    }

    public void InitDay3()
    {
        for (var i = 0; i < 2; i++)
        {
            var item = ItemManager.Instance.GetRandomItemForDirtiness(50);
            AddItem(item, 4 + i);
        }
    }

    public void InitDay4()
    {
        // Gives 1 to 3 gems, or 4 when Random.value is exactly 1.
        GemWon = (int) (UnityEngine.Random.value * 3) + 1;
        Arrow.SetGem(GemWon);
    }

    public void InitDay5()
    {
        TokenWon = 1;
    }

    private void AddItem(ItemInfo itemInfo, int index)
    {
        var itemId = itemInfo.ItemId;
        var item = Item.CreateItem(itemId);
        // Unknown item ids are logged and are neither granted nor shown.
        if(item == null)
        {
            Debug.LogError("[Daily Gift] Unknown item id = " + itemId);
            return;
        }
        m_items.Add(itemInfo);
        Arrow.SetReward(index, itemInfo);
    }

    public void OnClic()
    {
        // Guards against collecting twice; the flag is cleared only in OnDisable.
        if (_clic)
        {
            return;
        }

        _clic = true;
        foreach (var item in m_items)
        {
            Inventory.Instance.AddItem(item.ItemId, 1);
        }
        User.Instance.Gold += KamaWon;
        User.Instance.Gems += GemWon;
        User.Instance.Tokens += TokenWon;

        buttonAnimator.SetTrigger("Push");

        // The panel leaves after a one-second delay, and the gift spawns when the move finishes.
        DOTween.Sequence().Append(VisualParent.DOLocalMoveY(1000f, 0.3f))
            .SetDelay(1f).OnComplete(() =>
            {
                InstanciateCadeau();
            })
            .Play();

        AudioManager.Play("event:/GUI/GUI_Panel");
        AudioManager.Play("event:/GUI/GUI_BonusPets");

        var pet = GameHandler.Instance.PetDataController;
        // The last gift date is set to the pet's start date plus its age in days, which is what
        // UpdateChrono counts from.
        pet.LastGiftDate = pet.StartDate.AddDays(pet.Age);
        pet.ConsecutifGift++;
        SaveManager.Instance.SavePet();
        SaveManager.Instance.SaveAccount();
    }

    public void InstanciateCadeau()
    {
        var clone = Instantiate(GiftPrefab);
        clone.SetActive(true);

        var dailyGift = clone.GetComponent<DailyGift>();
        dailyGift.kamasWon = KamaWon;
        dailyGift.GemWon = GemWon;
        dailyGift.TokenWon = TokenWon;
        foreach (var item in m_items)
        {
            dailyGift.AddItem(item);
        }
        dailyGift.AutoOpen();
        dailyGift.TryShowTuto();
        // The tutorial lock counter is decremented but not taken below zero.
        if (Tutos.DisplayTutoLocks > 0)
        {
            Tutos.DisplayTutoLocks--;
        }

        Destroy(gameObject);
    }
}
