/*
 * Persisted splash state: last display time, remote data hash and rotation index.
 */
namespace Pelnerix.CrossPromo
{
    internal class SplashScreenLocalData
    {
        public const string DISPLAY_DATE_FORMAT = "yyyy.MM.dd HH:mm:ss";

        public string RemoteDataHash;

        public string LastDisplayDate;
        public int CurrentGame;
    }
}
