// Stand-in for the game's two servers (the game API and the account/shop API): the in-memory state, built only from what clients sent. Not the real servers (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// An account of the account/shop API (guest or with a password).
    /// </summary>
    public class PlatformAccount
    {
        public long Id;
        public string Login;
        public string Password;
        public bool Guest;
        public JObject Device;

        public JObject ToJson()
        {
            return new JObject { ["id"] = Id, ["login"] = Login };
        }
    }

    /// <summary>
    /// An account of the game API with its credentials; Body is the account as the game last saved it.
    /// </summary>
    public class GameAccount
    {
        public string Uid;
        public long? Pelnerix;
        public string Facebook;
        public string Google;
        public JObject Body;

        public string Name => (string) Body["name"];

        public JObject Credential()
        {
            return new JObject { ["account"] = Uid, ["pelnerix"] = Pelnerix, ["facebook"] = Facebook, ["google"] = Google };
        }

        public JObject Friend()
        {
            return new JObject { ["account"] = Uid, ["pelnerix"] = Pelnerix, ["nickName"] = Name };
        }
    }

    /// <summary>
    /// Everything both servers know. Objects the clients read are kept as JSON objects with the
    /// clients' member names. Access it under lock (State) while the server runs.
    /// </summary>
    public class State
    {
        private long _nextId;

        // Account/shop API
        public readonly Dictionary<long, PlatformAccount> Platform = new Dictionary<long, PlatformAccount>();
        public readonly Dictionary<string, long> ApiKeys = new Dictionary<string, long>();
        public readonly Dictionary<string, long> ApiKeySessions = new Dictionary<string, long>();
        public readonly Dictionary<string, long> RefreshTokens = new Dictionary<string, long>();
        public readonly Dictionary<string, long> Tokens = new Dictionary<string, long>();
        public readonly Dictionary<string, long> TokenSessions = new Dictionary<string, long>();
        public readonly Dictionary<long, long> GameSessions = new Dictionary<long, long>();
        public readonly List<JObject> Events = new List<JObject>();
        public readonly List<JObject> News = new List<JObject>();
        public readonly List<JObject> Articles = new List<JObject>();
        public readonly Dictionary<long, JObject> Orders = new Dictionary<long, JObject>();
        public readonly List<JObject> AvailableActions = new List<JObject>();
        public readonly Dictionary<string, JObject> KardCodes = new Dictionary<string, JObject>();
        public JObject TermsOfUse = new JObject { ["version"] = "1", ["content"] = "Terms of use of the stand-in server." };

        // Game API
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        public readonly Dictionary<string, GameAccount> Accounts = new Dictionary<string, GameAccount>();
        public readonly Dictionary<string, JObject> Pets = new Dictionary<string, JObject>();
        public readonly List<Tuple<string, string>> FriendRequests = new List<Tuple<string, string>>();
        public readonly List<Tuple<string, string>> Friendships = new List<Tuple<string, string>>();
        public readonly List<Tuple<string, string>> Blocks = new List<Tuple<string, string>>();
        public readonly List<JObject> Likes = new List<JObject>();
        public readonly List<JObject> VersusRequests = new List<JObject>();
        public readonly List<JObject> VersusResults = new List<JObject>();
        public readonly List<JObject> Dominations = new List<JObject>();
        public readonly List<JObject> GardenPets = new List<JObject>();
        public readonly List<JObject> GardenMissions = new List<JObject>();
        public readonly List<JObject> Incubators = new List<JObject>();
        public readonly List<JObject> Candidates = new List<JObject>();
        public readonly List<JObject> Votes = new List<JObject>();
        public readonly List<JObject> PetGameActions = new List<JObject>();

        public long NextId()
        {
            return ++_nextId;
        }

        public static string NewUid()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string Now()
        {
            return DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds an account of the account/shop API with a password (a guest is made by CreateGuest).
        /// </summary>
        public PlatformAccount AddAccount(string login, string password, bool guest = false)
        {
            var account = new PlatformAccount { Id = NextId(), Login = login, Password = password, Guest = guest };
            Platform[account.Id] = account;
            return account;
        }

        public GameAccount AddGameAccount(string name)
        {
            var uid = NewUid();
            var account = new GameAccount
            {
                Uid = uid,
                Body = new JObject { ["uid"] = uid, ["name"] = name, ["creationDate"] = Now() }
            };
            Accounts[uid] = account;
            return account;
        }

        public GameAccount Account(string uid)
        {
            GameAccount account;
            if (uid == null || !Accounts.TryGetValue(uid, out account)) throw new ApiError(404, "UNKNOWN_ACCOUNT");
            return account;
        }

        public GameAccount AccountOfPelnerix(long? pelnerix)
        {
            var account = Accounts.Values.FirstOrDefault(a => pelnerix != null && a.Pelnerix == pelnerix);
            if (account == null) throw new ApiError(404, "UNKNOWN_ACCOUNT");
            return account;
        }

        public JObject PetOf(string account)
        {
            return Pets.Values.FirstOrDefault(p => (string) p["account"] == account);
        }

        /// <summary>
        /// The pet as read by clients: its likes are the likes it received.
        /// </summary>
        public JObject PetView(JObject pet)
        {
            var view = (JObject) pet.DeepClone();
            view["likes"] = Likes.Count(l => (string) l["petLiked"] == (string) pet["uid"]);
            return view;
        }

        public bool AreFriends(string a, string b)
        {
            return Friendships.Any(f => (f.Item1 == a && f.Item2 == b) || (f.Item1 == b && f.Item2 == a));
        }

        /// <summary>
        /// The beauty-contest season of a date: one per ISO week, uid "yyyy-Www".
        /// </summary>
        public static JObject Season(int year, int week)
        {
            return new JObject
            {
                ["uid"] = year.ToString("0000", CultureInfo.InvariantCulture) + "-W" + week.ToString("00", CultureInfo.InvariantCulture),
                ["year"] = year,
                ["week"] = week,
                ["eloMin"] = 0,
                ["eloMax"] = 2000
            };
        }

        public static JObject CurrentSeason()
        {
            var now = DateTime.Now;
            return Season(ISOWeek.GetYear(now), ISOWeek.GetWeekOfYear(now));
        }
    }
}
