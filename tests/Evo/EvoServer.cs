using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerStandIn;

/// <summary>
/// Both servers' stand-in (through the shop tests' ShopServer, which signs the player in on the
/// account/shop API), with the player also signed in on the game API as the login leaves it, and
/// the game playing online.
/// </summary>
public sealed class EvoServer : IDisposable
{
    public readonly ShopServer Shop;
    public readonly string Player;

    public EvoServer()
    {
        Shop = new ShopServer();
        var account = Shop.Stub.State.AddGameAccount("player");
        var session = State.NewUid();
        Shop.Stub.State.Sessions[session] = account.Uid;
        Player = account.Uid;
        DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"] = "Bearer " + session;
        ConnectionType.Instance.Type = ConnectionType.CType.Online;
    }

    public List<JObject> Of(Func<State, List<JObject>> list)
    {
        lock (Shop.Stub.State)
            return list(Shop.Stub.State).Where(o => (string)o["account"] == Player).ToList();
    }

    public void Dispose()
    {
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
        DofusPetsApi.Instance.ApiClient.DefaultHeader.Remove("Authorization");
        Shop.Dispose();
    }
}
