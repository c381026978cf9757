// Stand-in for the game's two servers: the account/shop API routes (one per method of the account API classes), under /json/v2. Not the real servers (see README.md).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal static class AccountApiRoutes
    {
        public static void Register(ServerStub server)
        {
            const string b = ServerStub.AccountApiBase;
            // Api keys
            server.Route("POST", b + "/Api/CreateApiKey", CreateApiKey);
            server.Route("POST", b + "/Api/RefreshApiKey", RefreshApiKey);
            // Account
            server.Route("POST", b + "/Account/CreateGuest", CreateGuest);
            server.Route("POST", b + "/Account/CreateToken", CreateToken);
            server.Route("GET", b + "/Account/Account", c => c.Platform.ToJson());
            server.Route("POST", b + "/Account/SendDeviceInfos", SendDeviceInfos);
            server.Route("POST", b + "/Account/SignOffWithApiKey", SignOff);
            // Game
            server.Route("POST", b + "/Game/StartSessionWithApiKey", StartSession);
            server.Route("POST", b + "/Game/EndSessionWithApiKey", EndSession);
            server.Route("POST", b + "/Game/SendEvent", SendEvent);
            server.Route("GET", b + "/Game/Friends", GameFriends);
            // News
            server.Route("GET", b + "/CmsItems/Get", CmsItems);
            // Shop
            server.Route("GET", b + "/Shop/ArticlesListByKey", ArticlesByKey);
            server.Route("POST", b + "/Shop/SimpleBuy", SimpleBuy);
            server.Route("POST", b + "/Shop/MobileValidateOrder", ValidateOrder);
            // Game actions, gift codes, terms of use
            server.Route("GET", b + "/GameActionsAccount/AvailableWithApiKey", Available);
            server.Route("POST", b + "/Kard/ConsumeByCode", ConsumeByCode);
            server.Route("GET", b + "/Legals/Cgu", c => c.State.TermsOfUse);
        }

        private static JObject NewApiKey(Call c, long account)
        {
            var key = State.NewUid();
            var refresh = State.NewUid();
            c.State.ApiKeys[key] = account;
            c.State.ApiKeySessions[key] = c.State.NextId();
            c.State.RefreshTokens[refresh] = account;
            return new JObject { ["key"] = key, ["refreshToken"] = refresh };
        }

        /// <summary>
        /// A wrong login or password answers 601 with reason FAILED.
        /// </summary>
        private static object CreateApiKey(Call c)
        {
            var login = c.Required("login");
            var password = c.Query("password");
            var account = c.State.Platform.Values.FirstOrDefault(a => a.Login == login);
            if (account == null || account.Password != password) throw new ApiError(601, "FAILED");
            return NewApiKey(c, account.Id);
        }

        private static object RefreshApiKey(Call c)
        {
            long account;
            var refresh = c.Required("refreshToken");
            if (!c.State.RefreshTokens.TryGetValue(refresh, out account)) throw new ApiError(601, "FAILED");
            c.State.RefreshTokens.Remove(refresh);
            return NewApiKey(c, account);
        }

        /// <summary>
        /// A new guest; its generated password comes in the X-Password header.
        /// </summary>
        private static object CreateGuest(Call c)
        {
            var password = State.NewUid();
            var account = c.State.AddAccount(null, password, true);
            account.Login = "guest-" + account.Id;
            c.ResponseHeaders["X-Password"] = password;
            return account.ToJson();
        }

        /// <summary>
        /// A one-time token that signs the account in to the game API, in the session of its key.
        /// </summary>
        private static object CreateToken(Call c)
        {
            var account = c.Platform;
            var token = State.NewUid();
            c.State.Tokens[token] = account.Id;
            c.State.TokenSessions[token] = c.State.ApiKeySessions[c.ApiKey];
            return new JObject { ["token"] = token };
        }

        private static object SendDeviceInfos(Call c)
        {
            var account = c.Platform;
            account.Device = new JObject
            {
                ["session"] = c.Long("session"),
                ["accountType"] = c.Query("accountType"),
                ["clientType"] = c.Query("clientType"),
                ["platform"] = c.Query("platform"),
                ["device"] = c.Query("device"),
                ["partner"] = c.Query("partner"),
                ["deviceUid"] = c.Query("deviceUid")
            };
            return null;
        }

        private static object SignOff(Call c)
        {
            var account = c.Platform;
            c.State.ApiKeys.Remove(c.ApiKey);
            c.State.ApiKeySessions.Remove(c.ApiKey);
            return null;
        }

        private static object StartSession(Call c)
        {
            var account = c.Platform;
            var id = c.State.NextId();
            c.State.GameSessions[id] = account.Id;
            return id;
        }

        private static object EndSession(Call c)
        {
            var account = c.Platform;
            var id = c.Long("session") ?? 0;
            long owner;
            if (!c.State.GameSessions.TryGetValue(id, out owner) || owner != account.Id) throw new ApiError(404, "UNKNOWN_SESSION");
            c.State.GameSessions.Remove(id);
            return null;
        }

        private static object SendEvent(Call c)
        {
            var account = c.Platform;
            c.State.Events.Add(new JObject
            {
                ["account"] = account.Id,
                ["game"] = c.Long("game"),
                ["session"] = c.Long("session"),
                ["eventId"] = c.Long("eventId"),
                ["data"] = c.Query("data"),
                ["date"] = c.Query("date")
            });
            return null;
        }

        /// <summary>
        /// The friendships made in the game between accounts linked to this API, seen from the caller.
        /// </summary>
        private static object GameFriends(Call c)
        {
            var me = c.Platform.Id;
            return c.State.Friendships
                .Select(f => new { From = c.State.Accounts[f.Item1].Pelnerix, To = c.State.Accounts[f.Item2].Pelnerix })
                .Where(f => f.From != null && f.To != null && (f.From == me || f.To == me))
                .Select(f => new JObject { ["friendFromAccount"] = f.From, ["friendToAccount"] = f.To })
                .ToList();
        }

        private static object CmsItems(Call c)
        {
            int page = Math.Max(1, c.Int("page") ?? 1);
            int count = Math.Max(0, c.Int("count") ?? 10);
            return c.State.News.Skip((page - 1) * count).Take(count).ToList();
        }

        private static object ArticlesByKey(Call c)
        {
            var keys = (c.Query("key") ?? "").Split(',');
            return c.State.Articles.Where(a => keys.Contains((string) a["key"])).ToList();
        }

        private static object SimpleBuy(Call c)
        {
            var account = c.Platform;
            var id = c.Long("article");
            var article = c.State.Articles.FirstOrDefault(a => (long?) a["id"] == id);
            if (article == null) throw new ApiError(404, "UNKNOWN_ARTICLE");
            var orderId = c.State.NextId();
            c.State.Orders[orderId] = new JObject
            {
                ["orderId"] = orderId,
                ["account"] = account.Id,
                ["article"] = id,
                ["quantity"] = c.Long("quantity") ?? 1,
                ["amount"] = c.Float("amount"),
                ["currency"] = c.Query("currency"),
                ["validated"] = false
            };
            return new JObject { ["orderId"] = orderId };
        }

        /// <summary>
        /// A validated order makes the game actions of its article available to the account.
        /// </summary>
        private static object ValidateOrder(Call c)
        {
            var account = c.Platform;
            JObject order;
            if (!c.State.Orders.TryGetValue(c.Long("order") ?? 0, out order) || (long) order["account"] != account.Id) throw new ApiError(404, "UNKNOWN_ORDER");
            if ((bool) order["validated"]) throw new ApiError(409, "ALREADY_VALIDATED");
            order["validated"] = true;
            order["receipt"] = c.Query("receipt");
            var article = c.State.Articles.First(a => (long?) a["id"] == (long) order["article"]);
            for (long i = 0; i < (long) order["quantity"]; i++)
            {
                foreach (var reference in (JArray) article["references"] ?? new JArray())
                {
                    var action = reference["referenceGameaction"];
                    c.State.AvailableActions.Add(new JObject
                    {
                        ["id"] = c.State.NextId(),
                        ["account"] = account.Id,
                        ["gameId"] = action?["gameId"],
                        ["definition"] = action?["definition"]
                    });
                }
            }
            return new JObject { ["orderId"] = order["orderId"] };
        }

        private static object Available(Call c)
        {
            var account = c.Platform;
            var game = c.Long("game");
            return c.State.AvailableActions.Where(a => (long) a["account"] == account.Id && (game == null || (long?) a["gameId"] == game)).ToList();
        }

        private static object ConsumeByCode(Call c)
        {
            var account = c.Platform;
            var code = c.Required("code");
            JObject ticket;
            if (!c.State.KardCodes.TryGetValue(code, out ticket)) throw new ApiError(404, "UNKNOWN_CODE");
            c.State.KardCodes.Remove(code);
            return ticket;
        }
    }
}
