using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.evlefen.LocalSave;
using UnityEngine;
using NetAccount = Com.Pelnerix.Dofuspets.Swagger.Model.Account;
using NetEvolution = Com.Pelnerix.Dofuspets.Swagger.Model.Evolution;
using NetGame = Com.Pelnerix.Dofuspets.Swagger.Model.Game;
using NetGarden = Com.Pelnerix.Dofuspets.Swagger.Model.Garden;
using NetItem = Com.Pelnerix.Dofuspets.Swagger.Model.Item;
using PbAccount = com.evlefen.LocalSave.PbLocalSave.Types.PbAccount;

/// <summary>
/// The player's account: money, tutorials done, garden slots, beauty-contest votes, the evolution
/// collection and the transfers it unlocks. The inventory, mini-game saves and achievements are held
/// by Inventory, MiniGameLibrary and AchievementManager; this class reads them in and out of the
/// saves.
/// </summary>
public class User
{
    public static readonly User Instance = new User();

    /// <summary>
    /// Free transfers of a garden pet to each game; one more costs gems (MustPayTransfer).
    /// </summary>
    public const int FreeTransfersByGame = 1;

    /// <summary>
    /// Transfers of a garden pet to each game.
    /// </summary>
    public const int MaxTransfersByGame = 2;

    /// <summary>
    /// The games a pet can be transferred to (the keys CollectionShopPanel reads).
    /// </summary>
    public static readonly long[] TransferGameIds = { 1, 3, 17, 18 };

    private const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";

    public event Action OnGoldUpdate;
    public event Action OnGemsUpdate;

    public string Uid;
    public string Name;
    public DateTime CreationDate;

    public List<int> Tutorials = new List<int>();

    /// <summary>
    /// Breed id to the ages reached by each evolution of that breed.
    /// </summary>
    public Dictionary<int, List<CollectionEvolutionEntry>> CollectionEvolutionEntries = new Dictionary<int, List<CollectionEvolutionEntry>>();

    /// <summary>
    /// Breed id, then evolution type id (-1 for the base form), to the transfers left by game.
    /// </summary>
    public Dictionary<int, Dictionary<int, TransferGameData>> TransferSaveEntries = new Dictionary<int, Dictionary<int, TransferGameData>>();

    public int GardenSlots;

    /// <summary>
    /// The pests tapped on CreepsDate's day; an account loaded on a later day counts 0.
    /// </summary>
    public int Creeps;
    public DateTime CreepsDate;

    public string BeautyContestSeason;
    public int BeautyContestVoteCount;
    public DateTime BeautyContestVoteStartDate;

    /// <summary>
    /// A field, so FlagsHelper can set its bits by reference.
    /// </summary>
    public int BeautyContestVoteBonusMask;

    private int _gold;
    private int _gems;
    private int _tokens;

    /// <summary>
    /// Achievement values as last loaded, written back when no AchievementManager is there to ask.
    /// </summary>
    private readonly Dictionary<int, int> _achievements = new Dictionary<int, int>();

    /// <summary>
    /// Mini-game saves as last loaded, written back when no MiniGameLibrary is there to ask.
    /// </summary>
    private readonly List<PbAccount.Types.MiniGameSave> _miniGameSaves = new List<PbAccount.Types.MiniGameSave>();

    /// <summary>
    /// False while loaded values wait for their AchievementManager or MiniGameLibrary.
    /// </summary>
    private bool _achievementsApplied;
    private bool _miniGameSavesApplied;

    private User()
    {
        Reset();
    }

    public int Gold
    {
        get { return _gold; }
        set
        {
            _gold = value;
            if (OnGoldUpdate != null)
                OnGoldUpdate();
        }
    }

    public int Gems
    {
        get { return _gems; }
        set
        {
            _gems = value;
            if (OnGemsUpdate != null)
                OnGemsUpdate();
        }
    }

    public int Tokens
    {
        get { return _tokens; }
        set { _tokens = value; }
    }

