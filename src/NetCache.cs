/*
 * Keeps per-key in-memory copies of web-service results and avatar sprites for the whole process,
 * reached through the static Instance. Each public getter checks its dictionary and answers at
 * once on a hit. On a miss it starts an asynchronous request whose success handler fills the cache
 * before the callback runs, so a callback may run immediately or later. Credentials and Drarovio
 * entries are each held in two maps that each successful fetch fills together. Avatars are
 * downloaded by coroutines on MainThread, and CheckDominationAchievement only reads dominations
 * that Domination has already cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

/// <summary>
/// Process-wide cache of web-service data. Each getter returns the cached entry if there is one,
/// otherwise fetches it, stores it and then calls back. On a failed fetch only the Drarovio getters
/// call back (with null); the others only log.
/// </summary>
public class NetCache
{
    /// <summary>
    /// Error handler shared by every Friends fetch; it is built on the first failing-path setup and
    /// reused afterwards, since it captures nothing from the call.
    /// </summary>
    private static ApiBuilder.ErrorAction friendsErrorAction;

    /// <summary>
    /// Single shared instance; the caches are instance fields, so every caller sees the same data
    /// through it.
    /// </summary>
    public static readonly NetCache Instance = new NetCache();

    /// <summary>
    /// Keyed by the Account value of the fetched credential, not by the argument passed to
    /// Credential.
    /// </summary>
    private readonly Dictionary<string, Credential> _credentials = new Dictionary<string, Credential>();
    /// <summary>
    /// Keyed by Pelnerix id; several id-less credentials share key 0 and the last one fetched wins.
    /// </summary>
    private readonly Dictionary<long, Credential> _credentialsPelnerix = new Dictionary<long, Credential>();
    private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();

    private readonly Dictionary<string, Drarovio> _drarovioByAccount = new Dictionary<string, Drarovio>();
    private readonly Dictionary<string, Drarovio> _drarovioById = new Dictionary<string, Drarovio>();

    /// <summary>
    /// Sprites built by LoadDofusPetsAvatar, keyed by the id passed in; nothing here ever removes
    /// an entry.
    /// </summary>
    private readonly Dictionary<long, Sprite> _dofusPetsAvatars = new Dictionary<long, Sprite>();
    private readonly Dictionary<long, Sprite> _dofusAvatars = new Dictionary<long, Sprite>();

    /// <summary>
    /// Per-account domination lists; CheckDominationAchievement walks every entry, so it only
    /// counts accounts already fetched into this map.
    /// </summary>
    private readonly Dictionary<string, List<Domination>> _dominations = new Dictionary<string, List<Domination>>();
    private readonly Dictionary<string, PetVisit> _petVisits = new Dictionary<string, PetVisit>();
    /// <summary>
    /// Emptiness doubles as "not loaded", so an empty list from the server is requested again on
    /// each call.
    /// </summary>
    private readonly List<Friend> _friends = new List<Friend>();

    public void Credential(string account, Action<Credential> callback)
    {
        // A hit calls back before this method returns; a miss calls back later, and not at all on
        // error.
        if (_credentials.ContainsKey(account))
        {
            callback.Invoke(_credentials[account]);
        }
        else
        {
            DofusPetsApi.Instance.CredGet(account)
                .OnSuccess(c =>
                {
                    // A credential without an Pelnerix id is stored under 0. Both maps are filled
                    // so either lookup hits the cache afterwards.
                    _credentialsPelnerix[c.Pelnerix ?? 0] = c;
                    _credentials[c.Account] = c;
                    callback.Invoke(c);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve credential of account {account} : {error}");
                })
                .Call();
        }
    }

    public void CredentialPelnerix(long account, Action<Credential> callback)
    {
        // Key 0 matches whichever id-less credential was cached last, so asking for 0 may be
        // answered without a request.
        if (_credentialsPelnerix.ContainsKey(account))
        {
            callback.Invoke(_credentialsPelnerix[account]);
        }
        else
        {
            DofusPetsApi.Instance.CredGetPelnerix(account)
                .OnSuccess(c =>
                {
                    _credentialsPelnerix[c.Pelnerix ?? 0] = c;
                    _credentials[c.Account] = c;
                    callback.Invoke(c);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve credential of account {account} : {error}");
                })
                .Call();
        }
    }

    public void Account(string account, Action<Account> callback)
    {
        if (_accounts.ContainsKey(account))
        {
            callback.Invoke(_accounts[account]);
        }
        else
        {
            DofusPetsApi.Instance.AccountGet(account)
                .OnSuccess(a =>
                {
                    // Stored under the requested name, unlike credentials, so the same argument
                    // hits the cache afterwards.
                    _accounts[account] = a;
                    callback.Invoke(a);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve account {account} : {error}");
                })
                .Call();
        }
    }

    public void DrarovioByAccount(string account, Action<Drarovio> callback, bool forceRefresh = false)
    {
        // forceRefresh skips the lookup but not the store, so a refreshed result replaces the
        // entries in both maps.
        if (!forceRefresh && _drarovioByAccount.ContainsKey(account))
        {
            callback.Invoke(_drarovioByAccount[account]);
        }
        else
        {
            DofusPetsApi.Instance.DrarovioGet(account)
                .OnSuccess(m =>
                {
                    _drarovioByAccount[account] = m;
                    // Also index by Uid so a later DrarovioById call is served from cache.
                    _drarovioById[m.Uid] = m;
                    callback.Invoke(m);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.Log($"No drarovio for account {account} : {error}");
                    // Null tells the caller there is no drarovio; nothing is cached for it, so the
                    // next call requests again.
                    callback.Invoke(null);
                })
                .Call();
        }
    }

    public void DrarovioById(string petId, Action<Drarovio> callback, bool forceRefresh = false)
    {
        if (!forceRefresh && _drarovioById.ContainsKey(petId))
        {
            callback.Invoke(_drarovioById[petId]);
        }
        else
        {
            DofusPetsApi.Instance.DrarovioGetById(petId)
                .OnSuccess(m =>
                {
                    // Also index by owning account so DrarovioByAccount hits the cache.
                    _drarovioByAccount[m.Account] = m;
                    // Stored under the requested id rather than under m.Uid.
                    _drarovioById[petId] = m;
                    callback.Invoke(m);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.Log($"No drarovio {petId} : {error}");
                    callback.Invoke(null);
                })
                .Call();
        }
    }

    public void Domination(string account, Action<List<Domination>> callback, bool forceRefresh = false)
    {
        if (!forceRefresh && _dominations.ContainsKey(account))
        {
            callback.Invoke(_dominations[account]);
        }
        else
        {
            DofusPetsApi.Instance.VersusDominationGet(account)
                .OnSuccess(r =>
                {
                    _dominations[account] = r;
                    callback.Invoke(r);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve dominations of account {account} : {error}");
                })
                .Call();
        }
    }

    public void CheckDominationAchievement()
    {
        // Counts, per account key, the dominations whose AccountWin differs from that key.
        var distinctPlayerWins = new Dictionary<string, int>();
        foreach (var kvp in _dominations)
        {
            var nickname = kvp.Key;
            foreach (var domination in kvp.Value)
            {
                // An entry whose AccountWin equals the key is skipped; for key "a" with winners
                // "a", "b", "b" the count is 2.
                var win = domination.AccountWin.Equals(nickname);
                if (win) continue;
                if (!distinctPlayerWins.ContainsKey(nickname))
                {
                    distinctPlayerWins.Add(nickname, 1);
                }
                else
                {
                    distinctPlayerWins[nickname]++;
                }
            }
        }

        // Number of accounts with at least one counted entry; when it is zero neither achievement
        // value is set.
        var distinctPlayerCountWin = distinctPlayerWins.Count;
        if (distinctPlayerCountWin <= 0) return;
        AchievementManager.Instance.SetAchievementValue(AchievementEvent.DominateDistinctPlayers, distinctPlayerCountWin);
        var playerWinValues = distinctPlayerWins.Values.ToArray();
        var playerdominatedCount = 0;
        for (var i = 0; i < playerWinValues.Length; i++)
        {
            // An account counts once its tally reaches the mini-game total: with 5 mini-games, a
            // tally of 5 counts and 4 does not.
            if (playerWinValues[i] >= MiniGameLibrary.Instance.GetMiniGameCount())
                playerdominatedCount++;
        }

        AchievementManager.Instance.SetAchievementValue(AchievementEvent.TotalDominationPlayer, playerdominatedCount);
    }

    public void PetVisit(string pet, Action<PetVisit> callback, bool forceRefresh = false)
    {
        if (!forceRefresh && _petVisits.ContainsKey(pet))
        {
            callback.Invoke(_petVisits[pet]);
        }
        else
        {
            DofusPetsApi.Instance.VisitGet(pet)
                .OnSuccess(r =>
                {
                    _petVisits[pet] = r;
                    callback.Invoke(r);
                })
                .OnError(e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve pet visit information {pet} : {error}");
                })
                .Call();
        }
    }

    public void Friends(Action<List<Friend>> callback, bool forceRefresh = false)
    {
        if (!forceRefresh && _friends.IsNotEmpty())
        {
            // Hands out the cached list itself, not a copy.
            callback.Invoke(_friends);
        }
        else
        {
            DofusPetsApi.Instance.FriendsGet()
                .OnSuccess(r =>
                {
                    // Cleared and refilled in place, so a list handed out on an earlier hit now
                    // holds these results.
                    _friends.Clear();
                    _friends.AddRange(r);
                    // The callback gets the fetched list r, not _friends.
                    callback.Invoke(r);
                })
                .OnError(friendsErrorAction ?? (friendsErrorAction = e =>
                {
                    var error = $"{e.ErrorCode} - {e.ErrorContent}";
                    Debug.LogWarning($"Unable to retrieve friends : {error}");
                }))
                .Call();
        }
    }

    public void DofusPetsAvatar(long pelnerixId, Action<Sprite> callback)
    {
        if (_dofusPetsAvatars.ContainsKey(pelnerixId))
        {
            callback.Invoke(_dofusPetsAvatars[pelnerixId]);
        }
        else
        {
            // The download is yielded across frames, so it runs as a coroutine on MainThread and
            // the callback fires once it completes.
            MainThread.Instance.StartCoroutine(LoadDofusPetsAvatar(pelnerixId, callback));
        }
    }

    private IEnumerator LoadDofusPetsAvatar(long pelnerixId, Action<Sprite> callback)
    {
        // Picks an image number from the id: id 20 gives 20 % 13 + 2 = 9, and non-negative ids
        // give 2 to 14.
        var idx = pelnerixId % 13 + 2;
        var url = $"https://static.pelnerix.com/avatars/avatars/14/301/{idx}.jpg";
        var www = new WWW(url);
        yield return www;
        // LoadImageIntoTexture resizes the texture to the downloaded image, so 96x96 is only a
        // starting size and the Rect uses the resulting width and height.
        var text = new Texture2D(96, 96);
        www.LoadImageIntoTexture(text);
        var sprite = Sprite.Create(text, new Rect(0.0f, 0.0f, text.width, text.height), new Vector2(0.5f, 0.5f));
        // Cached only after the download, so two requests for the same id before it finishes each
        // start their own download.
        _dofusPetsAvatars[pelnerixId] = sprite;
        callback.Invoke(sprite);
    }

    public void DofusAvatar(long pelnerixId, Action<Sprite> callback)
    {
        if (_dofusAvatars.ContainsKey(pelnerixId))
        {
            callback.Invoke(_dofusAvatars[pelnerixId]);
        }
        else
        {
            MainThread.Instance.StartCoroutine(LoadDofusAvatar(pelnerixId, callback));
        }
    }

    private IEnumerator LoadDofusAvatar(long pelnerixId, Action<Sprite> callback)
    {
        // Same scheme with another range: id 200 gives 200 % 168 + 1 = 33, and non-negative ids
        // give 1 to 168.
        var idx = pelnerixId % 168 + 1;
        var url = $"https://static.pelnerix.com/avatars/avatars/4/21/{idx}.jpg";
        var www = new WWW(url);
        yield return www;
        var text = new Texture2D(96, 96);
        www.LoadImageIntoTexture(text);
        var sprite = Sprite.Create(text, new Rect(0.0f, 0.0f, text.width, text.height), new Vector2(0.5f, 0.5f));
        _dofusAvatars[pelnerixId] = sprite;
        callback.Invoke(sprite);
    }
}
