/*
 * Fills a list with one VersusCreateFriend row per cached friend, or shows the empty panel when
 * there are none. A coroutine builds the rows one at a time and waits for each row's load callback
 * before instantiating the next. Each row joins the selection group, and its create event is
 * re-raised with that row's friend. ChangeCurrentGame stores the game so that later rows start on
 * it, and it updates every existing row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VersusCreateFriendPanel : MonoBehaviour
{
	public RectTransform      List;
	public VersusCreateFriend FriendPrefab;
	public GameObject         NoFriendPanel;

	public event Action<Friend> OnCreateVersus;
	
	private SelectionButtonGroup _btnGroup;
	private MiniGame _currentGame;

	private void Awake()
	{
		_btnGroup = GetComponent<SelectionButtonGroup>();
	}

	private void Start()
	{
		NetCache.Instance.Friends((result) =>
		{
			if (result.Count <= 0)
			{
				NoFriendPanel.SetActive(true);
				return;
			}
			
			NoFriendPanel.SetActive(false);
			StartCoroutine(ToUiFriends(result));
		}, true);
	}

	IEnumerator ToUiFriends(IEnumerable<Friend> friends)
	{
		var queue = new Queue<Friend>(friends);
		
		while (queue.Count > 0)
		{
			var loaded = false;
			ToUiFriend(queue.Dequeue(), () =>
			{
				loaded = true;
			});

			// Rows therefore load in order. If a row's callback never fires, the remaining friends
			// are never shown.
			yield return new WaitUntil(() => loaded);
		}
	}

	void ToUiFriend(Friend friend, Action callback)
	{
		var friendUi = Instantiate(FriendPrefab, List.transform, false);
		friendUi.transform.localScale = Vector3.one;
		// Set before InitWith so that the row's InitDomination keeps this game instead of picking
		// the library's first one.
		if (_currentGame != null)
			friendUi.ChangeCurrentGame(_currentGame.Id);
		friendUi.InitWith(friend, callback);
		friendUi.OnCreateVersus += () =>
		{
			if (OnCreateVersus != null)
			{
				OnCreateVersus(friend);
			}
		};
		
		var friendBtn = friendUi.GetComponent<SelectionButton>();
		_btnGroup.Add(friendBtn);
	}

	public void ChangeCurrentGame(MiniGame game)
	{
		_currentGame = game;
		// Every child of List is read as a friend row here.
		foreach (Transform child in List.transform)
		{
			var friendUi = child.GetComponent<VersusCreateFriend>();
			friendUi.ChangeCurrentGame(game.Id);
		}
	}
}
