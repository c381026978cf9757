using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IAuthApi
  {
    /// <summary>
    /// Only the Pelnerix login takes no language argument.
    /// </summary>
    Session LoginPelnerix(string token);
    Session LoginFacebook(string token, string lang);
    Session LoginGoogle(string token, string lang);
  }
}
