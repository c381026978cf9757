/*
 * Lists the pending friend requests held by FriendsManager, rebuilding the rows from RequestPrefab
 * each time the panel is enabled and registering each row with the SelectionButtonGroup. Accepting
 * or refusing a row calls the API with the friend's Pelnerix id. On success the row is removed
 * from the group, destroyed and dropped from the FriendsManager list, and a confirmation box is
 * shown. On error only a warning is logged and an error box appears. NoRequestPanel is shown
 * whenever no row is left.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;

[RequireComponent(typeof(SelectionButtonGroup))]
public class FriendsWaitingPanel : MonoBehaviour
{
	public RectTransform List;
	public FriendsWaitingFriend RequestPrefab;
	public GameObject NoRequestPanel;

	private SelectionButtonGroup _btnGroup;

	private void Awake()
	{
		_btnGroup = GetComponent<SelectionButtonGroup>();
	}

	private void OnEnable()
	{
		// Removes the rows from any earlier enable, so each opening reflects the current request
		// list.
		foreach (Transform childr in List.transform)
		{
			Destroy(childr.gameObject);
		}

		// The group must not keep references to the rows destroyed above. Init is only called
		// again when new rows are added.
		_btnGroup.Buttons.Clear();
		
		List<Friend> requests = FriendsManager.Instance.Requests();
		
		// With no requests the group stays empty and is not initialised.
		if (requests.Count <= 0)
		{
			NoRequestPanel.SetActive(true);
			return;
		}

		NoRequestPanel.SetActive(false);
		requests.ForEach(ToUi);
		_btnGroup.Init();
	}

	private void ToUi(Friend friend)
	{
		// Passing false keeps the prefab's local layout, rather than its world position, when the
		// row is parented to the list.
		FriendsWaitingFriend uiFriend = Instantiate(RequestPrefab, List.transform, false);
		uiFriend.transform.localScale = Vector3.one;
		uiFriend.InitWith(friend);

		uiFriend.OnAccept += () => Accept(uiFriend);
		uiFriend.OnRefuse += () => Refuse(uiFriend);

		SelectionButton btn = uiFriend.GetComponent<SelectionButton>();
		_btnGroup.Buttons.Add(btn);
	}

	private void Accept(FriendsWaitingFriend friend)
	{
		// A missing Pelnerix id is sent as 0.
		DofusPetsApi.Instance.FriendAccept(friend.Friend.Pelnerix.GetValueOrDefault())
		    .OnSuccess(() =>
		    {
			    _btnGroup.Buttons.Remove(friend.GetComponent<SelectionButton>());
			    Destroy(friend.gameObject);
			    FriendsManager.Instance.Requests().Remove(friend.Friend);
			    
			    // Destroy only takes effect at the end of the frame, so the row destroyed just
			    // above still counts as a child. A count of 1 therefore means it was the last row.
			    if (List.transform.childCount <= 1)
			    {
				    NoRequestPanel.SetActive(true);
			    }

			    UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			    box.Message.text = TranslationBase.Instance.GetTranslationFor("FriendRequestAccepted");
			    box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), null);
			    box.ScrollIn();
		    }).OnError(e =>
		    {
			    Debug.LogWarning("Unable to accept request : " + e.ErrorCode);
			    
			    UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			    box.Message.text = TranslationBase.Instance.GetTranslationFor("FriendAcceptError");
			    box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
			    box.ScrollIn();
		    })
		    .Call();
	}

	/// <summary>
	/// Mirrors Accept, using the refuse endpoint and its own messages. A missing Pelnerix id is
	/// likewise sent as 0.
	/// </summary>
	private void Refuse(FriendsWaitingFriend friend)
	{
		DofusPetsApi.Instance.FriendRefuse(friend.Friend.Pelnerix.GetValueOrDefault())
		    .OnSuccess(() =>
		    {
			    _btnGroup.Buttons.Remove(friend.GetComponent<SelectionButton>());
			    Destroy(friend.gameObject);
			    FriendsManager.Instance.Requests().Remove(friend.Friend);
			    
			    if (List.transform.childCount <= 1)
			    {
				    NoRequestPanel.SetActive(true);
			    }

			    UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			    box.Message.text = TranslationBase.Instance.GetTranslationFor("FriendRefused");
			    box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), null);
			    box.ScrollIn();
		    }).OnError(e =>
		    {
			    Debug.LogWarning("Unable to refuse request : " + e.ErrorCode);
			    
			    UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			    box.Message.text = TranslationBase.Instance.GetTranslationFor("FriendRefusedError");
			    box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), null);
			    box.ScrollIn();
		    })
		    .Call();
	}
}
