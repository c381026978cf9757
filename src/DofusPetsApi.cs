/*
 * Wraps the generated Swagger client for the pets backend in one shared object. A static instance
 * configures two REST clients, attaches a client certificate to one of them, and exposes one
 * method per server operation. Each method logs its name, builds the matching generated API object
 * over Instance.ApiClient, and returns an ApiResultBuilder or ApiVoidBuilder. That builder holds a
 * parameterless delegate that makes the HTTP call, with the arguments captured by the closure, so
 * no request is made until the builder invokes the delegate. Connected combines a settable flag
 * with Unity's network reachability, and BadVersion is a public flag that this class only stores.
 */
using System.Security.Cryptography.X509Certificates;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;

public class DofusPetsApi
{
    /// <summary>
    /// Name handed to Resources.Load, so the certificate must be stored as a TextAsset under a
    /// Resources folder; its raw bytes are read as the certificate file.
    /// </summary>
    private const string CertName = "client_cert";
    /// <summary>
    /// Password handed to X509Certificate2 to open those bytes. If it does not match, that
    /// constructor throws, and because it runs from the static Instance initializer, the whole type
    /// then fails to initialize.
    /// </summary>
    private const string CertPass = "CERT_PASSWORD";

    /// <summary>
    /// Private so Instance is the only object. The instance field initializers for ApiClient and
    /// NoTimeOutApiClient have already run when this body starts, which is why it can set their
    /// timeouts and certificates.
    /// </summary>
    private DofusPetsApi()
    {
        // Starts as connected; the getter still reports false while the device has no network.
        Connected = true;

        // RestSharp timeouts are in milliseconds: 5 seconds for ApiClient, which every method in
        // this class uses, and 15 seconds for the second client.
        ApiClient.RestClient.Timeout = 5000;
        NoTimeOutApiClient.RestClient.Timeout = 15000;

        // If no asset named CertName exists, Load returns null and reading cert.bytes throws
        // during static initialization, so Instance is never created.
        var cert = Resources.Load<TextAsset>(CertName);
        var certificate = new X509Certificate2(cert.bytes, CertPass);
        // Only ApiClient receives the certificate; NoTimeOutApiClient gets none in this
        // constructor. The collection is assigned fresh rather than added to, so it holds just
        // this one certificate.
        ApiClient.RestClient.ClientCertificates = new X509CertificateCollection() { certificate };
    }

