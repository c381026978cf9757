/*
 * Shows a panel offering one more try paid with gems or a rewarded ad, or a cancel. InitWith
 * stores the price and the three callbacks and resets the used options. ScrollIn shows the panel,
 * and RefreshDisplay turns on each option that is unused and affordable. Picking an option records
 * it, points _onScrollOut at the matching callback and calls ScrollOut. ScrollOut slides the panel
 * away and runs that callback when the tween ends, and _scrollingOut blocks further choices until
 * the next ScrollIn.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RelaunchHandler : MonoBehaviour
{
    public Text QuestionText;
    public SelectionButton GemButton;
    public SelectionButton AdButton;
    public GameObject CancelButton;
    public GameObject CancelQuitVersion;
    public RectTransform ScrollPanel;

    private Action _gemsAction;
    private Action _adAction;
    private Action _noRelaunchAction;
    /// <summary>
    /// Callback chosen by the last pick; ScrollOut invokes it, so it must be set before ScrollOut
    /// runs.
    /// </summary>
    private Action _onScrollOut;
    private int _gemCount;
    /// <summary>
    /// Set by ScrollOut and cleared only by ScrollIn; while it is set, every choice method returns
    /// at once.
    /// </summary>
    private bool _scrollingOut;

    private int _gemGained;
    /// <summary>
    /// Options used since the last InitWith or Clear; RefreshDisplay turns off any option listed
    /// here.
    /// </summary>
    private readonly List<RelaunchType> _usedRelaunchType = new List<RelaunchType>();

    public void InitWith(string questionText, int gemsCount, Action gemsAction, Action adAction, Action noRelaunchAction, int gemsGained = 0)
    {
        Clear();
        _gemCount = gemsCount;
        _gemGained = gemsGained;
        _gemsAction = gemsAction;
        _adAction = adAction;
        _noRelaunchAction = noRelaunchAction;
        QuestionText.text = questionText;
    }

    public void SetQuitSprite()
    {
        // set the sprite for the quit version
        CancelButton.GetComponent<Image>().enabled = false;
        CancelQuitVersion.SetActive(true);
    }

    public void Clear()
    {
        _usedRelaunchType.Clear();
    }

    public void RefreshDisplay()
    {
        // Enabled buttons jump in turn, 0.25 s apart: gem at 1 s, ad at 1.25 s, cancel at 1.5 s. A
        // disabled button adds no delay.
        float sequenceDelay = 1f;
        
        // Rewinding before killing returns the button to its rest position, so the new jump reads
        // the true localPosition.
        GemButton.transform.DORewind();
        GemButton.transform.DOKill();
        // Gems gained this round do not count, e.g. 7 gems with 5 gained against a cost of 5
        // gives 2, so the button is disabled.
        if (User.Instance.Gems - _gemGained < _gemCount || _usedRelaunchType.Contains(RelaunchType.Gems))
        {
            GemButton.GetComponent<Button>().interactable = false;
            GemButton.SetSelected(true);
        }
        else
        {
            GemButton.GetComponent<Button>().interactable = true;
            GemButton.SetSelected(false);
            GemButton.transform.DOLocalJump(GemButton.transform.localPosition, 10f, 1, 0.5f).SetEase(Ease.InOutSine).SetDelay(sequenceDelay).OnComplete(() =>
            {
                // SetTarget ties the looping punch to the transform, so DOKill stops it on the
                // next refresh. The start delays of 0.5, 1.5 and 2.5 s offset the three buttons'
                // pulses.
                DOTween.Sequence().AppendInterval(2f).Append(GemButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)).SetDelay(0.5f).SetLoops(-1).SetTarget(GemButton.transform);
            });
            sequenceDelay += 0.25f;
        }

        AdButton.transform.DORewind();
        AdButton.transform.DOKill();
        if (!AdManager.Instance.IsAdAvailable() || _usedRelaunchType.Contains(RelaunchType.Ad))
        {
            AdButton.GetComponent<Button>().interactable = false;
            AdButton.SetSelected(true);
        }
        else
        {
            AdButton.GetComponent<Button>().interactable = true;
            AdButton.SetSelected(false);

            AdButton.transform.DOLocalJump(AdButton.transform.localPosition, 10f, 1, 0.5f).SetEase(Ease.InOutSine).SetDelay(sequenceDelay).OnComplete(() =>
            {
                DOTween.Sequence().AppendInterval(2f).Append(AdButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)).SetDelay(1.5f).SetLoops(-1).SetTarget(AdButton.transform);
            });
            sequenceDelay += 0.25f;
        }

        CancelButton.transform.DORewind();
        CancelButton.transform.DOKill();
        CancelButton.transform.DOLocalJump(CancelButton.transform.localPosition, 10f, 1, 0.5f).SetEase(Ease.InOutSine).SetDelay(sequenceDelay).OnComplete(() =>
        {
            DOTween.Sequence().AppendInterval(2f).Append(CancelButton.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)).SetDelay(2.5f).SetLoops(-1).SetTarget(CancelButton.transform);
        });
    }

    public void ScrollOut()
    {
        if (_scrollingOut)
        {
            return;
        }

        _scrollingOut = true;
        // The anchors move to the top edge before the Y tween, so the 300 units are measured from
        // there.
        ScrollPanel.anchorMax = new Vector2(1, 1);
        ScrollPanel.anchorMin = new Vector2(0, 1);
        ScrollPanel.DOAnchorPosY(300f, 0.2f, false).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The chosen callback runs only after the tween completes, and then the panel hides
            // itself.
            _onScrollOut.Invoke();
            gameObject.SetActive(false);
        });

        Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_Panel");
    }

    public bool HasAvailableRelaunchType()
    {
        // Compares the used entries with 2, the number of option kinds that PayGems and WatchAd
        // add.
        return _usedRelaunchType.Count < 2;
    }

    public void PayGems()
    {
        if (_scrollingOut)
        {
            return;
        }

        _usedRelaunchType.Add(RelaunchType.Gems);
        // Gems are taken and both account and pet are saved before the callback runs.
        User.Instance.Gems -= _gemCount;
        SaveManager.Instance.SaveAccount();
        SaveManager.Instance.SavePet();
        _onScrollOut = _gemsAction;
        ScrollOut();
    }

    public void WatchAd()
    {
        if (_scrollingOut)
        {
            return;
        }

        // The ad is marked used before it plays, so it stays used whatever the outcome. Cancel,
        // passed as the second callback, ends with the no-relaunch action.
        _usedRelaunchType.Add(RelaunchType.Ad);
        AdManager.Instance.ShowRewardedVideo(p =>
        {
            _onScrollOut = _adAction;
            ScrollOut();
        }, Cancel);
    }

    public void Cancel()
    {
        if (_scrollingOut)
        {
            return;
        }

        _onScrollOut = _noRelaunchAction;
        ScrollOut();
    }

    public void ScrollIn()
    {
        // Clears the guard so choices work again and refreshes the buttons before the panel slides
        // to the vertical centre with an elastic ease.
        _scrollingOut = false;
        gameObject.SetActive(true);
        RefreshDisplay();
        ScrollPanel.anchorMax = new Vector2(1, 0.5f);
        ScrollPanel.anchorMin = new Vector2(0, 0.5f);
        ScrollPanel.DOAnchorPosY(0f, 0.5f, false).SetEase(Ease.OutElastic, 1f, 0.4f);

        Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_Panel");
        Pelnerix.OMG.Audio.AudioManager.Play("event:/GUI/GUI_Retry");
    }
}
