using Com.Pelnerix.Haapi.Swagger.Model;

/// <summary>
/// The signed-in account of the maker's platform.
/// </summary>
public class PelnerixAccount
{
    public static readonly PelnerixAccount Instance = new PelnerixAccount();

    private long _id;

    private PelnerixAccount()
    {
    }

    public void FromNetwork(Account account)
    {
        _id = account.Id ?? 0;
    }

    /// <summary>
    /// 0 until an account is read.
    /// </summary>
    public long Id()
    {
        return _id;
    }
}
