using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerStandIn;

/// <summary>
/// Both servers' stand-in (through the evolution tests' EvoServer) with two signed-in players, each
/// with a game account linked to an account of the account API and a pet: the device plays one of
/// them at a time, as after a login.
/// </summary>
public sealed class FriendsServer : IDisposable
{
    public sealed class Player
    {
        public string Uid, Name, Session, ApiKey, Pet;
        public long Pelnerix;
    }

    public readonly EvoServer Evo;
    public readonly Player Me, Rival;

    public FriendsServer()
    {
        Evo = new EvoServer();
        lock (State)
        {
            State.Accounts[Evo.Player].Pelnerix = Evo.Shop.AccountId;
            Me = new Player
            {
                Uid = Evo.Player, Name = "player", Pelnerix = Evo.Shop.AccountId, ApiKey = PelnerixApi.Instance.ApiKey,
                Session = DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"].Substring("Bearer ".Length)
            };
            Me.Pet = AddPet(Me.Uid, "Mochi", 1, 1, 2);
            Rival = Add("Rival");
            Rival.Pet = AddPet(Rival.Uid, "Brutus", 2, 3, 1);
        }
        PlayAs(Me);
    }

    public State State
    {
        get { return Evo.Shop.Stub.State; }
    }

    /// <summary>
    /// A player with its account on both APIs and its sessions.
    /// </summary>
    public Player Add(string name)
    {
        lock (State)
        {
            var platform = State.AddAccount(name.ToLowerInvariant(), "secret");
            var key = State.NewUid();
            State.ApiKeys[key] = platform.Id;
            var account = State.AddGameAccount(name);
            account.Pelnerix = platform.Id;
            var session = State.NewUid();
            State.Sessions[session] = account.Uid;
            return new Player { Uid = account.Uid, Name = name, Pelnerix = platform.Id, ApiKey = key, Session = session };
        }
    }

    /// <summary>
    /// A pet of that breed and evolution, born so many days ago.
    /// </summary>
    public string AddPet(string account, string name, int breed, int type, int days)
    {
        lock (State)
        {
            var uid = State.NewUid();
            State.Pets[uid] = new JObject
            {
                ["uid"] = uid, ["account"] = account, ["saveDate"] = State.Now(),
                ["creation"] = new JObject { ["name"] = name, ["breed"] = breed, ["birthDate"] = DateTime.Now.AddDays(-days).ToString("o") },
                ["evolution"] = new JObject { ["age"] = 2, ["type"] = type },
                ["customization"] = new JObject(), ["decoration"] = new JObject(), ["meters"] = new JObject()
            };
            return uid;
        }
    }

    /// <summary>
    /// The device now plays this player (its sessions, account and pet), with the
    /// social lists of the last player gone, as after a new login.
    /// </summary>
    public void PlayAs(Player player)
    {
        DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"] = "Bearer " + player.Session;
        PelnerixApi.Instance.ApiKey = player.ApiKey;
        PelnerixAccount.Instance.FromNetwork(new Com.Pelnerix.Haapi.Swagger.Model.Account { Id = player.Pelnerix });
        User.Instance.Uid = player.Uid;
        User.Instance.Name = player.Name;
        FriendsManager.Instance.Clear();
        VersusRequestManager.Instance.Clear();
        VersusResultManager.Instance.Clear();
        GameHandler.Instance.SetPetData(PetOf(player));
    }

    /// <summary>
    /// The player's pet as the server holds it now, rested.
    /// </summary>
    public PetData PetOf(Player player)
    {
        var pet = new PetData();
        lock (State)
            pet.FromNetwork((Com.Pelnerix.Dofuspets.Swagger.Model.Drarovio)DofusPetsApi.Instance.ApiClient.Deserialize(
                State.PetView(State.Pets[player.Pet]).ToString(), typeof(Com.Pelnerix.Dofuspets.Swagger.Model.Drarovio)));
        pet.Energy = 10;
        return pet;
    }

    public bool AreFriends(Player a, Player b)
    {
        lock (State)
            return State.AreFriends(a.Uid, b.Uid);
    }

    public List<T> Of<T>(Func<State, IEnumerable<T>> list)
    {
        lock (State)
            return list(State).ToList();
    }

    public void Dispose()
    {
        PelnerixAccount.Instance.FromNetwork(new Com.Pelnerix.Haapi.Swagger.Model.Account());
        Evo.Dispose();
    }
}
