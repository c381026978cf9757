/*
 * Runs the friend search panel, which offers a name search, a Facebook friends search and a
 * game-friends search. Each search fills FriendList with result rows and registers their
 * SelectionButtons with the group. Every search starts with ClearAll, which destroys the old rows
 * and bumps _searchGeneration; result callbacks capture the generation they started with and drop
 * their rows if it has changed since. Each row's invite click sends a friend invite for its
 * Pelnerix id and reports the outcome in a message box, and NoFriendPanel shows when a search
 * finds nothing or fails.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Facebook.Unity;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;

public class FriendsSearchPanel : MonoBehaviour
{
    public InputField SearchField;
    public Button SearchButton;
    public Button FacebookButton;
    public Button DofusButton;
    public RectTransform FriendList;
    public FriendsSearchFriend PelnerixFriendPrefab;
    public FriendsSearchFacebookFriend FacebookFriendPrefab;
    public FriendsSearchDofusFriend DofusFriendPrefab;
    public GameObject NoFriendPanel;
    /// <summary>
    /// Taken from this GameObject in Awake and used by ClearAll and every row builder, so that
    /// component must be present.
    /// </summary>
    SelectionButtonGroup _btnGroup;
    /// <summary>
    /// Bumped by every ClearAll. A name search started at generation 3 whose result arrives after
    /// the Facebook button raised the value to 4 adds no rows.
    /// </summary>
    int _searchGeneration;

    void Awake()
    {
        // The text is read when the button is clicked, not when Awake runs.
        SearchButton.onClick.AddListener(() =>
        {
            PelnerixSearch (SearchField.text);
        });
        FacebookButton.onClick.AddListener(FacebookSearch);
        DofusButton.onClick.AddListener(DofusSearch);

        _btnGroup = GetComponent<SelectionButtonGroup>();
    }

    void OnEnable()
    {
        SearchField.text = string.Empty;
        ClearAll();
    }

    void OnDisable()
    {
        ClearAll();
    }

    void ClearAll()
    {
        _searchGeneration++;
        // The group's list is emptied so it stops holding SelectionButtons of rows that are about
        // to be destroyed.
        _btnGroup.Buttons.Clear();
        foreach (Transform t in FriendList.transform)
        {
            // Unity defers Destroy to the end of the frame, so the old rows remain children until
            // then.
            Destroy(t.gameObject);
        }
    }

    void PelnerixSearch(string fName)
    {
        ClearAll();
        // Hidden so a new search starts without the empty notice; it reappears only when nothing
        // is found or the search fails.
        NoFriendPanel.SetActive(false);

        var generation = _searchGeneration;
        DofusPetsApi.Instance.FriendsFind(fName.Trim())
            .OnSuccess(result =>
            {
                if (generation != _searchGeneration)
                    return;
                if (result.Count <= 0)
                {
                    NoFriendPanel.SetActive(true);
                }
                else
                {
                    result.ForEach(ToUiFriend);
                    _btnGroup.Init();
                }
            })
            .OnError(e =>
            {
                // The error code is logged and also appended in parentheses to the translated
                // message.
                Debug.LogWarning("Unable to find friends : " + e.ErrorCode);
                NoFriendPanel.SetActive(true);

                var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("SearchFriendError") + " (" + e.ErrorCode + ")";
                msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
                msgBox.ScrollIn();
            })
            .Call();
    }

    void ToUiFriend(Friend friend)
    {
        // Passing false keeps the prefab's local layout instead of its world position, and the
        // scale is then reset to one.
        var uiFriend = Instantiate(PelnerixFriendPrefab, FriendList.transform, false);
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(friend);
        // The id is read from the row's stored Friend at click time, and a null Pelnerix id sends
        // an invite for 0.
        uiFriend.InviteButton.onClick.AddListener(() => { Invite(uiFriend.Friend.Pelnerix ?? 0); });

        var sb = uiFriend.GetComponent<SelectionButton>();
        _btnGroup.Buttons.Add(sb);
    }

    void FacebookSearch()
    {
        ClearAll();
        NoFriendPanel.SetActive(false);

        // FriendsGetFriends runs as the login's first callback; the second only shows the empty
        // notice.
        FacebookManager.Login(FacebookGetFriends, () => { NoFriendPanel.SetActive(true); });
    }

    void FacebookGetFriends()
    {
        var generation = _searchGeneration;
        Fcb.Instance.Friends().OnSuccess(dic =>
            {
                // A "data" entry that is not a List<object>, or an empty list, shows the empty
                // notice.
                var users = dic["data"] as List<object>;
                if (users == null || users.IsEmpty())
                {
                    NoFriendPanel.SetActive(true);
                }
                else
                {
                    users.ForEach(u =>
                    {
                        var user = u as Dictionary<string, object>;
                        if (user == null)
                            return;
                        var uid = user["id"] as string;
                        // One credential lookup is sent per Facebook id, and only lookups that
                        // succeed while the generation still matches add a row.
                        DofusPetsApi.Instance.CredGetFacebook(uid)
                            .OnSuccess(result =>
                            {
                                if (generation == _searchGeneration)
                                    ToFacebookUiFriend(user, result);
                            })
                            .Call();
                    });
                }
            })
            .Onerror(() =>
            {
                Debug.LogWarning("Unable to retrieve Facebook friends");
                NoFriendPanel.SetActive(true);

                var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("FriendListLoadError");
                msgBox.SetDefaultButton(UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                msgBox.ScrollIn();
            })
            .Call();
    }

    void ToFacebookUiFriend(Dictionary<string, object> user, Credential result)
    {
        var uiFriend = Instantiate(FacebookFriendPrefab, FriendList.transform, false);
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(user, result);
        uiFriend.InviteButton.onClick.AddListener(() => { Invite(result.Pelnerix ?? 0); });
        var sb = uiFriend.GetComponent<SelectionButton>();
        _btnGroup.Buttons.Add(sb);
        // Init is rerun after each row because rows are added one lookup at a time.
        _btnGroup.Init();
    }

    void DofusSearch()
    {
        ClearAll();
        NoFriendPanel.SetActive(false);

        var generation = _searchGeneration;
        PelnerixApi.Instance.GameFriends()
            .OnSuccess(list =>
            {
                var friends = list.Data;
                if (friends.IsEmpty())
                {
                    NoFriendPanel.SetActive(true);
                }
                else
                {
                    // Each friendship record maps to the other party's account: if the current
                    // account is FriendFromAccount, take FriendToAccount, otherwise take
                    // FriendFromAccount, with null counted as 0. With me = 7, a record from 7 to
                    // 12 gives 12, one from 12 to 7 also gives 12, and Distinct keeps a single 12.
                    List<long> accounts = friends.Select(friend =>
                    {
                        var me = PelnerixAccount.Instance.Id();
                        return me == friend.FriendFromAccount && friend.FriendFromAccount != null
                            ? friend.FriendToAccount ?? 0
                            : friend.FriendFromAccount ?? 0;
                    }).Distinct().ToList();
                    if (accounts.IsEmpty())
                    {
                        NoFriendPanel.SetActive(true);
                    }
                    else
                    {
                        accounts.ForEach(account =>
                        {
                            // Each distinct account gets its own credential lookup, and rows
                            // appear as these lookups succeed.
                            DofusPetsApi.Instance.CredGetPelnerix(account)
                                .OnSuccess(result =>
                                {
                                    if (generation == _searchGeneration)
                                        ToDofusUiFriend(result);
                                })
                                .Call();
                        });
                    }
                }
            })
            .OnError(e =>
            {
                Debug.LogWarning("Unable to find Dofus friends : " + e.ErrorCode);
                NoFriendPanel.SetActive(true);

                var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("SearchFriendError") + "(" +
                                      e.ErrorCode + ")";
                msgBox.SetDefaultButton(UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                msgBox.ScrollIn();
            })
            .Call();

    }

    void ToDofusUiFriend(Credential result)
    {
        var uiFriend = Instantiate(DofusFriendPrefab, FriendList.transform, false);
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(result);
        uiFriend.InviteButton.onClick.AddListener(() => { Invite(result.Pelnerix ?? 0); });
        var sb = uiFriend.GetComponent<SelectionButton>();
        _btnGroup.Buttons.Add(sb);
        _btnGroup.Init();
    }

    /// <summary>
    /// Static because it needs no panel state; every row's invite listener calls it with the target
    /// id.
    /// </summary>
    static void Invite(long pelnerixAccount)
    {
        DofusPetsApi.Instance.FriendInvite(pelnerixAccount)
            .OnSuccess(SuccessBox)
            .OnError(ErrorBox)
            .Call();
    }

    public static void SuccessBox()
    {
        var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("InvitationSent");
        msgBox.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"));
        msgBox.ScrollIn();
    }

    public static void ErrorBox(ApiException e)
    {
        Debug.LogWarning("[FRIEND INVITE] error : " + e.ErrorCode);

        // Code 602 carries an ErrorRelation body, and its Reason is appended to the translated
        // cause text; any other code gets the generic failure message.
        if (e.ErrorCode == 602)
        {
            var errContent = DofusPetsApi.Instance.ApiClient.Deserialize((string)e.ErrorContent, typeof(ErrorRelation), null) as ErrorRelation;
            var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("InvitationErrorCause") + errContent.Reason;
            msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
            msgBox.ScrollIn();
        }
        else
        {
            var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("InvitationSentError");
            msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
            msgBox.ScrollIn();
        }
    }
}
