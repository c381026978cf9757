using Com.Pelnerix.Dofuspets.Swagger.Model;

/// <summary>
/// The session the game server gave at sign-in: its uid (the bearer token of the game API) and the
/// platform session it stands on, which the platform calls (PelnerixApi) are made with.
/// </summary>
public class DofusPetsSession
{
    public static readonly DofusPetsSession Instance = new DofusPetsSession();

    public string Uid;

    public long PelnerixSession;

    private DofusPetsSession()
    {
    }

    public void FromNetwork(Session session)
    {
        Uid = session.Uid;
        PelnerixSession = session.PelnerixSession ?? 0;
    }
}