    /// <summary>
    /// Back to a new account: no money, no tutorial done, empty collection and inventory, one
    /// garden slot, created now. Saving is not turned back on here: callers turn it off before a
    /// reset so the empty account is not written over the saved one.
    /// </summary>
    public void Reset()
    {
        Uid = string.Empty;
        Name = string.Empty;
        CreationDate = DateTime.Now;
        Gold = 0;
        Gems = 0;
        Tokens = 0;
        Tutorials.Clear();
        CollectionEvolutionEntries.Clear();
        TransferSaveEntries.Clear();
        GardenSlots = 1;
        Creeps = 0;
        CreepsDate = default(DateTime);
        BeautyContestSeason = null;
        BeautyContestVoteCount = 0;
        BeautyContestVoteStartDate = default(DateTime);
        BeautyContestVoteBonusMask = 0;
        _achievements.Clear();
        _miniGameSaves.Clear();
        _achievementsApplied = false;
        _miniGameSavesApplied = false;
        Inventory.Instance.Initialize(new List<SerializedItem>());
    }

    #region Saves

    /// <summary>
    /// Takes the account from the local save, with the items already read from it. Turns saving
    /// back on.
    /// </summary>
    public void FromLocal(PbAccount account, List<SerializedItem> items)
    {
        Reset();
        Uid = account.Uid;
        Name = account.Name;
        CreationDate = ParseDate(account.CreationDate, DateTime.Now);
        Gold = account.Gold;
        Gems = account.Gems;
        Tokens = account.Tokens;
        Tutorials.AddRange(account.Tutorials);

        foreach (var pair in account.EvolutionSaves)
        {
            foreach (var save in pair.Value.Saves)
            {
                AddCollectionEntry(pair.Key, save.Type, save.Age, save.Games);
            }
        }

        TransfersFromLocal(account);

        GardenSlots = account.Garden != null ? account.Garden.Slots : 1;
        if (account.Visit != null)
        {
            CreepsDate = ParseDate(account.Visit.CreepsDate, default(DateTime));
            Creeps = CreepsDate.Date == DateTime.Today ? account.Visit.Creeps : 0;
        }

        BeautyFromLocal(account);

        foreach (var achievement in account.Achievements)
        {
            _achievements[achievement.Id] = achievement.Value;
        }
        _miniGameSaves.AddRange(account.MiniGameSaves);

        Inventory.Instance.Initialize(items);
        ApplyAchievements();
        ApplyMiniGameSaves();
        SaveManager.Instance.SaveEnabled = true;
    }

