/*
 * Runs the account facade and the game facade against an in-process server on a free loopback
 * port. The constructor points API_HOST at that server and switches the game online. Dispose turns
 * it back offline and clears the API key, the Authorization header and the variable, so the next
 * test starts clean. Each call is built with OnSuccess or OnError, then Call, and WaitFor drives
 * frames until a callback fills a local. Seen records each callback's thread, so a test can check
 * that every callback ran on the test thread. Reads of the server's state lock it, because server
 * threads write it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using ServerStandIn;
using UnityEngine;
using Xunit;
using Account = Com.Pelnerix.Haapi.Swagger.Model.Account;

/// <summary>
/// The game's two facades (PelnerixApi for the account API, the game API facade) against the
/// servers' stand-in, in process on a free loopback port reached through API_HOST. Answers come
/// back on worker threads and reach their callbacks through MainThread on the frames driven here.
/// </summary>
public class OnlineTests : EvoScene, IDisposable
{
    private readonly ServerStub _server;
    /// <summary>
    /// Holds one entry per callback that went through Seen, in the order they ran.
    /// </summary>
    private readonly List<int> _callbackThreads = new List<int>();

    public OnlineTests()
    {
        // The game's calls block pool threads while this server answers on the same pool.
        ThreadPool.SetMinThreads(64, 64);
        // Port 0 makes the OS assign a free port; the probe is stopped so the server can take that
        // port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = ServerStub.Start(port);
        Environment.SetEnvironmentVariable("API_HOST", "http://127.0.0.1:" + port);
        ConnectionType.Instance.Type = ConnectionType.CType.Online;
        DofusPetsApi.Instance.BadVersion = false;
        // The kept GameHandler of the start; its Awake brings MainThread.
        Make<GameHandler>();
    }

    public new void Dispose()
    {
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
        PelnerixApi.Instance.ApiKey = null;
        DofusPetsApi.Instance.ApiClient.DefaultHeader.Remove("Authorization");
        Environment.SetEnvironmentVariable("API_HOST", null);
        _server.Dispose();
        base.Dispose();
    }

    [Fact]
    public void AGuestSignsUpLogsInAndItsSavedPetIsReadBack()
    {
        var account = PelnerixApi.Instance;
        var game = DofusPetsApi.Instance;

        RAccountApi<Account> guest = null;
        account.CreateGuest().OnSuccess(r => guest = Seen(r)).Call();
        // Answered, yet the callback waits for a frame.
        Assert.True(SpinWait.SpinUntil(() => { lock (_server.State) return _server.State.Platform.Count == 1; }, 10000));
        Thread.Sleep(100);
        Assert.Null(guest);
        Assert.True(WaitFor(() => guest != null));

        RApiApi<ApiKey> key = null;
        // The guest's password comes back only in the X-Password response header.
        var password = (string)guest.RestResponse.Headers.First(h => h.Name == "X-Password").Value;
        account.CreateApiKey(guest.Data.Login, password).OnSuccess(r => key = Seen(r)).Call();
        Assert.True(WaitFor(() => key != null));
        account.ApiKey = key.Data.Key;
        RAccountApi<Token> token = null;
        account.CreateToken().OnSuccess(r => token = Seen(r)).Call();
        Assert.True(WaitFor(() => token != null));
        Session session = null;
        game.AuthLoginPelnerix(token.Data._Token).OnSuccess(r => session = Seen(r)).Call();
        Assert.True(WaitFor(() => session != null));
        // From here on, game API calls carry the session uid as a bearer token.
        game.ApiClient.DefaultHeader["Authorization"] = "Bearer " + session.Uid;

        Drarovio created = null;
        game.DrarovioCreate(new Creation { Name = "Kiki", Breed = 2, BirthDate = DateTime.Now.ToString("o") }).OnSuccess(r => created = Seen(r)).Call();
        Assert.True(WaitFor(() => created != null));
        var pet = new PetData();
        pet.FromNetwork(created);
        pet.Happiness = 64.5f;
        pet.Energy = 12;
        pet.States.Add(5);
        pet.Skins.Add(new SerializableSkin { SkinType = SkinType.HEAD, ItemId = 155 });
        GameHandler.Instance.SetPetData(pet);
        SaveManager.Instance.SavePet();
        // SavePet answers asynchronously. While meters or joy is still missing, the cast gives
        // null, the check fails and the wait goes on.
        Assert.True(WaitFor(() => { lock (_server.State) return (float?)_server.State.Pets[created.Uid]["meters"]?["joy"] == 64.5f; }));

        Drarovio read = null;
        game.DrarovioGet().OnSuccess(r => read = Seen(r)).Call();
        Assert.True(WaitFor(() => read != null));
        var back = new PetData();
        back.FromNetwork(read);
        Assert.Equal((created.Uid, "Kiki", 2, 64.5f, 12f), (back.Uid, back.Name, back.DrarovioTypeId, back.Happiness, back.Energy));
        Assert.Equal(new[] { 5 }, back.States);
        Assert.Equal(155, back.Skins.Single(s => s.SkinType == SkinType.HEAD).ItemId);
        Assert.Equal(guest.Data.Id, _server.State.Accounts.Values.Single().Pelnerix);
        // Distinct leaves one id only if every callback ran on the test thread.
        Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, _callbackThreads.Distinct());
    }

    [Fact]
    public void RefusedCallsReachTheirErrorActionAsApiExceptions()
    {
        SignIn();

        // A refusal of the API (601) and an HTTP error (404) take the builder's two error paths.
        ApiException wrongPassword = null, unknownPet = null;
        var answered = false;
        // answered must stay false: a refused call reaches only its error action.
        PelnerixApi.Instance.CreateApiKey("momo", "wrong").OnSuccess(r => answered = true).OnError(e => wrongPassword = Seen(e)).Call();
        DofusPetsApi.Instance.DrarovioGetById("nope").OnSuccess(r => answered = true).OnError(e => unknownPet = Seen(e)).Call();
        Assert.True(WaitFor(() => wrongPassword != null && unknownPet != null));

        Assert.False(answered);
        Assert.Equal(601, wrongPassword.ErrorCode);
        Assert.Contains("FAILED", wrongPassword.ErrorContent.ToString());
        Assert.Equal(404, unknownPet.ErrorCode);
        Assert.Contains("UNKNOWN_PET", unknownPet.ErrorContent.ToString());
        Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, _callbackThreads.Distinct());
    }

    [Fact]
    public void APetSavedOnADeviceWithAnotherCalendarIsReadBackWithItsDates()
    {
        SignIn();
        var game = DofusPetsApi.Instance;
        Drarovio created = null;
        game.DrarovioCreate(new Creation { Name = "Kiki", Breed = 2, BirthDate = DateTime.Now.ToString("o") }).OnSuccess(r => created = r).Call();
        Assert.True(WaitFor(() => created != null));
        var pet = new PetData();
        pet.FromNetwork(created);
        pet.Happiness = 64.5f;
        GameHandler.Instance.SetPetData(pet);

        // The device counts years in the Buddhist era.
        var culture = CultureInfo.CurrentCulture;
        // Under th-TH the default calendar is the Thai Buddhist one, whose year numbers are 543
        // above the Gregorian ones. The finally block restores the culture even if SavePet throws.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try { SaveManager.Instance.SavePet(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.True(WaitFor(() => { lock (_server.State) return (float?)_server.State.Pets[created.Uid]["meters"]?["joy"] == 64.5f; }));

        Drarovio read = null;
        game.DrarovioGet().OnSuccess(r => read = r).Call();
        Assert.True(WaitFor(() => read != null));
        var back = new PetData();
        back.FromNetwork(read);
        // Both dates must come back exactly as saved, despite being written under the other
        // calendar.
        Assert.Equal((pet.StartDate, pet.SaveDate), (back.StartDate, back.SaveDate));
    }

    /// <summary>
    /// Gives the game API a session of a new account, "momo".
    /// </summary>
    private void SignIn()
    {
        // Writes the account, a new session and the game account straight into the server state
        // under its lock, skipping the login calls. The session maps to the game account's uid,
        // and setting the header authenticates later game calls.
        string session;
        lock (_server.State)
        {
            _server.State.AddAccount("momo", "secret");
            session = State.NewUid();
            _server.State.Sessions[session] = _server.State.AddGameAccount("momo").Uid;
        }
        DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"] = "Bearer " + session;
    }

    /// <summary>
    /// Notes the thread a callback runs on.
    /// </summary>
    private T Seen<T>(T value)
    {
        // Runs on the callback's thread. The value is returned unchanged, so Seen can wrap an
        // assignment inside a lambda.
        _callbackThreads.Add(Thread.CurrentThread.ManagedThreadId);
        return value;
    }
}
