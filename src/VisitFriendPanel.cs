/*
 * Builds the friends list. On Start it fetches friends from NetCache, and a coroutine shuffles
 * them and creates one VisitFriendFriend row at a time, waiting for each row's callback. A row for
 * the logged-in user, with no creeps, is added alongside. Up to ten minus the user's current
 * Creeps are spread randomly over the rows. Rows call Sort back as they load, which ranks them and
 * mirrors the user's rank onto MyPet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Facebook.Unity;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;
using Random = System.Random;

[RequireComponent(typeof(SelectionButtonGroup))]
public class VisitFriendPanel : MonoBehaviour
{
    public RectTransform List;
    public VisitFriendFriend FriendPrefab;
    public VisitFriendPet MyPet;
    public GameObject NoFriendPanel;

    private SelectionButtonGroup _btnGroup;

    private void Awake()
    {
        _btnGroup = GetComponent<SelectionButtonGroup>();
    }

    private void Start()
    {
        NetCache.Instance.Friends(result =>
        {
            if (result.Count <= 0)
            {
                NoFriendPanel.SetActive(true);
            }
            else
            {
                NoFriendPanel.SetActive(false);
                StartCoroutine(ToUiFriends(result));
                // The user's row is added alongside the coroutine and without a callback, so it
                // can appear at any point; Sort puts it in its ranked place.
                NetCache.Instance.Credential(User.Instance.Uid, (cred) =>
                {
                    Friend userFriend = new Friend();
                    userFriend.Account = User.Instance.Uid;
                    userFriend.Pelnerix = cred.Pelnerix ?? 0;
                    userFriend.NickName = User.Instance.Name;
                    ToUiFriend(userFriend, 0);   
                });	
            }
        }, true);
    }

    private IEnumerator ToUiFriends (IEnumerable<Friend> friends)
    {
        // Creep budget for this list. For example, with User.Creeps at 3, seven creeps can be
        // spread.
        int creepsRemaining = 10 - User.Instance.Creeps;
        
        Random rnd = new Random();
        // Ordering by System.Random keys shuffles the friends. The last entry is remembered so the
        // coin flip below never skips it.
        var shuffled = friends.OrderBy(item => rnd.Next()).ToList();
        
        Friend lastFriend = shuffled.LastOrDefault();
        Queue<Friend> queue = new Queue<Friend>(shuffled);

        while (queue.Count > 0)
        {
            bool loaded = false;
            Friend friend = queue.Dequeue();
            int creeps = 0;
            if (User.Instance.Creeps >= 10)
            {
                ToUiFriend(friend, creeps, () => { loaded = true; });
            }
            else if (friend != lastFriend && UnityEngine.Random.Range (0f, 1f) > 0.5f)
            {
                ToUiFriend(friend, creeps, () => { loaded = true; });
            }
            else
            {
                // Integer UnityEngine.Random.Range excludes its maximum. With 7 left, maxCreeps is
                // 5 and a row gets 2 to 4; with 4 left it gets 2 or 3. The outer Min keeps a row
                // from taking more than remains.
                int maxCreeps = Mathf.Min(creepsRemaining, 5);
                creeps = Mathf.Min(UnityEngine.Random.Range(2, maxCreeps), creepsRemaining);
                creepsRemaining -= creeps;
                ToUiFriend(friend, creeps, () => { loaded = true; });
            }

            // The next row is created only after this one has loaded its avatar and pet and
            // re-sorted the panel.
            yield return new WaitUntil(() => loaded);	
        }
        
    }

    private void ToUiFriend(Friend friend, int creeps, System.Action callback = null)
    {
        VisitFriendFriend uiFriend = Instantiate(FriendPrefab, List.transform, false);
        uiFriend.transform.localScale = Vector3.one;
        uiFriend.InitWith(friend, creeps, callback);

        SelectionButton btn = uiFriend.GetComponent<SelectionButton>();
        // Buttons are registered one by one through Add as rows appear.
        _btnGroup.Add(btn);
    }

    public void ChangeCurrentGame(MiniGame game)
    {
        foreach (Transform t in List.transform)
        {
            VersusCreateFriend find = t.GetComponent<VersusCreateFriend>();
            find.ChangeCurrentGame(game.Id);
        }
    }

    public void Sort()
    {
        var comps = GetComponentsInChildren<VisitFriendFriend>().ToList();
        comps.Sort();
        for (int i = 0; i < comps.Count; i++)
        {
            VisitFriendFriend comp = comps[i];
            comp.transform.SetSiblingIndex(i);
            comp.SetRank(i + 1);
            if (comp.Friend.Account == User.Instance.Uid)
            {
                MyPet.SetRank(i + 1);
            }
        }
    }
}
