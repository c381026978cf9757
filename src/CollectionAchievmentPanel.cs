/*
 * Lists every WORLD achievement as a collection entry and filters the list by difficulty tab.
 * Awake builds one entry per achievement, fills in its index, data, reward icon and label, and
 * styles it. The three toggles then call ToggleView with difficulty 0, 1 or 2, which shows the
 * matching entries, reorders them and writes the "done/total" counter. Entries call back into
 * SetViewState after a reward is collected, and m_achievements holds every built entry for
 * ToggleView to walk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionAchievmentPanel : MonoBehaviour {
    
    public GameObject CollectionViewPrefab;
    public GameObject ListParent;

    public Toggle OneStarToggle;
    public Toggle TwoStarToggle;
    public Toggle ThreeStarToggle;

    /// <summary>
    /// Filled once in Awake. Unity calls Awake before OnEnable, so the list exists when OnEnable
    /// first calls ToggleView.
    /// </summary>
    private List<CollectionAchievementView> m_achievements;

    [Header("Completion")]
    public GameObject CompletionRoot;
    public Text CompletionText;

    private void OnEnable()
    {
        // The counter lives outside this panel, so it is shown here and hidden again in OnDisable.
        CompletionRoot.SetActive(true);
        ToggleView(0);
    }

    private void OnDisable()
    {
        CompletionRoot.SetActive(false);
    }
    // Use this for initialization
    public void Awake () {
        OneStarToggle.onValueChanged.AddListener(OnOneToggleChange);
        TwoStarToggle.onValueChanged.AddListener(OnTwoToggleChange);
        ThreeStarToggle.onValueChanged.AddListener(OnThreeToggleChange);

        int i = 0;

        m_achievements = new List<CollectionAchievementView>();

        var worldDatas = AchievementManager.Instance.GetAchievementDatasByType(AchievementType.WORLD);
        foreach (AchievementData achievementData in worldDatas) {
            // Counting starts at 1, so the first entry is labelled "1".
            i++;
            
            var newCollectionAchieveObject = Instantiate(CollectionViewPrefab);
            newCollectionAchieveObject.transform.SetParent(ListParent.transform);
            newCollectionAchieveObject.transform.localPosition = Vector3.zero;
            newCollectionAchieveObject.transform.localScale = Vector3.one;

            // The first CollectionAchievementView on the instantiated prefab or on any of its
            // children is used.
            CollectionAchievementView newCollectionAchieveView = newCollectionAchieveObject.GetComponentInChildren<CollectionAchievementView>();

            newCollectionAchieveView.Panel = this;
            
            newCollectionAchieveView.AchievementIndex.text = i.ToString();
            newCollectionAchieveView.data = achievementData;
            newCollectionAchieveView.achievmentView.Init(achievementData.Id, (int)achievementData.AchievementDifficulty);

            if (achievementData.RewardType == AchievementRewardType.GEMS)
            {
                newCollectionAchieveView.RewardSprite.sprite = newCollectionAchieveView.GemSprite;
                newCollectionAchieveView.RewardName.text = TranslationBase.Instance.GetTranslationFor("GEM", achievementData.RewardValue.ToString());
            }

            if (achievementData.RewardType == AchievementRewardType.KAMAS)
            {
                newCollectionAchieveView.RewardSprite.sprite = newCollectionAchieveView.KamaSprite;
                newCollectionAchieveView.RewardName.text = TranslationBase.Instance.GetTranslationFor("KAMA", achievementData.RewardValue.ToString());
            }

            if (achievementData.RewardType == AchievementRewardType.ITEM)
            {
                // For ITEM rewards RewardValue is a key into ItemsInfos and gives the item's icon
                // and name. The other types show the amount through the translated label.
                var item = ItemManager.Instance.ItemsInfos[achievementData.RewardValue];
                newCollectionAchieveView.RewardSprite.sprite = item.Icon;
                newCollectionAchieveView.RewardName.text = TranslationBase.Instance.GetTranslationFor(item.Name);
            }
            if (achievementData.RewardType == AchievementRewardType.TOKEN)
            {
                newCollectionAchieveView.RewardSprite.sprite = newCollectionAchieveView.TokenSprite;
                newCollectionAchieveView.RewardName.text = TranslationBase.Instance.GetTranslationFor("TOKEN", achievementData.RewardValue.ToString());
            }

            m_achievements.Add(newCollectionAchieveView);

            SetViewState(newCollectionAchieveView);
        }

        ListParent.transform.localPosition = new Vector3(0,-20000,0);
        ToggleView(0);
    }

    public void SetViewState(CollectionAchievementView view)
    {
        // An entry is complete when the stored progress reaches MaxValue, such as 10 of 10. A
        // complete entry is tinted and its gift is shown. A progress of -1 gets the same tint but
        // no gift.
        var playerAchivement = AchievementManager.Instance.GetAchievement(view.data.Id);
        if (playerAchivement.Value >= view.data.MaxValue)
        {
            view.BGColored.color = view.BGCompleteColor;
            view.Cadeau.SetActive(true);
        }
        else
        {
            view.Cadeau.SetActive(false);
            if (playerAchivement.Value == -1)
            {
                view.BGColored.color = view.BGCompleteColor;
            }
        }

       
    }
    public void OnOneToggleChange(bool on)
    {
        // Each handler acts only when its toggle turns on, so the call made when a toggle turns
        // off changes nothing.
        if(on)
            ToggleView(0);
    }
    public void OnTwoToggleChange(bool on)
    {
        if (on)
            ToggleView(1);
    }
    public void OnThreeToggleChange(bool on)
    {
        if (on)
            ToggleView(2);
    }

    void ToggleView(int achievementDifficulty)
    {
        ListParent.transform.localPosition = new Vector3(0, 0, 0);
        CollectionAchievementView first = null;
        int total = 0;
        int completion = 0;
        
        foreach (var view in m_achievements)
        {
            // Difficulty is compared as an int, so tab 0 shows the entries whose
            // AchievementDifficulty casts to 0.
            bool toActivate = (int)view.data.AchievementDifficulty == achievementDifficulty;

            view.gameObject.SetActive(toActivate);

            bool isCompleted = AchievementManager.Instance.GetAchievement(view.data.Id).IsComplete();
            bool isCollected = AchievementManager.Instance.GetAchievement(view.data.Id).IsCollected();
            
            if (toActivate && first == null)
            {
                if(isCompleted)
                    first = view;
            }
            
            if (toActivate)
            {
                total++;
                if (isCompleted)
                {
                    // Completed entries move to the top of the list and collected ones to the
                    // bottom. Each completed flag and each collected flag adds one to the counter.
                    view.transform.SetSiblingIndex(0);
                    completion++;
                }
                if (isCollected)
                {
                    view.transform.SetSiblingIndex(ListParent.transform.childCount);
                    completion++;
                }
                    
            }
        }

        // When a visible completed entry exists, the list moves to that entry's world position.
        // first is the earliest such entry in build order.
        if(first != null)
            ListParent.transform.position = first.transform.position;

        // D2 pads both numbers to two digits, so 3 of 12 gives "03/12".
        CompletionText.text = string.Format("{0:D2}/{1:D2}", completion, total);
    }
}
