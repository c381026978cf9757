using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.Pelnerix.Haapi.Swagger.Model;
using Newtonsoft.Json.Linq;
using ServerStandIn;

/// <summary>
/// The account/shop server stand-in, in process, reached through API_HOST, with a signed-in
/// account (its API key given to the game as the login would) and the shop's catalogue.
/// </summary>
public sealed class ShopServer : IDisposable
{
    /// <summary>
    /// The game's id on the account API (the one PelnerixApi asks game actions for).
    /// </summary>
    private const long GameId = 20;

    public readonly ServerStub Stub;
    public readonly long AccountId;
    private readonly string _previousHost;

    public ShopServer()
    {
        // The game's calls block pool threads while this in-process server answers on the same
        // pool: enough threads from the start, so answers do not wait for the pool to grow.
        ThreadPool.SetMinThreads(64, 64);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Stub = ServerStub.Start(port);
        _previousHost = Environment.GetEnvironmentVariable("API_HOST");
        Environment.SetEnvironmentVariable("API_HOST", "http://127.0.0.1:" + port);

        var account = Stub.State.AddAccount("player", "secret");
        var key = State.NewUid();
        Stub.State.ApiKeys[key] = account.Id;
        AccountId = account.Id;
        PelnerixApi.Instance.ApiKey = key;
        ConnectionType.Instance.Type = ConnectionType.CType.Online;
    }

    /// <summary>
    /// An article whose purchase gives one of the item.
    /// </summary>
    public void Article(long id, string key, string name, DateTime? end, int itemId)
    {
        var article = new ShopArticle
        {
            Id = id, Key = key, Name = name, Enddate = end, Price = 4.99f, Currency = "EUR",
            References = new List<ShopReference>
            {
                new ShopReference
                {
                    ReferenceGameaction = new ShopReferenceGameaction
                    {
                        GameId = GameId,
                        Definition = new GameActionsDefinition
                        {
                            Actions = new List<GameActionsActionsMeta> { new GameActionsActionsMeta { ItemId = itemId, Quantity = 1 } }
                        }
                    }
                }
            }
        };
        lock (Stub.State)
            Stub.State.Articles.Add(JObject.FromObject(article));
    }

    public List<JObject> Orders()
    {
        lock (Stub.State)
            return new List<JObject>(Stub.State.Orders.Values);
    }

    public void Dispose()
    {
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
        PelnerixApi.Instance.ApiKey = null;
        Environment.SetEnvironmentVariable("API_HOST", _previousHost);
        Stub.Dispose();
    }
}
