/*
 * Rebuilds the friends list each time the panel is enabled: old rows are destroyed, the selection
 * group is emptied and the friends are fetched. A coroutine creates rows one at a time, each
 * waiting until the previous row has loaded its avatar and pet. Deleting a row asks the server
 * first and removes the row and its selection button only on success; either outcome is reported
 * in a message box.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

public class FriendsFriendsPanel : MonoBehaviour
{
    public RectTransform List;
    public FriendsFriendsFriend FriendPrefab;
    public GameObject NoFriendPanel;

    private SelectionButtonGroup _btnGroup;

    private void Awake()
    {
        _btnGroup = GetComponent<SelectionButtonGroup>();
    }

    private void OnEnable()
    {
        foreach (Transform child in List.transform)
        {
            Destroy(child.gameObject);
        }

        _btnGroup.Buttons.Clear();
        NetCache.Instance.Friends(result =>
        {
            // An empty result shows the no-friend panel; otherwise the panel is hidden and rows
            // are built.
            if (result.Count <= 0)
                NoFriendPanel.SetActive(true);
            else
            {
                NoFriendPanel.SetActive(false);
                StartCoroutine(ToUiFriends(result));
            }
        }, true);
    }

    private IEnumerator ToUiFriends(IEnumerable<Friend> friends)
    {
        var queue = new Queue<Friend>(friends);
        // The next friend is dequeued only after the current row's onLoaded sets loaded, which
        // keeps the requests sequential.
        while (queue.Count > 0)
        {
            var loaded = false;
            ToUiFriend(queue.Dequeue(), () => { loaded = true; });
            yield return new WaitUntil(() => loaded);
        }
    }

    private void ToUiFriend(Friend friend, System.Action onLoaded)
    {
        var uiFriend = Instantiate(FriendPrefab, List.transform, false);
        // The row's scale is forced to one after it is parented into the list.
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(friend, onLoaded);
        uiFriend.OnDelete += () => Delete(uiFriend);

        var selectionButton = uiFriend.GetComponent<SelectionButton>();
        // Joining the group links this row's selection to the others in the list.
        _btnGroup.Add(selectionButton);
    }

    private void Delete(FriendsFriendsFriend friend)
    {
        // A friend without an Pelnerix id is sent as 0.
        DofusPetsApi.Instance.FriendDelete(friend.Friend.Pelnerix ?? 0)
            .OnSuccess(() =>
            {
                _btnGroup.Buttons.Remove(friend.GetComponent<SelectionButton>());
                Destroy(friend.gameObject);
                // Destroy is deferred until the end of the frame, so the deleted row still counts
                // here; a count of 1 means it was the last row.
                if (List.transform.childCount <= 1) NoFriendPanel.SetActive(true);
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("DeletedContact");
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Green,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            })
            .OnError(e =>
            {
                Debug.LogWarning("Unable to delete friend : " + e.ErrorCode);
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("DeleteContactError");
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            }).Call();
    }
}
