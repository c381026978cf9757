/*
 * Awake wires the buttons and the back key. Start reads the visit from GameHandler, shows the
 * first pet and scatters the pests. Show and Like reload the shown pet's data and like count
 * through NetCache, and KillCreep saves the day's count with the account.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The visit scene (Scenes/FriendVisit2): shows the pets of GameHandler.FriendVisit one at a time
/// with their names and likes, likes the shown one, and spreads the visit's pests over the pet. Each
/// pest tapped counts into the day's User.Creeps.
/// </summary>
public class FriendVisitSceneHandler : MonoBehaviour
{
    public PetAnimationHandler PetAnimationHandler;
    public Text PetName;
    public Text LikesTxt;
    public Button BtnLike;
    public Button BtnNext;
    public Button BtnBack;
    public RectTransform CreepArea;
    public Button CreepPrefab;

    /// <summary>
    /// Reused for every pet shown: Show gives it a new PetData before plugging the animation into
    /// it.
    /// </summary>
    private readonly PetDataController _fakePet = new PetDataController();
    private FriendVisitInfo _visit;
    private int _index;

    private void Awake()
    {
        BtnLike.onClick.AddListener(Like);
        // Show wraps the index, so Next from the last pet returns to the first.
        BtnNext.onClick.AddListener(() => Show(_index + 1));
        BtnBack.onClick.AddListener(Back);
        GlobalInputManager.Instance.OnBack(Back);
    }

    private void Start()
    {
        _visit = GameHandler.Instance.FriendVisit;
        // With only one pet there is nothing to move on to, so Next is hidden.
        BtnNext.gameObject.SetActive(_visit.PetUids.Count > 1);
        Show(0);

        Rect area = CreepArea.rect;
        for (int i = 0; i < _visit.Creeps; i++)
        {
            Button creep = Instantiate(CreepPrefab, CreepArea, false);
            // Positions are local to CreepArea, so its rect bounds apply directly; with a centred
            // 200 by 100 rect, x falls between -100 and 100.
            creep.transform.localPosition = new Vector3(UnityEngine.Random.Range(area.xMin, area.xMax), UnityEngine.Random.Range(area.yMin, area.yMax), 0);
            // The lambda captures this iteration's creep, so each button destroys itself.
            creep.onClick.AddListener(() => KillCreep(creep));
        }
    }

    private void Show(int index)
    {
        // With three pets, index 3 becomes 0.
        _index = index % _visit.PetUids.Count;
        string uid = _visit.PetUids[_index];
        NetCache.Instance.DrarovioById(uid, drarovio =>
        {
            PetName.text = drarovio.Creation.Name;
            _fakePet.PetData = new PetData();
            _fakePet.PetData.FromNetwork(drarovio);
            PetAnimationHandler.PlugToData(_fakePet);
        });
        NetCache.Instance.PetVisit(uid, ShowLikes, true);
    }

    private void ShowLikes(PetVisit visit)
    {
        LikesTxt.text = "" + visit.Likes;
    }

    private void Like()
    {
        string uid = _visit.PetUids[_index];
        // On success the count is reloaded through NetCache, not incremented here.
        DofusPetsApi.Instance.VisitLike(uid)
            .OnSuccess(() => NetCache.Instance.PetVisit(uid, ShowLikes, true))
            .OnError(e =>
            {
                UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("ActionError") + " (" + e.ErrorCode + ")";
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
                messageBox.ScrollIn();
            })
            .Call();
    }

    /// <summary>
    /// A count of an earlier day starts again from 0.
    /// </summary>
    private static void KillCreep(Button creep)
    {
        Destroy(creep.gameObject);
        User user = User.Instance;
        if (user.CreepsDate.Date != DateTime.Today)
            user.Creeps = 0;
        user.Creeps++;
        user.CreepsDate = DateTime.Today;
        // The count is saved on each tap, so it survives leaving the scene.
        SaveManager.Instance.SaveAccount();
    }

    private static void Back()
    {
        SceneHandler.Load(SceneHandler.Main);
    }
}
