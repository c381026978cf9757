/*
 * Maps a progress value onto a slider and onto the lock, card and reward markers placed along it.
 * Each marker fires its animation once when progress passes its threshold. Start wires each marker
 * to an Animator trigger, and the Set methods fill reward labels and icons at fixed indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftArrow : MonoBehaviour
{
    public Slider Slider;
    public bool SkipAnimations;
    public List<DailyGiftArrowItems> Locks;
    public List<DailyGiftArrowItems> Cards;
    public List<DailyGiftArrowItems> Rewards;

    // Use this for initialization
    private void Start ()
    {
        foreach (var item in Locks)
        {
            if (SkipAnimations)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.itemAction = () => item.GetComponent<Animator>().SetTrigger("Fade");
            }
        }

        foreach (var card in Cards)
        {
            card.itemAction = () => card.GetComponent<Animator>().SetTrigger("Bump");
        }

        foreach (var reward in Rewards)
        {
            if (reward == null || reward.GetComponent<Animator>() == null)
            {
                // Wiring stops at the first missing reward, or the first reward without an
                // Animator; later rewards get no action.
                break;
            }
            reward.itemAction = () => reward.GetComponent<Animator>().SetTrigger("Fade");
        }
    }

    public void SetCompletion(float amount)
    {
        Slider.value = amount;
        foreach (var lok in Locks)
        {
            lok.CheckReachPercent(amount);
        }

        foreach (var card in Cards)
        {
            card.CheckReachPercent(amount);
        }

        foreach (var reward in Rewards)
        {
            if (reward != null)
                reward.CheckReachPercent(amount);
        }
    }

    public void SetReward(int index, ItemInfo info)
    {
        var image = Rewards[index].transform.Find("icon").GetComponent<Image>();
        image.sprite = info.Icon;
    }

    public void SetKama(int count)
    {
        Rewards[0].GetComponentInChildren<Text>().text = count.ToString();
    }

    public void SetGem(int count)
    {
        // Index 6 holds the gem reward and index 0 holds the gold count; the daily gift root
        // places items at indices 1 to 5.
        Rewards[6].GetComponentInChildren<Text>().text = count.ToString();
    }
}