    /// <summary>
    /// Takes the account from the server. The server does not keep the transfers, the
    /// beauty-contest votes, the visits nor the dates mini-game levels 5 and 10 open again: those
    /// come from the local save when it belongs to the same account. Turns saving back on.
    /// </summary>
    public void FromNetwork(NetAccount account)
    {
        Reset();
        Uid = account.Uid ?? string.Empty;
        Name = account.Name ?? string.Empty;
        CreationDate = ParseDate(account.CreationDate, DateTime.Now);
        Gold = account.Gold ?? 0;
        Gems = account.Gems ?? 0;
        Tokens = account.Tokens ?? 0;
        if (account.Tutorials != null)
            Tutorials.AddRange(account.Tutorials.Where(t => t.HasValue).Select(t => t.Value));

        if (account.Evolutions != null)
        {
            foreach (var pair in account.Evolutions)
            {
                int breed;
                if (pair.Value == null || !int.TryParse(pair.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out breed))
                    continue;
                foreach (var evolution in pair.Value)
                {
                    AddCollectionEntry(breed, evolution.Type ?? 0, evolution.Age ?? 0,
                        evolution.Games != null ? evolution.Games.Where(g => g.HasValue).Select(g => g.Value) : Enumerable.Empty<long>());
                }
            }
        }

        GardenSlots = account.Garden != null && account.Garden.Slots.HasValue ? account.Garden.Slots.Value : 1;

        if (account.Games != null)
        {
            foreach (var pair in account.Games)
            {
                int id;
                if (pair.Value == null || !int.TryParse(pair.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    continue;
                var save = new PbAccount.Types.MiniGameSave
                {
                    Id = id,
                    Level = pair.Value.Level ?? 0,
                    BestScore = pair.Value.BestScore ?? 0
                };
                if (pair.Value.Missions != null)
                    save.Achievements.AddRange(pair.Value.Missions.Where(m => m.HasValue).Select(m => m.Value));
                _miniGameSaves.Add(save);
            }
        }

        if (account.Achievements != null)
        {
            foreach (var pair in account.Achievements)
            {
                int id;
                if (pair.Value.HasValue && int.TryParse(pair.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    _achievements[id] = pair.Value.Value;
            }
        }

        var local = LocalSaveManager.LoadAccount();
        if (local != null && local.Uid == Uid)
        {
            TransfersFromLocal(local);
            BeautyFromLocal(local);
            if (local.Visit != null)
            {
                CreepsDate = ParseDate(local.Visit.CreepsDate, default(DateTime));
                Creeps = CreepsDate.Date == DateTime.Today ? local.Visit.Creeps : 0;
            }
            foreach (var save in _miniGameSaves)
            {
                var localSave = local.MiniGameSaves.FirstOrDefault(s => s.Id == save.Id);
                if (localSave == null)
                    continue;
                save.Level5Date = localSave.Level5Date;
                save.Level10Date = localSave.Level10Date;
            }
        }

        var items = account.Items != null
            ? account.Items.Where(i => i != null && i.Id.HasValue).Select(i => new SerializedItem { ItemId = i.Id.Value, Quantity = i.Quantity ?? 0 }).ToList()
            : new List<SerializedItem>();
        Inventory.Instance.Initialize(items);
        ApplyAchievements();
        ApplyMiniGameSaves();
        SaveManager.Instance.SaveEnabled = true;
    }

    /// <summary>
    /// The account as the local save holds it, dated now.
    /// </summary>
    public PbAccount ToLocal()
    {
        var account = new PbAccount
        {
            Uid = Uid ?? string.Empty,
            Name = Name ?? string.Empty,
            CreationDate = CreationDate.ToString(DateFormat, CultureInfo.InvariantCulture),
            Gold = Gold,
            Gems = Gems,
            Tokens = Tokens,
            SaveDate = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture),
            Garden = new PbAccount.Types.Garden { Slots = GardenSlots },
            Visit = new PbAccount.Types.Visit
            {
                Creeps = Creeps,
                CreepsDate = CreepsDate != default(DateTime) ? CreepsDate.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty
            },
            BeautyContestSeason = BeautyContestSeason ?? string.Empty,
            BeautyContestVoteCount = BeautyContestVoteCount,
            BeautyContestVoteStartDate = BeautyContestVoteStartDate != default(DateTime) ? BeautyContestVoteStartDate.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty,
            BeautyContestVoteBonusMask = BeautyContestVoteBonusMask
        };

        account.Tutorials.AddRange(Tutorials.Distinct());

        foreach (var pair in CollectionEvolutionEntries)
        {
            var list = new PbAccount.Types.EvolutionSaveList();
            foreach (var entry in pair.Value)
            {
                var save = new PbAccount.Types.EvolutionSave { Type = entry.Evolution, Age = entry.Age };
                save.Games.AddRange(entry.UnlockedGameIds);
                list.Saves.Add(save);
            }
            account.EvolutionSaves.Add(pair.Key, list);
        }

        foreach (var breed in TransferSaveEntries)
        {
            var list = new PbAccount.Types.TransferSaveList();
            foreach (var evolution in breed.Value)
            {
                var save = new PbAccount.Types.TransferSave { MaxCount = evolution.Value.MaxCount };
                save.GamesCount.Add(evolution.Value.GameCounts);
                list.Games.Add(evolution.Key, save);
            }
            account.TransferSaves.Add(breed.Key, list);
        }

        account.Items.AddRange(Inventory.Instance.ToSerializedItems()
            .Select(i => new PbAccount.Types.Item { Id = i.ItemId, Quantity = i.Quantity }));

        CollectAchievements();
        account.Achievements.AddRange(_achievements.Select(a => new PbAccount.Types.Achievement { Id = a.Key, Value = a.Value }));

        CollectMiniGameSaves();
        account.MiniGameSaves.AddRange(_miniGameSaves.Select(s => s.Clone()));

        return account;
    }

    /// <summary>
    /// The account as the server keeps it, with the same save date as the local copy.
    /// </summary>
    public NetAccount ToNetwork(string saveDate)
    {
        CollectAchievements();
        CollectMiniGameSaves();
        return new NetAccount
        {
            Uid = Uid,
            Name = Name,
            CreationDate = CreationDate.ToString(DateFormat, CultureInfo.InvariantCulture),
            SaveDate = saveDate,
            Gold = Gold,
            Gems = Gems,
            Tokens = Tokens,
            Tutorials = Tutorials.Distinct().Select(t => (int?) t).ToList(),
            Evolutions = CollectionEvolutionEntries.ToDictionary(
                pair => pair.Key.ToString(CultureInfo.InvariantCulture),
                pair => pair.Value.Select(e => new NetEvolution
                {
                    Type = e.Evolution,
                    Age = e.Age,
                    Games = e.UnlockedGameIds.Select(g => (long?) g).ToList()
                }).ToList()),
            Garden = new NetGarden { Slots = GardenSlots },
            Games = _miniGameSaves.ToDictionary(
                s => s.Id.ToString(CultureInfo.InvariantCulture),
                s => new NetGame
                {
                    Level = s.Level,
                    BestScore = s.BestScore,
                    Missions = s.Achievements.Select(a => (int?) a).ToList()
                }),
            Achievements = _achievements.ToDictionary(
                pair => pair.Key.ToString(CultureInfo.InvariantCulture),
                pair => (int?) pair.Value),
            Items = Inventory.Instance.ToSerializedItems().Select(i => new NetItem { Id = i.ItemId, Quantity = i.Quantity }).ToList()
        };
    }

    /// <summary>
    /// The mini-game levels, scores and achievements are part of the account.
    /// </summary>
    public void SaveMiniGames()
    {
        SaveManager.Instance.SaveAccount();
    }

    private void TransfersFromLocal(PbAccount account)
    {
        TransferSaveEntries.Clear();
        foreach (var breed in account.TransferSaves)
        {
            var entries = new Dictionary<int, TransferGameData>();
            foreach (var evolution in breed.Value.Games)
            {
                var data = new TransferGameData { MaxCount = evolution.Value.MaxCount };
                foreach (var count in evolution.Value.GamesCount)
                {
                    data.GameCounts[count.Key] = count.Value;
                }
                entries[evolution.Key] = data;
            }
            TransferSaveEntries[breed.Key] = entries;
        }
    }

    private void BeautyFromLocal(PbAccount account)
    {
        BeautyContestSeason = string.IsNullOrEmpty(account.BeautyContestSeason) ? null : account.BeautyContestSeason;
        BeautyContestVoteCount = account.BeautyContestVoteCount;
        BeautyContestVoteStartDate = ParseDate(account.BeautyContestVoteStartDate, default(DateTime));
        BeautyContestVoteBonusMask = account.BeautyContestVoteBonusMask;
    }

    private void ApplyAchievements()
    {
        var manager = AchievementManager.Instance;
        if (manager == null)
            return;

        _achievementsApplied = true;

        var loaded = new Dictionary<int, Achievement>();
        foreach (var pair in _achievements)
        {
            if (!manager.Contains(pair.Key))
                continue;
            var achievement = manager.GetAchievement(pair.Key);
            achievement.Value = pair.Value;
            loaded[pair.Key] = achievement;
        }
        manager.SetAchievementList(loaded);
    }

    private void CollectAchievements()
    {
        var manager = AchievementManager.Instance;
        if (manager == null)
            return;
        if (!_achievementsApplied)
            ApplyAchievements();

        _achievements.Clear();
        foreach (var achievement in manager.GetAchievementList())
        {
            _achievements[achievement.Id] = achievement.Value;
        }
    }

    private void ApplyMiniGameSaves()
    {
        var library = MiniGameLibrary.Instance;
        if (library == null)
            return;

        _miniGameSavesApplied = true;

        foreach (var save in _miniGameSaves)
        {
            var view = library.GetMiniGameView(save.Id);
            if (view == null)
                continue;
            var miniGameSave = new MiniGameSave(save.Id)
            {
                BestScore = save.BestScore,
                Level5Date = ParseDate(save.Level5Date, DateTime.Now),
                Level10Date = ParseDate(save.Level10Date, DateTime.Now)
            };
            miniGameSave.Level = save.Level;
            miniGameSave.CurrentAchievements.AddRange(save.Achievements);
            view.Save = miniGameSave;
        }
    }

    private void CollectMiniGameSaves()
    {
        var library = MiniGameLibrary.Instance;
        if (library == null)
            return;
        if (!_miniGameSavesApplied)
            ApplyMiniGameSaves();

        _miniGameSaves.Clear();
        foreach (var save in library.GetMiniGameSaves())
        {
            var pbSave = new PbAccount.Types.MiniGameSave
            {
                Id = save.Id,
                Level = save.Level,
                BestScore = save.BestScore,
                Level5Date = save.Level5Date.ToString(DateFormat, CultureInfo.InvariantCulture),
                Level10Date = save.Level10Date.ToString(DateFormat, CultureInfo.InvariantCulture)
            };
            pbSave.Achievements.AddRange(save.CurrentAchievements);
            _miniGameSaves.Add(pbSave);
        }
    }

    private static DateTime ParseDate(string text, DateTime fallback)
    {
        DateTime date;
        if (!string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            return date;
        return fallback;
    }

    #endregion

    #region Tutorials

    public bool IsTutorialDone(int tutorialId)
    {
        return Tutorials.Contains(tutorialId);
    }

    /// <summary>
    /// Records the tutorial as done and saves the account. False when it was already done, so a
    /// tutorial shown through this is shown once.
    /// </summary>
    public bool SetTutorial(int tutorialId)
    {
        if (IsTutorialDone(tutorialId))
            return false;

        Tutorials.Add(tutorialId);
        SaveManager.Instance.SaveAccount();
        return true;
    }

    /// <summary>
    /// Records the tutorial as done and shows the dialog of that step; onClose runs when it is
    /// closed. A tutorial of several dialogs calls this once per step.
    /// </summary>
    public void ShowTutorial(int tutorialId, int step, Action onClose = null, params string[] args)
    {
        SetTutorial(tutorialId);
        if (Tutos.Instance != null)
            Tutos.Instance.Spawn(step, null, onClose, args);
    }

    /// <summary>
    /// Ends a tutorial chain: records the tutorial as done, and lets the queued dialogs show again
    /// after delay seconds (one display lock of Tutos released).
    /// </summary>
    public void UnlockTuto(int tutorialId, float delay = 3f)
    {
        SetTutorial(tutorialId);
        if (Tutos.Instance != null)
            Tutos.Instance.AllowTuto(delay);
    }

    #endregion

    #region Collection and transfers

    /// <summary>
    /// Records that a pet of this breed and evolution type reached this age. Reaching the garden
    /// (AgeType.GARDEN) also opens its transfers to the other games.
    /// </summary>
    public void UnlockEvolution(int breed, int age, int type)
    {
        AddCollectionEntry(breed, type, age, Enumerable.Empty<long>());

        if (age != (int) AgeType.GARDEN)
            return;

        if (!TransferSaveEntries.ContainsKey(breed))
            TransferSaveEntries[breed] = new Dictionary<int, TransferGameData>();

        var key = type <= 0 ? -1 : type;
        if (TransferSaveEntries[breed].ContainsKey(key))
            return;

        var data = new TransferGameData { MaxCount = MaxTransfersByGame };
        foreach (var gameId in TransferGameIds)
        {
            data.GameCounts[gameId] = MaxTransfersByGame;
        }
        TransferSaveEntries[breed][key] = data;
    }

    /// <summary>
    /// True when at least one pet went to the garden.
    /// </summary>
    public bool HasOnePetFinished()
    {
        return HasOnePetWithAgeInCollection(AgeType.GARDEN);
    }

    public bool HasOnePetWithAgeInCollection(AgeType age)
    {
        return CollectionEvolutionEntries.Values.Any(entries => entries.Any(e => e.Age == (int) age));
    }

    /// <summary>
    /// The first transfers to each game are free; once they are used, a transfer costs gems.
    /// </summary>
    public bool MustPayTransfer(CollectionRoot.TransferData transferData)
    {
        Dictionary<int, TransferGameData> entries;
        TransferGameData data;
        int count;
        if (!TransferSaveEntries.TryGetValue(transferData.BreedId, out entries)
            || !entries.TryGetValue(transferData.EvolutionTypeId, out data)
            || !data.GameCounts.TryGetValue(transferData.GameId, out count))
            return false;

        return data.MaxCount - count >= FreeTransfersByGame;
    }

    private void AddCollectionEntry(int breed, int type, int age, IEnumerable<long> games)
    {
        if (!CollectionEvolutionEntries.ContainsKey(breed))
            CollectionEvolutionEntries[breed] = new List<CollectionEvolutionEntry>();

        var entry = new CollectionEvolutionEntry { Evolution = type, Age = age };
        var existing = CollectionEvolutionEntries[breed].Find(e => e.Equals(entry));
        if (existing == null)
        {
            CollectionEvolutionEntries[breed].Add(entry);
            existing = entry;
        }
        foreach (var game in games)
        {
            if (!existing.UnlockedGameIds.Contains(game))
                existing.UnlockedGameIds.Add(game);
        }
    }

    #endregion
}
