// Stand-in for the game's two servers: the game API routes (one per method of the game's I*Api interfaces). Not the real servers (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal static class GameApiRoutes
    {
        public const int StartElo = 1000;
        private const int EloFactor = 32;

        public static void Register(ServerStub server)
        {
            // Auth
            server.Route("POST", "/auth/pelnerix", LoginPelnerix);
            server.Route("POST", "/auth/facebook", c => Login(c, a => a.Facebook, (a, v) => a.Facebook = v));
            server.Route("POST", "/auth/google", c => Login(c, a => a.Google, (a, v) => a.Google = v));
            // Account
            server.Route("GET", "/account/get", c => Target(c).Body);
            server.Route("POST", "/account/save", SaveAccount);
            // Credential
            server.Route("GET", "/credential/get", c => Target(c).Credential());
            server.Route("GET", "/credential/pelnerix", c => c.State.AccountOfPelnerix(c.Long("account")).Credential());
            server.Route("GET", "/credential/facebook", c => FindAccount(c, a => a.Facebook == c.Required("user")).Credential());
            server.Route("POST", "/credential/link/pelnerix", LinkPelnerix);
            server.Route("POST", "/credential/link/facebook", c => Link(c, a => a.Facebook, (a, v) => a.Facebook = v));
            server.Route("POST", "/credential/link/google", c => Link(c, a => a.Google, (a, v) => a.Google = v));
            // Drarovio (the pet)
            server.Route("POST", "/drarovio/create", CreatePet);
            server.Route("GET", "/drarovio/get", c => c.State.PetView(PetOfAccount(c, Target(c).Uid)));
            server.Route("GET", "/drarovio/uid", c => c.State.PetView(Pet(c, c.Required("pet"))));
            server.Route("POST", "/drarovio/save", SavePet);
            server.Route("DELETE", "/drarovio/delete", DeletePet);
            server.Route("POST", "/drarovio/delete", DeletePet);
            // Friends
            server.Route("GET", "/friends/get", c => Friends(c, c.State.Friendships.Where(f => f.Item1 == c.Player.Uid || f.Item2 == c.Player.Uid).Select(f => f.Item1 == c.Player.Uid ? f.Item2 : f.Item1)));
            server.Route("GET", "/friends/requests", c => Friends(c, c.State.FriendRequests.Where(r => r.Item2 == c.Player.Uid).Select(r => r.Item1)));
            server.Route("GET", "/friends/invites", c => Friends(c, c.State.FriendRequests.Where(r => r.Item1 == c.Player.Uid).Select(r => r.Item2)));
            server.Route("GET", "/friends/blocked", c => Friends(c, c.State.Blocks.Where(b => b.Item1 == c.Player.Uid).Select(b => b.Item2)));
            server.Route("GET", "/friends/find", FindFriends);
            server.Route("POST", "/friends/invite", Invite);
            server.Route("POST", "/friends/accept", Accept);
            server.Route("POST", "/friends/refuse", Refuse);
            server.Route("POST", "/friends/delete", DeleteFriend);
            server.Route("POST", "/friends/block", Block);
            server.Route("POST", "/friends/unblock", Unblock);
            // Visit
            server.Route("GET", "/visit/get", VisitGet);
            server.Route("POST", "/visit/like", Like);
            server.Route("GET", "/visit/ladder", c => new JObject { ["pets"] = new JArray(c.State.Pets.Values.Select(c.State.PetView).OrderByDescending(p => (long) p["likes"]).Take(20)) });
            server.Route("GET", "/visit/random", VisitRandom);
            // Versus
            server.Route("POST", "/versus/request/create", VersusRequestCreate);
            server.Route("GET", "/versus/request/list", c => c.State.VersusRequests.Where(r => (string) r["accountTo"] == c.Player.Uid).ToList());
            server.Route("POST", "/versus/request/delete", c => Drop(c, c.State.VersusRequests, r => (string) r["accountFrom"] == c.Player.Uid || (string) r["accountTo"] == c.Player.Uid));
            server.Route("POST", "/versus/result/create", VersusResultCreate);
            server.Route("GET", "/versus/result/list", c => c.State.VersusResults.Where(r => (string) r["accountFor"] == c.Player.Uid).ToList());
            server.Route("POST", "/versus/result/delete", c => Drop(c, c.State.VersusResults, r => (string) r["accountFor"] == c.Player.Uid));
            server.Route("GET", "/versus/domination", Dominations);
            // Garden
            server.Route("GET", "/garden/list", GardenList);
            server.Route("POST", "/garden/mission/create", MissionCreate);
            server.Route("GET", "/garden/mission/list", c => c.State.GardenMissions.Where(m => (string) m["account"] == c.Player.Uid).ToList());
            server.Route("POST", "/garden/mission/ad", MissionAd);
            server.Route("POST", "/garden/mission/finish", c => Drop(c, c.State.GardenMissions, m => (string) m["account"] == c.Player.Uid));
            server.Route("POST", "/garden/mission/delete", c => Drop(c, c.State.GardenMissions, m => (string) m["account"] == c.Player.Uid));
            // Incubator
            server.Route("POST", "/incubator/create", IncubatorCreate);
            server.Route("GET", "/incubator/list", c => c.State.Incubators.Where(i => (string) i["account"] == c.Player.Uid).ToList());
            server.Route("POST", "/incubator/finish", IncubatorFinish);
            // Beauty contest
            server.Route("GET", "/beautyseason/current", c => State.CurrentSeason());
            server.Route("GET", "/beautyseason/get", SeasonGet);
            server.Route("GET", "/beautyseason/date", c => State.Season(c.Int("year") ?? -1, c.Int("week") ?? -1));
            server.Route("POST", "/beautycontest/create", CandidateCreate);
            server.Route("GET", "/beautycontest/get", CandidateGet);
            server.Route("GET", "/beautycontest/ladder", Ladder);
            server.Route("GET", "/beautycontest/pair", Pair);
            server.Route("POST", "/beautycontest/vote", Vote);
            // Game actions
            server.Route("POST", "/gameaction/credit", Credit);
            server.Route("GET", "/gameaction/list", c => c.State.PetGameActions.Where(a => (string) a["account"] == c.Player.Uid).ToList());
            server.Route("POST", "/gameaction/consume", Consume);
            // Health
            server.Route("GET", "/health", c => null);
        }

        private static JObject Session(Call c, GameAccount account, long? pelnerixSession = null)
        {
            var uid = State.NewUid();
            c.State.Sessions[uid] = account.Uid;
            return new JObject { ["uid"] = uid, ["pelnerixSession"] = pelnerixSession };
        }

        private static object LoginPelnerix(Call c)
        {
            long platform;
            var token = c.Required("token");
            if (!c.State.Tokens.TryGetValue(token, out platform)) throw new ApiError(601, "FAILED");
            var pelnerixSession = c.State.TokenSessions[token];
            c.State.Tokens.Remove(token);
            c.State.TokenSessions.Remove(token);
            var account = c.State.Accounts.Values.FirstOrDefault(a => a.Pelnerix == platform);
            if (account == null)
            {
                account = c.State.AddGameAccount(c.State.Platform[platform].Login);
                account.Pelnerix = platform;
            }
            return Session(c, account, pelnerixSession);
        }

        /// <summary>
        /// Facebook and Google tokens are taken as the user's id there: nothing here can check them.
        /// </summary>
        private static object Login(Call c, Func<GameAccount, string> get, Action<GameAccount, string> set)
        {
            var user = c.Required("token");
            var account = c.State.Accounts.Values.FirstOrDefault(a => get(a) == user);
            if (account == null)
            {
                account = c.State.AddGameAccount(null);
                set(account, user);
            }
            return Session(c, account);
        }

        /// <summary>
        /// The account named by the "account" parameter, or the caller's own.
        /// </summary>
        private static GameAccount Target(Call c)
        {
            var player = c.Player;
            var uid = c.Query("account");
            return string.IsNullOrEmpty(uid) ? player : c.State.Account(uid);
        }

        private static GameAccount FindAccount(Call c, Func<GameAccount, bool> match)
        {
            var player = c.Player;
            var account = c.State.Accounts.Values.FirstOrDefault(match);
            if (account == null) throw new ApiError(404, "UNKNOWN_ACCOUNT");
            return account;
        }

        private static object SaveAccount(Call c)
        {
            var player = c.Player;
            var body = c.Body();
            var uid = (string) body["uid"];
            if (uid != null && uid != player.Uid) throw new ApiError(403, "NOT_YOUR_ACCOUNT");
            body["uid"] = player.Uid;
            player.Body = body;
            return null;
        }

        private static object LinkPelnerix(Call c)
        {
            var player = c.Player;
            long platform;
            var token = c.Required("token");
            if (!c.State.Tokens.TryGetValue(token, out platform)) throw new ApiError(601, "FAILED");
            if (c.State.Accounts.Values.Any(a => a != player && a.Pelnerix == platform)) throw new ApiError(601, "ACCOUNT_LINKED");
            c.State.Tokens.Remove(token);
            c.State.TokenSessions.Remove(token);
            player.Pelnerix = platform;
            return null;
        }

        private static object Link(Call c, Func<GameAccount, string> get, Action<GameAccount, string> set)
        {
            var player = c.Player;
            var user = c.Required("token");
            if (c.State.Accounts.Values.Any(a => a != player && get(a) == user)) throw new ApiError(601, "ACCOUNT_LINKED");
            set(player, user);
            return null;
        }

        private static JObject Pet(Call c, string uid)
        {
            JObject pet;
            if (uid == null || !c.State.Pets.TryGetValue(uid, out pet)) throw new ApiError(404, "UNKNOWN_PET");
            return pet;
        }

        private static JObject PetOfAccount(Call c, string account)
        {
            var pet = c.State.PetOf(account);
            if (pet == null) throw new ApiError(404, "NO_PET");
            return pet;
        }

        private static object CreatePet(Call c)
        {
            var player = c.Player;
            var creation = c.Body();
            var old = c.State.PetOf(player.Uid);
            if (old != null) c.State.Pets.Remove((string) old["uid"]);
            var uid = State.NewUid();
            // A new pet has its parts, still empty: age 0, nothing worn or placed, no meters yet.
            var pet = new JObject
            {
                ["uid"] = uid, ["account"] = player.Uid, ["saveDate"] = State.Now(), ["creation"] = creation,
                ["evolution"] = new JObject(), ["customization"] = new JObject(), ["decoration"] = new JObject(), ["meters"] = new JObject()
            };
            c.State.Pets[uid] = pet;
            return c.State.PetView(pet);
        }

        private static JObject OwnPet(Call c, string uid)
        {
            var pet = Pet(c, uid);
            if ((string) pet["account"] != c.Player.Uid) throw new ApiError(403, "NOT_YOUR_PET");
            return pet;
        }

        private static object SavePet(Call c)
        {
            var body = c.Body();
            var pet = OwnPet(c, (string) body["uid"]);
            body["account"] = pet["account"];
            body.Remove("likes");
            c.State.Pets[(string) pet["uid"]] = body;
            return null;
        }

        private static object DeletePet(Call c)
        {
            var pet = OwnPet(c, (string) c.Body()["uid"]);
            c.State.Pets.Remove((string) pet["uid"]);
            return null;
        }

        private static List<JObject> Friends(Call c, IEnumerable<string> accounts)
        {
            return accounts.Select(a => c.State.Account(a).Friend()).ToList();
        }

        private static object FindFriends(Call c)
        {
            var player = c.Player;
            var name = c.Required("name");
            return c.State.Accounts.Values
                .Where(a => a != player && a.Name != null && a.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(a => a.Friend()).ToList();
        }

        /// <summary>
        /// The account whose Pelnerix id is given; refusals answer 602 with the reason.
        /// </summary>
        private static GameAccount Other(Call c)
        {
            var pelnerix = c.Long("pelnerix");
            var other = c.State.Accounts.Values.FirstOrDefault(a => pelnerix != null && a.Pelnerix == pelnerix);
            if (other == null) throw new ApiError(602, "UNKNOWN_ACCOUNT");
            if (other == c.Player) throw new ApiError(602, "SELF");
            return other;
        }

        private static object Invite(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            if (c.State.AreFriends(me, other)) throw new ApiError(602, "ALREADY_FRIENDS");
            if (c.State.Blocks.Any(b => (b.Item1 == me && b.Item2 == other) || (b.Item1 == other && b.Item2 == me))) throw new ApiError(602, "BLOCKED");
            if (c.State.FriendRequests.Any(r => r.Item1 == me && r.Item2 == other)) throw new ApiError(602, "ALREADY_INVITED");
            c.State.FriendRequests.Add(Tuple.Create(me, other));
            return null;
        }

        private static object Accept(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            if (c.State.FriendRequests.RemoveAll(r => r.Item1 == other && r.Item2 == me) == 0) throw new ApiError(602, "NO_REQUEST");
            c.State.FriendRequests.RemoveAll(r => r.Item1 == me && r.Item2 == other);
            c.State.Friendships.Add(Tuple.Create(other, me));
            return null;
        }

        private static object Refuse(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            if (c.State.FriendRequests.RemoveAll(r => r.Item1 == other && r.Item2 == me) == 0) throw new ApiError(602, "NO_REQUEST");
            return null;
        }

        private static object DeleteFriend(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            if (c.State.Friendships.RemoveAll(f => (f.Item1 == me && f.Item2 == other) || (f.Item1 == other && f.Item2 == me)) == 0) throw new ApiError(602, "NOT_FRIENDS");
            return null;
        }

        private static object Block(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            c.State.Friendships.RemoveAll(f => (f.Item1 == me && f.Item2 == other) || (f.Item1 == other && f.Item2 == me));
            c.State.FriendRequests.RemoveAll(r => (r.Item1 == me && r.Item2 == other) || (r.Item1 == other && r.Item2 == me));
            if (!c.State.Blocks.Any(b => b.Item1 == me && b.Item2 == other)) c.State.Blocks.Add(Tuple.Create(me, other));
            return null;
        }

        private static object Unblock(Call c)
        {
            var me = c.Player.Uid;
            var other = Other(c).Uid;
            if (c.State.Blocks.RemoveAll(b => b.Item1 == me && b.Item2 == other) == 0) throw new ApiError(602, "NOT_BLOCKED");
            return null;
        }

        private static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        private static object VisitGet(Call c)
        {
            var me = c.Player.Uid;
            var pet = (string) Pet(c, c.Required("pet"))["uid"];
            var likes = c.State.Likes.Where(l => (string) l["petLiked"] == pet).ToList();
            return new JObject
            {
                ["likes"] = likes.Count,
                ["like"] = likes.LastOrDefault(l => (string) l["accountFrom"] == me && ((string) l["date"]).StartsWith(Today()))
            };
        }

        /// <summary>
        /// One like a day per account and pet, never for one's own pet.
        /// </summary>
        private static object Like(Call c)
        {
            var me = c.Player.Uid;
            var pet = Pet(c, c.Required("pet"));
            var uid = (string) pet["uid"];
            if ((string) pet["account"] == me) throw new ApiError(409, "OWN_PET");
            if (c.State.Likes.Any(l => (string) l["petLiked"] == uid && (string) l["accountFrom"] == me && ((string) l["date"]).StartsWith(Today())))
            {
                throw new ApiError(409, "ALREADY_LIKED");
            }
            c.State.Likes.Add(new JObject { ["uid"] = State.NewUid(), ["accountFrom"] = me, ["petLiked"] = uid, ["date"] = State.Now() });
            return null;
        }

        private static object VisitRandom(Call c)
        {
            var me = c.Player.Uid;
            var pets = c.State.Pets.Values.Where(p => (string) p["account"] != me).Select(p => (string) p["uid"])
                .OrderBy(p => Guid.NewGuid()).Take(10).ToList();
            if (pets.Count == 0) throw new ApiError(404, "NO_PET");
            return new JObject { ["pets"] = new JArray(pets) };
        }

        private static object Drop(Call c, List<JObject> list, Func<JObject, bool> allowed)
        {
            TakeOut(c.Required("uid"), list, allowed);
            return null;
        }

        /// <summary>
        /// Removes the item of that uid from the list, if the caller may.
        /// </summary>
        private static JObject TakeOut(string uid, List<JObject> list, Func<JObject, bool> allowed)
        {
            var item = list.FirstOrDefault(i => (string) i["uid"] == uid);
            if (item == null) throw new ApiError(404, "NOT_FOUND");
            if (!allowed(item)) throw new ApiError(403, "NOT_YOURS");
            list.Remove(item);
            return item;
        }

        private static object VersusRequestCreate(Call c)
        {
            var me = c.Player.Uid;
            var other = c.State.Account(c.Required("account")).Uid;
            var request = new JObject
            {
                ["uid"] = State.NewUid(),
                ["accountFrom"] = me,
                ["accountTo"] = other,
                ["gameId"] = c.Int("game"),
                ["score"] = c.Long("score"),
                ["gold"] = c.Long("gold")
            };
            c.State.VersusRequests.Add(request);
            return request;
        }

        /// <summary>
        /// The asked player answers with a score: the request is closed and each side gets a
        /// result. The sender wins ties. The winner holds the domination of the pair for that
        /// game; a result is a domination when this versus gave it to the winner.
        /// </summary>
        private static object VersusResultCreate(Call c)
        {
            var me = c.Player.Uid;
            var request = TakeOut(c.Required("request"), c.State.VersusRequests, r => (string) r["accountTo"] == me);
            var from = (string) request["accountFrom"];
            var game = (int?) request["gameId"];
            long scoreFrom = (long?) request["score"] ?? 0;
            long scoreTo = c.Long("score") ?? 0;
            var winner = scoreTo > scoreFrom ? me : from;

            var domination = c.State.Dominations.FirstOrDefault(d => (int?) d["game"] == game &&
                (((string) d["accountOne"] == from && (string) d["accountTwo"] == me) || ((string) d["accountOne"] == me && (string) d["accountTwo"] == from)));
            bool taken = domination == null || (string) domination["accountWin"] != winner;
            if (domination == null)
            {
                domination = new JObject { ["uid"] = State.NewUid(), ["accountOne"] = from, ["accountTwo"] = me, ["game"] = game };
                c.State.Dominations.Add(domination);
            }
            domination["accountWin"] = winner;
            domination["score"] = Math.Max(scoreFrom, scoreTo);

            foreach (var account in new[] { from, me })
            {
                c.State.VersusResults.Add(new JObject
                {
                    ["uid"] = State.NewUid(),
                    ["request"] = request["uid"],
                    ["accountFor"] = account,
                    ["accountFrom"] = from,
                    ["accountTo"] = me,
                    ["gameId"] = game,
                    ["scoreFrom"] = scoreFrom,
                    ["scoreTo"] = scoreTo,
                    ["domination"] = taken
                });
            }
            return null;
        }

        private static object Dominations(Call c)
        {
            var me = c.Player.Uid;
            var other = c.Query("account");
            var game = c.Int("game");
            return c.State.Dominations.Where(d =>
            {
                var one = (string) d["accountOne"];
                var two = (string) d["accountTwo"];
                if (one != me && two != me) return false;
                if (!string.IsNullOrEmpty(other) && one != other && two != other) return false;
                return game == null || (int?) d["game"] == game;
            }).ToList();
        }

        /// <summary>
        /// The garden holds the player's pet and the pets born from the incubator.
        /// </summary>
        private static List<JObject> GardenPetsOf(Call c, string account)
        {
            var pets = c.State.Pets.Values.Where(p => (string) p["account"] == account).Select(p => new JObject
            {
                ["uid"] = p["uid"],
                ["account"] = account,
                ["date"] = p["creation"]?["birthDate"],
                ["creation"] = p["creation"],
                ["customization"] = p["customization"],
                ["evolution"] = p["evolution"]
            }).ToList();
            pets.AddRange(c.State.GardenPets.Where(p => (string) p["account"] == account));
            return pets;
        }

        private static object GardenList(Call c)
        {
            return GardenPetsOf(c, c.Player.Uid);
        }

        private static object MissionCreate(Call c)
        {
            var me = c.Player.Uid;
            var pet = c.Required("pet");
            if (!GardenPetsOf(c, me).Any(p => (string) p["uid"] == pet)) throw new ApiError(404, "UNKNOWN_PET");
            if (c.State.GardenMissions.Any(m => (string) m["pet"] == pet)) throw new ApiError(409, "PET_ON_MISSION");
            var mission = new JObject
            {
                ["uid"] = State.NewUid(),
                ["account"] = me,
                ["pet"] = pet,
                ["startDate"] = State.Now(),
                ["ads"] = 0,
                ["type"] = c.Required("type")
            };
            c.State.GardenMissions.Add(mission);
            return mission;
        }

        private static object MissionAd(Call c)
        {
            var me = c.Player.Uid;
            var uid = c.Required("uid");
            var mission = c.State.GardenMissions.FirstOrDefault(m => (string) m["uid"] == uid && (string) m["account"] == me);
            if (mission == null) throw new ApiError(404, "NOT_FOUND");
            mission["ads"] = (int) mission["ads"] + 1;
            return null;
        }

        private static object IncubatorCreate(Call c)
        {
            var incubator = new JObject
            {
                ["uid"] = State.NewUid(),
                ["account"] = c.Player.Uid,
                ["name"] = c.Required("name"),
                ["date"] = c.Required("date"),
                ["breed"] = c.Int("breed"),
                ["type"] = c.Int("type")
            };
            c.State.Incubators.Add(incubator);
            return incubator;
        }

        private static object IncubatorFinish(Call c)
        {
            var me = c.Player.Uid;
            var incubator = TakeOut(c.Required("uid"), c.State.Incubators, i => (string) i["account"] == me);
            c.State.GardenPets.Add(new JObject
            {
                ["uid"] = incubator["uid"],
                ["account"] = me,
                ["date"] = State.Now(),
                ["creation"] = new JObject { ["name"] = incubator["name"], ["breed"] = incubator["breed"], ["birthDate"] = State.Now() },
                ["customization"] = new JObject(),
                // Born grown: the garden's age (AgeType.GARDEN).
                ["evolution"] = new JObject { ["age"] = 4, ["type"] = incubator["type"] }
            });
            return null;
        }

        private static object SeasonGet(Call c)
        {
            var uid = c.Required("season");
            int year, week;
            var parts = uid.Split(new[] { "-W" }, StringSplitOptions.None);
            if (parts.Length != 2 || !int.TryParse(parts[0], out year) || !int.TryParse(parts[1], out week) || week < 1 || week > 53)
            {
                throw new ApiError(404, "UNKNOWN_SEASON");
            }
            return State.Season(year, week);
        }

        /// <summary>
        /// Enters the caller's pet, as it was last saved, in the current season.
        /// </summary>
        private static object CandidateCreate(Call c)
        {
            var me = c.Player.Uid;
            var pet = PetOfAccount(c, me);
            var season = (string) State.CurrentSeason()["uid"];
            var candidate = c.State.Candidates.FirstOrDefault(k => (string) k["account"] == me && (string) k["season"] == season);
            if (candidate == null)
            {
                candidate = new JObject { ["uid"] = State.NewUid(), ["account"] = me, ["season"] = season, ["elo"] = StartElo };
                c.State.Candidates.Add(candidate);
            }
            candidate["pet"] = new JObject
            {
                ["creation"] = pet["creation"],
                ["evolution"] = pet["evolution"],
                ["decoration"] = pet["decoration"],
                ["customization"] = pet["customization"],
                ["poos"] = pet["meters"]?["poos"] ?? new JArray(),
                ["animationIndex"] = c.Int("animIndex"),
                ["animationFrame"] = c.Int("animFrame")
            };
            return candidate;
        }

        /// <summary>
        /// The account's candidate of the season; without one, the player's own latest candidate of
        /// an earlier season, once (the game gives that season's prize on it).
        /// </summary>
        private static object CandidateGet(Call c)
        {
            var player = c.Player;
            var season = c.Required("season");
            var account = c.Query("account") ?? player.Uid;
            var candidate = c.State.Candidates.FirstOrDefault(k => (string) k["account"] == account && (string) k["season"] == season);
            var last = c.State.Candidates.Where(k => (string) k["account"] == player.Uid && string.CompareOrdinal((string) k["season"], season) < 0)
                .OrderByDescending(k => (string) k["season"], StringComparer.Ordinal).FirstOrDefault();
            if (candidate == null && account == player.Uid && last != null && last["prized"] == null)
            {
                candidate = last;
                candidate["prized"] = true;
            }
            if (candidate == null) throw new ApiError(404, "NO_CANDIDATE");
            return candidate;
        }

        /// <summary>
        /// Candidates of a season by Elo, highest first, up to the given Elo when one is given.
        /// </summary>
        private static object Ladder(Call c)
        {
            var player = c.Player;
            var season = c.Required("season");
            var elo = c.Int("elo");
            return c.State.Candidates.Where(k => (string) k["season"] == season && (elo == null || (int) k["elo"] <= elo))
                .OrderByDescending(k => (int) k["elo"]).Take(100).ToList();
        }

        private static object Pair(Call c)
        {
            var me = c.Player.Uid;
            var season = (string) State.CurrentSeason()["uid"];
            var pair = c.State.Candidates.Where(k => (string) k["season"] == season && (string) k["account"] != me)
                .OrderBy(k => Guid.NewGuid()).Take(2).ToList();
            if (pair.Count < 2) throw new ApiError(404, "NOT_ENOUGH_CANDIDATES");
            return pair;
        }

        private static JObject Candidate(Call c, string name)
        {
            var uid = c.Required(name);
            var candidate = c.State.Candidates.FirstOrDefault(k => (string) k["uid"] == uid);
            if (candidate == null) throw new ApiError(404, "UNKNOWN_CANDIDATE");
            return candidate;
        }

        /// <summary>
        /// Moves both Elo ratings (factor 32) towards the vote.
        /// </summary>
        private static object Vote(Call c)
        {
            var me = c.Player.Uid;
            var one = Candidate(c, "candidate1");
            var two = Candidate(c, "candidate2");
            var winner = c.Required("winner");
            if (winner != (string) one["uid"] && winner != (string) two["uid"]) throw new ApiError(400, "BAD_WINNER");
            var win = winner == (string) one["uid"] ? one : two;
            var lose = win == one ? two : one;
            double expected = 1 / (1 + Math.Pow(10, ((int) lose["elo"] - (int) win["elo"]) / 400.0));
            int change = (int) Math.Round(EloFactor * (1 - expected));
            win["elo"] = (int) win["elo"] + change;
            lose["elo"] = Math.Max(0, (int) lose["elo"] - change);
            c.State.Votes.Add(new JObject { ["account"] = me, ["candidate1"] = one["uid"], ["candidate2"] = two["uid"], ["winner"] = winner, ["date"] = State.Now() });
            return null;
        }

        private static object Credit(Call c)
        {
            var action = new JObject
            {
                ["id"] = c.State.NextId(),
                ["account"] = c.Player.Uid,
                ["game"] = c.Int("game"),
                ["breed"] = c.Int("breed"),
                ["type"] = c.Int("type")
            };
            c.State.PetGameActions.Add(action);
            return null;
        }

        private static object Consume(Call c)
        {
            var me = c.Player.Uid;
            var id = c.Long("id");
            var action = c.State.PetGameActions.FirstOrDefault(a => (long) a["id"] == id && (string) a["account"] == me)
                ?? c.State.AvailableActions.FirstOrDefault(a => (long) a["id"] == id && (long) a["account"] == c.Player.Pelnerix);
            if (action == null) throw new ApiError(404, "NOT_FOUND");
            c.State.PetGameActions.Remove(action);
            c.State.AvailableActions.Remove(action);
            return null;
        }
    }
}
