/*
 * Drives one garden mission's timer row. InitWith stores the mission, shows its total duration,
 * decides whether the ad button or the no-ad text is visible, and starts a once-per-second
 * countdown. The delete button asks for confirmation and then deletes through the API; on success
 * the mission leaves the manager's list and OnMissionDelete fires. The ad button plays a rewarded
 * video, reports it to the API, and re-evaluates ad visibility either way.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

public class GardenTimer : MonoBehaviour{
    public Text TimerText;
    public Image BundleImg;
    public Text TypeTimerText;
    public Button DeleteBtn;
    public Button AdBtn;
    public Text NoAdTxt;

    /// <summary>
    /// Raised after the server confirms deletion and the mission has been removed from the
    /// manager's list.
    /// </summary>
    [HideInInspector]
    public Action OnMissionDelete;

    private GardenMission _mission;
    private TimeSpan _missionTotalTime;

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so repeated enable cycles do not stack
    /// handlers.
    /// </summary>
    private void OnEnable (){
        DeleteBtn.onClick.AddListener (DeleteMissionMessageBox);
        AdBtn.onClick.AddListener (AdLaunch);
        NoAdTxt.gameObject.SetActive (false);
    }

    private void OnDisable (){
        DeleteBtn.onClick.RemoveListener (DeleteMissionMessageBox);
        AdBtn.onClick.RemoveListener (AdLaunch);
        NoAdTxt.gameObject.SetActive (false);
    }

    public void InitWith (GardenMission mission){
        _mission = mission;
        // Enum.Parse needs mission.Type to match a GardenMissionType member name, or it throws.
        var missionType = (GardenMissionType) Enum.Parse(typeof (GardenMissionType), mission.Type);
        var isAvail = AdManager.Instance.IsAdAvailable ();
        // Ads per hour since the mission started, e.g. 3 ads over 6 elapsed hours gives 0.5. The
        // int divided by a double yields a double, so zero elapsed time gives NaN or infinity, and
        // the comparison below is then false.
        var adRate = (mission.Ads ?? 0) / (DateTime.Now - DateTime.Parse (mission.StartDate)).TotalHours;
        var isRate = adRate < GardenMissionUtils.MaxAdRate;
        _missionTotalTime = GardenMissionUtils.DurationFrom (missionType);
        TypeTimerText.text = $"{_missionTotalTime.TotalHours}h";
        // The ad button shows only when an ad is ready and the rate is under the cap; otherwise
        // the no-ad text replaces it.
        var visible =  (isAvail && isRate);
        AdBtn.gameObject.SetActive (visible);
        NoAdTxt.gameObject.SetActive (!visible);
        // The method is found by its string name, so renaming UpdateTimer stops the countdown; the
        // first tick runs immediately.
        InvokeRepeating ("UpdateTimer", 0, 1);
    }

    public void UpdateTimer (){
        var endDate = _mission.EndDate ();
        var endTimeRemain = endDate - DateTime.Now;
        // Each component is clamped at zero, so the text stays at 00:00:00 once the end date has
        // passed.
        TimerText.text = $"{Math.Max(0, endTimeRemain.Hours):00}:{Math.Max(0, endTimeRemain.Minutes):00}:{Math.Max(0, endTimeRemain.Seconds):00}";
    }
    private void DeleteMissionMessageBox ()
    {
        var messageBox = MessageBox2.Instance.Create (MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("GardenMissionDeleteConfirmation");
        messageBox.AddButton (UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), DeleteMission);
        messageBox.SetDefaultButton (UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"));
        messageBox.ScrollIn ();
    }
    
    private void DeleteMission (){
        // Runs only after the player picks YES in the confirmation box.
        DofusPetsApi.Instance.GardenMissionDelete (_mission.Uid)
                    .OnSuccess(OnMissionDeleted)
                    .OnError (OnMissionDeletionError).Call ();
    }

    private void OnMissionDeleted ()
    {
        Debug.LogWarning ("Garde mission deleted : " + _mission.Uid);
        // The row removes its own mission from the shared list before notifying the owner.
        GardenMissionManager.Instance.Missions().Remove (_mission);
        if(OnMissionDelete != null) OnMissionDelete ();
    }

    private static void OnMissionDeletionError (IO.Swagger.Client.ApiException e)
    {
        Debug.LogWarning ("Unable to delete garden mission : "+e.ErrorCode);
        var messageBox = MessageBox2.Instance.Create (MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("GardenMissionDeleteError") + " ("+e.ErrorCode+")";
        messageBox.SetDefaultButton (UiMessageBoxController.Color.Red, "OK");
        messageBox.ScrollIn ();
    }

    private void AdLaunch ()
    {
        // On a completed video the server is told an ad was watched; the second callback treats a
        // failed video like an API error.
        AdManager.Instance.ShowRewardedVideo (placement => { DofusPetsApi.Instance
                                                                          .GardenMissionAd (_mission.Uid)
                                                                          .OnSuccess (AdSuccess)
                                                                          .OnError (AdError).Call (); }, () => {
            AdError(null);
        });
    }

    private void AdSuccess ()
    {
        // Visibility is re-evaluated before Ads is incremented, so it uses the count from before
        // this ad.
        var isAvail = AdManager.Instance.IsAdAvailable ();
        var adRate = (_mission.Ads ?? 0) / (DateTime.Now - DateTime.Parse (_mission.StartDate)).TotalHours;
        var isRate = adRate < GardenMissionUtils.MaxAdRate;
        var visible = (isAvail && isRate);
        AdBtn.gameObject.SetActive (visible);
        NoAdTxt.gameObject.SetActive (!visible);
        
        // Ads may be null; null plus one stays null.
        _mission.Ads = _mission.Ads + 1;
        UpdateTimer ();
        
        var messageBox = MessageBox2.Instance.Create (MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("GardenAdSuccess");
        messageBox.SetDefaultButton (UiMessageBoxController.Color.Green, "OK");
        messageBox.ScrollIn ();
    }
    
    /// <summary>
    /// The parameter is not read, which lets both the API error and the video failure route here.
    /// </summary>
    private void AdError (object no)
    {
        Debug.LogWarning ("Unable to reduce garden mission time with an ad");
        
        var isAvail = AdManager.Instance.IsAdAvailable ();
        var adRate = (_mission.Ads ?? 0) / (DateTime.Now - DateTime.Parse (_mission.StartDate)).TotalHours;
        var isRate = adRate < GardenMissionUtils.MaxAdRate;
        var visible = (isAvail && isRate);
        AdBtn.gameObject.SetActive (visible);
        NoAdTxt.gameObject.SetActive (!visible);
        
        
        var messageBox = MessageBox2.Instance.Create (MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("AdError");
        messageBox.SetDefaultButton (UiMessageBoxController.Color.Red, "OK");
        messageBox.ScrollIn ();
    }
}
