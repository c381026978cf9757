/*
 * Factory for the game's account, shop, legal and session web calls. Most methods wrap one
 * generated API call in an ApiResultBuilder or ApiVoidBuilder and return it unstarted, so the
 * caller chains OnSuccess/OnError and calls Call; SignOff, SendDeviceInfos and the game-session
 * methods start their own builder. Two ApiClient instances share the API key and user agent but
 * differ in timeout, the longer one serving order validation and legal text. GameSessionId is set
 * by StartGameSession's success callback and read later by EndGameSession and GameSendEvent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;
using AccountApi = Com.Pelnerix.Haapi.Swagger.Api.AccountApi;
using Account = Com.Pelnerix.Haapi.Swagger.Model.Account;

public class PelnerixApi
{
    /// <summary>
    /// Shared instance; the constructor is public as well, and each instance has its own pair of
    /// clients.
    /// </summary>
    public static readonly PelnerixApi Instance = new PelnerixApi();

    // Game ids
    public const long DofusGameId = 1;
    public const long WakfuGameId = 3;
    public const long KrosmagaGameId = 17;
    public const long DofusTouchGameId = 18;
    public const long DofusPetsGameId = 20;

    // Shop
    private const string ShopKey = "DOFUS_PETS_INGAME";
    /// <summary>
    /// Passed to CreateApiKey together with ShopKey.
    /// </summary>
    private const string ShopCurrency = "FAK";
    private const string ShopPaymentMode = "Z1";

    // Requests
    private readonly ApiClient ApiClient = new ApiClient("https://api.example/json/v2");
    /// <summary>
    /// Same base URL as ApiClient; the constructor gives it a longer timeout.
    /// </summary>
    private readonly ApiClient NoTimeoutApiClient = new ApiClient("https://api.example/json/v2");

    /// <summary>
    /// Created on first use and then reused by every later start or end call; being static, they
    /// are shared across instances.
    /// </summary>
    private static ApiBuilder.ErrorAction _startGameSessionErrorAction;
    private static ApiBuilder.ErrorAction _endGameSessionErrorAction;

    public long GameSessionId { get; private set; }

    public string ApiKey
    {
        // Reads only ApiClient's header; the setter writes both clients, so values set through
        // this property stay in step.
        get { string key; return ApiClient.DefaultHeader.TryGetValue("APIKEY", out key) ? key : null; }
        set
        {
            // Null or empty removes the header from both clients rather than sending an empty key.
            if (string.IsNullOrEmpty(value))
            {
                ApiClient.DefaultHeader.Remove("APIKEY");
                NoTimeoutApiClient.DefaultHeader.Remove("APIKEY");
            }
            else
            {
                ApiClient.DefaultHeader["APIKEY"] = value;
                NoTimeoutApiClient.DefaultHeader["APIKEY"] = value;
            }
        }
    }

    public string UserAgent
    {
        get { return ApiClient.RestClient.UserAgent; }
        set
        {
            ApiClient.RestClient.UserAgent = value;
            NoTimeoutApiClient.RestClient.UserAgent = value;
        }
    }

    public PelnerixApi()
    {
        // RestSharp timeouts are in milliseconds: 3 s for ordinary calls, 12 s for the slower
        // client.
        ApiClient.RestClient.Timeout = 3000;
        NoTimeoutApiClient.RestClient.Timeout = 12000;
        // Configuration.DateTimeFormat is static, so this applies to every client, not just this
        // instance's.
        Configuration.DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";
    }

    public ApiResultBuilder<RApiApi<ApiKey>> CreateApiKey(string login, string password)
    {
        Debug.Log("Create Api Key for login " + login);
        var api = new ApiApi(ApiClient);
        // The language is read when the builder is made, not when Call runs.
        string languageCode = I18n.LanguageCode();
        return new ApiResultBuilder<RApiApi<ApiKey>>(
                () => api.CreateApiKey(
                    login.Trim(),
                    password,
                    true,
                    null,
                    ShopKey,
                    languageCode,
                    null,
                    null,
                    null,
                    ShopCurrency,
                    ShopPaymentMode,
                    null
                    ));
    }

    public ApiResultBuilder<RApiApi<ApiKey>> RefreshApiKey(string token)
    {
        Debug.Log("Refresh Api Key");
        var api = new ApiApi(ApiClient);
        return new ApiResultBuilder<RApiApi<ApiKey>>(
                () => api.RefreshApiKey(token, true));
    }

    public ApiResultBuilder<RAccountApi<Token>> CreateToken()
    {
        Debug.Log("Create Token for game " + DofusPetsGameId);
        var api = new AccountApi(ApiClient);
        return new ApiResultBuilder<RAccountApi<Token>>(
            () => api.CreateToken(DofusPetsGameId));
    }

    public ApiResultBuilder<RAccountApi<Account>> CreateGuest()
    {
        Debug.Log("Create guest for game " + DofusPetsGameId);
        var api = new AccountApi(ApiClient);
        string languageCode = I18n.LanguageCode();
        return new ApiResultBuilder<RAccountApi<Account>>(
           () => api.CreateGuest(DofusPetsGameId, languageCode, string.Empty, string.Empty));
    }

    public ApiResultBuilder<RCmsItemsApi<List<CmsArticle>>> CmsItemGet()
    {
        Debug.Log("Get News items");
        var api = new CmsItemsApi(ApiClient);
        string language = I18n.LanguageCode();
        return new ApiResultBuilder<RCmsItemsApi<List<CmsArticle>>>(
           () => api.Get("NEWS_HOMEPAGE", "DOFUS_PETS", language, 1, 10));
    }

    public void SignOff()
    {
        Debug.Log("Sign Off");
        var api = new AccountApi(ApiClient);
        // Session, platform, device and timestamp are captured now, so the request sends values
        // from the moment SignOff was called even though it runs later on a worker thread.
        long pelnerixSession = DofusPetsSession.Instance.PelnerixSession;
        string platform = Platform();
        string device = Device();
        string deviceUid = SystemInfo.deviceUniqueIdentifier;
        DateTime datetime = DateTime.Now;
        // No error callback is attached, so failures here are only logged by ApiBuilder.
        var apiResult = new ApiVoidBuilder(
            () => api.SignOffWithApiKey(pelnerixSession, "GUEST", "STANDALONE", platform, device, null, deviceUid, datetime)
            );
        apiResult.Call();
    }

    public void SendDeviceInfos()
    {
        Debug.Log("SendDeviceInfos");
        var api = new AccountApi(ApiClient);
        long pelnerixSession = DofusPetsSession.Instance.PelnerixSession;
        string platform = Platform();
        string device = Device();
        string deviceUid = SystemInfo.deviceUniqueIdentifier;
        var apiResult = new ApiVoidBuilder(
            () => api.SendDeviceInfos(pelnerixSession, "GUEST", "STANDALONE", platform, device, null, deviceUid)
            );
        apiResult.Call();
    }

    public void StartGameSession()
    {
        Debug.Log("Start game session");
        var api = new GameApi(ApiClient);
        long pelnerixSession = DofusPetsSession.Instance.PelnerixSession;
        // Local time is sent here, whereas GameSendEvent uses UTC.
        DateTime datetime = DateTime.Now;
        var apiResult = new ApiResultBuilder<RGameApi<long?>>(
            () => api.StartSessionWithApiKey(pelnerixSession, null, null, datetime))
            .OnSuccess(result =>
            {
                long? sessionId = result.Data;
                // A null id from the server is stored as 0.
                GameSessionId = sessionId.GetValueOrDefault();
            });
        if (_startGameSessionErrorAction == null)
        {
            _startGameSessionErrorAction = e => Debug.LogError("[PELNERIX] Unable to start game session : " + e.ErrorCode);
        }
        apiResult.OnError(_startGameSessionErrorAction)
            .Call();
    }

    public void EndGameSession()
    {
        Debug.Log("End game session");
        var api = new GameApi(ApiClient);
        var apiResult = new ApiVoidBuilder(
            () => api.EndSessionWithApiKey(GameSessionId));
        if (_endGameSessionErrorAction == null)
        {
            _endGameSessionErrorAction = e => Debug.LogError("[PELNERIX] Unable to end game session : " + e.ErrorCode);
        }
        apiResult.OnError(_endGameSessionErrorAction)
            .Call();
    }

    public ApiResultBuilder<RShopApi<List<ShopArticle>>> GetArticleByKey(List<string> keys)
    {
        Debug.Log("GetArticleByKey");
        var api = new ShopApi(ApiClient);
        return new ApiResultBuilder<RShopApi<List<ShopArticle>>>(
                () => api.ArticlesListByKey(keys)
                );
    }

    public ApiResultBuilder<RAccountApi<Account>> AccountGet()
    {
        Debug.Log("Account get");
        var api = new AccountApi(ApiClient);
        return new ApiResultBuilder<RAccountApi<Account>>(
            () => api.Account()
            );
    }

    public ApiVoidBuilder GameSendEvent(long eventId, string data)
    {
        Debug.Log("Send event");
        var api = new GameApi(ApiClient);
        return new ApiVoidBuilder(
           () => api.SendEvent(DofusPetsGameId, GameSessionId, eventId, data, DateTime.UtcNow)
            );
    }

    public ApiResultBuilder<RShopApi<ShopBuyResult>> ShopBuy(long articleId, long quantity, float? amount, string currency)
    {
        Debug.Log("Shop Buy");
        var api = new ShopApi(ApiClient);
        return new ApiResultBuilder<RShopApi<ShopBuyResult>>(
           () => api.SimpleBuy(articleId, quantity, amount, currency)
            );
    }

    public ApiResultBuilder<RShopApi<ShopBuyResult>> MobileValidateOrder(string receipt, long orderId)
    {
        Debug.Log("Validate Order");
        // Uses the longer-timeout client.
        var api = new ShopApi(NoTimeoutApiClient);
        return new ApiResultBuilder<RShopApi<ShopBuyResult>>(
           () => api.MobileValidateOrder(receipt, orderId)
            );
    }

    public ApiResultBuilder<RKardApi<KardTicket>> ConsumeByCode(string code)
    {
        Debug.Log("Consume by code");
        var api = new KardApi(ApiClient);
        string lang = I18n.LanguageCode();
        return new ApiResultBuilder<RKardApi<KardTicket>>(
            () => api.ConsumeByCode(code, lang)
            );
    }

    public ApiResultBuilder<RGameApi<List<GameFriendModel>>> GameFriends()
    {
        Debug.Log("Game Friends");
        var api = new GameApi(ApiClient);
        return new ApiResultBuilder<RGameApi<List<GameFriendModel>>>(
            () => api.GameFriends()
            );
    }

    public ApiResultBuilder<RGameActionsAccountApi<List<GameActionsAccountAvailable>>> AvailableWithApiKey()
    {
        Debug.Log("AvailableWithApiKey");
        var api = new GameActionsAccountApi(ApiClient);
        return new ApiResultBuilder<RGameActionsAccountApi<List<GameActionsAccountAvailable>>>(
            () => api.AvailableWithApiKey(DofusPetsGameId)
            );
    }

    public ApiResultBuilder<RLegalsApi<LegalContent>> GetCgu()
    {
        Debug.Log("Get CGU");
        var api = new LegalsApi(NoTimeoutApiClient);
        string lang = I18n.LanguageCode();
        return new ApiResultBuilder<RLegalsApi<LegalContent>>(
            () => api.Cgu(lang, DofusPetsGameId));
    }

    /// <summary>
    /// Blocks the calling thread and bypasses the builders: no offline check, retries or
    /// main-thread dispatch, and any ApiException reaches the caller directly.
    /// </summary>
    public RLegalsApi<LegalContent> GetCguSync()
    {
        Debug.Log("Get CGUsync");
        var api = new LegalsApi(NoTimeoutApiClient);
        string lang = I18n.LanguageCode();
        return api.Cgu(lang, DofusPetsGameId);
    }

    /// <summary>
    /// Maps Unity's runtime platform to the string sent with device and sign-off requests; unlisted
    /// platforms give OTHER.
    /// </summary>
    private static string Platform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
                return "MACOS";

            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "WINDOWS";

            case RuntimePlatform.IPhonePlayer:
                return "IOS";

            case RuntimePlatform.Android:
                return "ANDROID";
            case RuntimePlatform.LinuxEditor:
            case RuntimePlatform.LinuxPlayer:
                return "LINUX";
            default:
                return "OTHER";
        }
    }

    /// <summary>
    /// Classifies handhelds by screen diagonal in inches; desktops become PC and anything else
    /// OTHER.
    /// </summary>
    private static string Device()
    {
        switch (SystemInfo.deviceType)
        {
            case DeviceType.Handheld:
                float width = Screen.width / Screen.dpi;
                float height = Screen.height / Screen.dpi;
                // Example: 1080x1920 px at 400 dpi gives 2.7 by 4.8 in, diagonal about 5.5, so
                // MOBILE; 1536x2048 at 264 dpi gives about 9.7, so TABLET. If Screen.dpi is 0 the
                // float division yields infinity and the result is TABLET.
                float diagonal = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
                if (diagonal > 6.5)
                {
                    return "TABLET";
                }
                return "MOBILE";
            case DeviceType.Desktop:
                return "PC";
            default:
                return "OTHER";
        }
    }
}