    private bool _connected;
    /// <summary>
    /// True only when the stored flag is set and Unity reports some reachability, either carrier
    /// data or a local network. Setting it to true cannot override an unreachable device, and
    /// setting it to false hides the network until it is set back.
    /// </summary>
    public bool Connected
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable && _connected; }
        set { _connected = value; }
    }
    /// <summary>
    /// Public flag with no logic attached; it starts false and nothing in this class writes it.
    /// </summary>
    public bool BadVersion;

    /// <summary>
    /// Static readonly singleton created when the type initializes. The methods below reach the
    /// REST client through it rather than through this, which is the same object.
    /// </summary>
    public static readonly DofusPetsApi Instance = new DofusPetsApi();
    /// <summary>
    /// Both clients use the same base address; they differ only in the timeout and certificate set
    /// in the constructor.
    /// </summary>
    public readonly ApiClient ApiClient = new ApiClient("https://api.service.example:8443/");
    public readonly ApiClient NoTimeOutApiClient = new ApiClient("https://api.service.example:8443/");

    //
    // Auth
    //

    public ApiResultBuilder<Session> AuthLoginPelnerix(string token)
    {
        Debug.Log("Auth login");
        // A new AuthApi is built on every call over the shared ApiClient, whose timeout and
        // certificate were set once in the constructor.
        AuthApi api = new AuthApi(Instance.ApiClient);
        // The token is captured by the lambda; nothing is sent until the builder runs it.
        return new ApiResultBuilder<Session>(() => { return api.LoginPelnerix(token); });
    }

    public ApiResultBuilder<Session> AuthLoginGoogle(string token)
    {
        Debug.Log("Auth login Google");
        AuthApi api = new AuthApi(Instance.ApiClient);
        // The language code is read now, when the builder is created, not when the request runs. A
        // language change between building and running is therefore not sent.
        string language = I18n.LanguageCode();
        return new ApiResultBuilder<Session>(() => { return api.LoginGoogle(token, language); });
    }

    public ApiResultBuilder<Session> AuthLoginFacebook(string token)
    {
        Debug.Log("Auth login Facebook");
        AuthApi api = new AuthApi(Instance.ApiClient);
        string language = I18n.LanguageCode();
        return new ApiResultBuilder<Session>(() => { return api.LoginFacebook(token, language); });
    }

    //
    // Credential
    //

    public ApiResultBuilder<Credential> CredGet(string account = null)
    {
        Debug.Log("Credential get");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        return new ApiResultBuilder<Credential>(() => { return api.Get(account); });
    }

    public ApiResultBuilder<Credential> CredGetPelnerix(long account)
    {
        Debug.Log("Credential get Pelnerix");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        return new ApiResultBuilder<Credential>(() => { return api.GetPelnerix(account); });
    }

    public ApiResultBuilder<Credential> CredGetFacebook(string user)
    {
        Debug.Log("Credential get Facebook");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        return new ApiResultBuilder<Credential>(() => { return api.GetFacebook(user); });
    }

    public ApiVoidBuilder CredLinkGoogle(string token)
    {
        Debug.Log("Credential link Google");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        // The anonymous method returns nothing. Any exception from LinkGoogle comes out when the
        // builder invokes it, not from this method.
        return new ApiVoidBuilder(delegate { api.LinkGoogle(token); });
    }

    public ApiVoidBuilder CredLinkFacebook(string token)
    {
        Debug.Log("Credential link Facebook");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.LinkFacebook(token); });
    }

    public ApiVoidBuilder CredLinkPelnerix(string token)
    {
        Debug.Log("Credential link Pelnerix");
        CredentialApi api = new CredentialApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.LinkPelnerix(token); });
    }
    //
    // Account
    //

    public ApiResultBuilder<Account> AccountGet(string account = null)
    {
        Debug.Log("Account get");
        AccountApi api = new AccountApi(Instance.ApiClient);
        // As with CredGet, a null account is forwarded unchanged to the generated call.
        return new ApiResultBuilder<Account>(() => { return api.Get(account); });
    }

    public ApiVoidBuilder AccountSave(Account account)
    {
        // Reading account.Uid for the log makes a null account throw here, before any builder
        // exists.
        Debug.Log("Account save for " + account.Uid);
        AccountApi api = new AccountApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Save(account); });
    }

    //
    // Drarovio
    //

    public ApiResultBuilder<Drarovio> DrarovioGet(string account = null)
    {
        Debug.Log("Drarovio get");
        DrarovioApi api = new DrarovioApi(Instance.ApiClient);
        return new ApiResultBuilder<Drarovio>(() => { return api.Get(account); });
    }

    public ApiResultBuilder<Drarovio> DrarovioGetById(string petId)
    {
        Debug.Log("Drarovio get by id");
        DrarovioApi api = new DrarovioApi(Instance.ApiClient);
        // The pet id string goes to the generated GetByUid unchanged.
        return new ApiResultBuilder<Drarovio>(() => { return api.GetByUid(petId); });
    }

    public ApiResultBuilder<Drarovio> DrarovioCreate(Creation creation)
    {
        // creation.Name is read for the log, so a null creation throws at this point rather than
        // inside the deferred call.
        Debug.Log("Drarovio create with name " + creation.Name);
        DrarovioApi api = new DrarovioApi(Instance.ApiClient);
        return new ApiResultBuilder<Drarovio>(() => { return api.Create(creation); });
    }

    public ApiVoidBuilder DrarovioDelete(Drarovio drarovio)
    {
        Debug.Log("Drarovio delete");
        DrarovioApi api = new DrarovioApi(Instance.ApiClient);
        // Passes the whole Drarovio object to the generated DeletePost rather than only its id.
        return new ApiVoidBuilder(delegate { api.DeletePost(drarovio); });
    }

    /// <summary>
    /// drarovio.Uid is read in the log, so a null drarovio throws here, not in the deferred call.
    /// </summary>
    public ApiVoidBuilder DrarovioSave(Drarovio drarovio)
    {
        Debug.Log("Drarovio save of uid " + drarovio.Uid);
        DrarovioApi api = new DrarovioApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Save(drarovio); });
    }

    // Friends

    public ApiResultBuilder<System.Collections.Generic.List<Friend>> FriendsGet()
    {
        Debug.Log("Friends get");
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        // Each of the friend list methods returns a builder typed over a generic List of Friend;
        // only the generated call differs between them.
        return new ApiResultBuilder<System.Collections.Generic.List<Friend>>(() => { return api.Get(); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<Friend>> FriendsRequests()
    {
        Debug.Log("Friends requests");
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<Friend>>(() => { return api.Requests(); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<Friend>> FriendsInvites()
    {
        Debug.Log("Friends invites");
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<Friend>>(() => { return api.Invites(); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<Friend>> FriendsBlocked()
    {
        Debug.Log("Friends blocked");
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<Friend>>(() => { return api.Blocked(); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<Friend>> FriendsFind(string name)
    {
        // A null name is written as empty text by string concatenation in the log and is still
        // passed on as null to Find.
        Debug.Log("Friends find " + name);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<Friend>>(() => { return api.Find(name); });
    }

    public ApiVoidBuilder FriendInvite(long pelnerix)
    {
        Debug.Log("Friends invite " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        // The long parameter is captured by the anonymous method; it is never reassigned here, so
        // the value sent is the one given to this method.
        return new ApiVoidBuilder(delegate { api.Invite(pelnerix); });
    }

    public ApiVoidBuilder FriendAccept(long pelnerix)
    {
        Debug.Log("Friends accept " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Accept(pelnerix); });
    }

    public ApiVoidBuilder FriendRefuse(long pelnerix)
    {
        Debug.Log("Friends refuse " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Refuse(pelnerix); });
    }

    public ApiVoidBuilder FriendDelete(long pelnerix)
    {
        Debug.Log("Friends delete " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Delete(pelnerix); });
    }

    public ApiVoidBuilder FriendBlock(long pelnerix)
    {
        Debug.Log("Friends block " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Block(pelnerix); });
    }

    public ApiVoidBuilder FriendUnblock(long pelnerix)
    {
        Debug.Log("Friends unblock " + pelnerix);
        FriendsApi api = new FriendsApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Unblock(pelnerix); });
    }

    // Versus

    public ApiResultBuilder<VersusRequest> VersusRequestCreate(string account, int game, long score, long gold)
    {
        Debug.Log("Versus request create for " + account);
        VersusrequestApi api = new VersusrequestApi(Instance.ApiClient);
        // An anonymous method without a parameter list converts to the builder's delegate type
        // just as the lambdas above do. account, game, score and gold are all forwarded to Create
        // in that order.
        return new ApiResultBuilder<VersusRequest>(delegate { return api.Create(account, game, score, gold); });
    }

    public ApiVoidBuilder VersusRequestDelete(string uid)
    {
        Debug.Log("Versus resquest delete " + uid);
        VersusrequestApi api = new VersusrequestApi(Instance.ApiClient);
        // The uid names the versus request to delete; it is forwarded unchanged.
        return new ApiVoidBuilder(delegate { api.Delete(uid); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<VersusRequest>> VersusRequestList()
    {
        Debug.Log("Versus request list");
        VersusrequestApi api = new VersusrequestApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<VersusRequest>>(delegate { return api.List(); });
    }

    public ApiVoidBuilder VersusResultCreate(string request, long score, long gold)
    {
        Debug.Log("Versus result create for request " + request);
        VersusresultApi api = new VersusresultApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Create(request, score); });
    }

    public ApiVoidBuilder VersusResultDelete(string uid)
    {
        Debug.Log("Versus result delete " + uid);
        VersusresultApi api = new VersusresultApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.Delete(uid); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<VersusResult>> VersusResultList()
    {
        Debug.Log("Versus result list");
        VersusresultApi api = new VersusresultApi(Instance.ApiClient);
        // No arguments; the list covers whatever the server returns for the current session.
        return new ApiResultBuilder<System.Collections.Generic.List<VersusResult>>(delegate { return api.List(); });
    }

    // Domination

    public ApiResultBuilder<System.Collections.Generic.List<Domination>> VersusDominationGet(string account = null, int? game = null)
    {
        Debug.Log("Versus domination get");
        VersusdominationApi api = new VersusdominationApi(Instance.ApiClient);
        // Both filters may be null. A null game reaches Get as an empty nullable int, not as zero.
        return new ApiResultBuilder<System.Collections.Generic.List<Domination>>(delegate { return api.Get(account, game); });
    }

    // Garden

    public ApiResultBuilder<System.Collections.Generic.List<GardenPet>> GardenList()
    {
        Debug.Log("Garden pets list");
        GardenApi api = new GardenApi(Instance.ApiClient);
        // No arguments; the result is a list of GardenPet.
        return new ApiResultBuilder<System.Collections.Generic.List<GardenPet>>(delegate { return api.List(); });
    }

    public ApiResultBuilder<GardenMission> GardenMissionCreate(string pet, string type)
    {
        Debug.Log("Garden mission create");
        GardenApi api = new GardenApi(Instance.ApiClient);
        // The pet and the mission type are both plain strings forwarded unchanged to
        // MissionCreate.
        return new ApiResultBuilder<GardenMission>(delegate { return api.MissionCreate(pet, type); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<GardenMission>> GardenMissionList()
    {
        Debug.Log("Garden mission create");
        GardenApi api = new GardenApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<GardenMission>>(delegate { return api.MissionList(); });
    }

    public ApiVoidBuilder GardenMissionFinish(string mission)
    {
        Debug.Log("Garden mission finish");
        GardenApi api = new GardenApi(Instance.ApiClient);
        // The mission id string goes to MissionFinish with no check in this class.
        return new ApiVoidBuilder(delegate { api.MissionFinish(mission); });
    }

    public ApiVoidBuilder GardenMissionDelete(string mission)
    {
        Debug.Log("Garden mission finish");
        GardenApi api = new GardenApi(Instance.ApiClient);
        return new ApiVoidBuilder(delegate { api.MissionDelete(mission); });
    }

    public ApiVoidBuilder GardenMissionAd(string mission)
    {
        Debug.Log("Garden mission ad");
        GardenApi api = new GardenApi(Instance.ApiClient);
        // The mission id is forwarded to MissionAd; no result is returned.
        return new ApiVoidBuilder(delegate { api.MissionAd(mission); });
    }

    // GameAction

    public ApiVoidBuilder GameActionConsume(long? id)
    {
        Debug.Log("GameActionConsume");
        GameActionApi api = new GameActionApi(Instance.ApiClient);
        // The id is nullable and forwarded without a check, so a null id reaches the generated
        // Consume unchanged.
        return new ApiVoidBuilder(delegate { api.Consume(id); });
    }

    public ApiVoidBuilder GameActionCredit(int game, int breed, int type)
    {
        Debug.Log("GameActionCredit");
        GameActionApi api = new GameActionApi(Instance.ApiClient);
        // The three ints are forwarded in the same order as this method's parameters: game, breed,
        // type.
        return new ApiVoidBuilder(delegate { api.Credit(game, breed, type); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<PetGameAction>> GameActionList()
    {
        Debug.Log("GameActionList");
        GameActionApi api = new GameActionApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<PetGameAction>>(delegate { return api.List(); });
    }

    // Visit

    public ApiVoidBuilder VisitLike(string petUid)
    {
        Debug.Log("Visit Like " + petUid);
        VisitApi api = new VisitApi(Instance.ApiClient);
        // The pet uid is both logged and captured; nothing comes back beyond success or failure.
        return new ApiVoidBuilder(delegate { api.Like(petUid); });
    }

    public ApiResultBuilder<PetVisit> VisitGet(string petUid)
    {
        Debug.Log("Visit Get " + petUid);
        VisitApi api = new VisitApi(Instance.ApiClient);
        return new ApiResultBuilder<PetVisit>(delegate { return api.Get(petUid); });
    }

    public ApiResultBuilder<PetLikeLadder> VisitLadder()
    {
        Debug.Log("Visit Ladder");
        VisitApi api = new VisitApi(Instance.ApiClient);
        // Ladder and Random below take no arguments and differ only in the generated call and the
        // result type.
        return new ApiResultBuilder<PetLikeLadder>(delegate { return api.Ladder(); });
    }

    public ApiResultBuilder<PetLikeRandom> VisitRandom()
    {
        Debug.Log("Visit Random");
        VisitApi api = new VisitApi(Instance.ApiClient);
        return new ApiResultBuilder<PetLikeRandom>(delegate { return api.Random(); });
    }
    
    // Incubator

    public ApiResultBuilder<System.Collections.Generic.List<Incubator>> IncubatorList()
    {
        Debug.Log("IncubatorList");
        IncubatorApi api = new IncubatorApi(Instance.ApiClient);
        return new ApiResultBuilder<System.Collections.Generic.List<Incubator>>(delegate { return api.List(); });
    }

    /// <summary>
    /// The generated Create takes its arguments in a different order from this method: name, then
    /// the formatted date, then breedId and evolutionId.
    /// </summary>
    public ApiResultBuilder<Incubator> IncubatorCreate(int breedId, int evolutionId, string name, System.DateTime startDate)
    {
        Debug.Log("IncubatorCreate");
        IncubatorApi api = new IncubatorApi(Instance.ApiClient);
        // The date is formatted inside the delegate, so the conversion happens when the request
        // runs. The pattern writes year-month-day, a literal T, 24-hour time, seven
        // fractional-second digits and a signed hours-and-minutes offset, for example a time part
        // ending in .1234567+02:00. InvariantCulture keeps the colon time separator and the digits
        // fixed whatever the device culture is.
        return new ApiResultBuilder<Incubator>(delegate { return api.Create(name, startDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", System.Globalization.CultureInfo.InvariantCulture), breedId, evolutionId); });
    }

    public ApiVoidBuilder IncubatorFinish(string id)
    {
        Debug.Log("IncubatorFinish");
        IncubatorApi api = new IncubatorApi(Instance.ApiClient);
        // Forwards the id to MissionFinish on IncubatorApi, unchanged.
        return new ApiVoidBuilder(delegate { api.MissionFinish(id); });
    }
    
    // BeautyContest
    
    public ApiResultBuilder<BeautyContestCandidate> BeautyContestGet(string season, string account)
    {
        Debug.Log("BeautyContestGet");
        BeautyContestApi api = new BeautyContestApi(Instance.ApiClient);
        // Season and account are both forwarded in that order to the generated Get.
        return new ApiResultBuilder<BeautyContestCandidate>(delegate { return api.Get(season, account); });
    }
    
    public ApiResultBuilder<Season> BeautyContestCurrentSeason()
    {
        Debug.Log("BeautyContestCurrentSeason");
        BeautySeasonApi api = new BeautySeasonApi(Instance.ApiClient);
        // Uses BeautySeasonApi rather than BeautyContestApi; it takes no arguments and returns one
        // Season.
        return new ApiResultBuilder<Season>(delegate { return api.Current(); });
    }
    
    public ApiResultBuilder<Season> BeautyContestSeason(string season)
    {
        Debug.Log("BeautyContestSeason");
        BeautySeasonApi api = new BeautySeasonApi(Instance.ApiClient);
        // Same season API as above, but it looks up the season by the given string.
        return new ApiResultBuilder<Season>(delegate { return api.Get(season); });
    }

    public ApiResultBuilder<BeautyContestCandidate> BeautyContestCreate(int animation)
    {
        Debug.Log("BeautyContestCreate");
        BeautyContestApi api = new BeautyContestApi(Instance.ApiClient);
        // Forwards the animation value with a fixed 0 as the second argument of the generated
        // Create.
        return new ApiResultBuilder<BeautyContestCandidate>(delegate { return api.Create(animation, 0); });
    }

    
    public ApiResultBuilder<System.Collections.Generic.List<BeautyContestCandidate>> BeautyContestPair()
    {
        Debug.Log("BeautyContestPair");
        BeautyContestApi api = new BeautyContestApi(Instance.ApiClient);
        // Returns a list of candidates; this method does not check how many the list holds.
        return new ApiResultBuilder<System.Collections.Generic.List<BeautyContestCandidate>>(delegate { return api.Pair(); });
    }

    public ApiVoidBuilder BeautyContestVote(string candidate1, string candidate2, string winner)
    {
        Debug.Log("BeautyContestVote");
        BeautyContestApi api = new BeautyContestApi(Instance.ApiClient);
        // Arguments keep their order: both candidate identifiers, then the winner. Nothing here
        // checks that the winner equals one of the two candidates.
        return new ApiVoidBuilder(delegate { api.Vote(candidate1, candidate2, winner); });
    }

    public ApiResultBuilder<System.Collections.Generic.List<BeautyContestCandidate>> BeautyContestLeaderboard(string season, int? elo)
    {
        Debug.Log("BeautyContestLadder");
        BeautyContestApi api = new BeautyContestApi(Instance.ApiClient);
        // The generated call behind this method is Ladder. The season and the optional elo are
        // forwarded unchanged, and a null elo stays null.
        return new ApiResultBuilder<System.Collections.Generic.List<BeautyContestCandidate>>(delegate { return api.Ladder(season, elo); });
    }
}
