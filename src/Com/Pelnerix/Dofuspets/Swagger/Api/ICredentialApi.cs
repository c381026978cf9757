using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface ICredentialApi
  {
    /// <summary>
    /// Get takes a string account; GetPelnerix takes a nullable long.
    /// </summary>
    Credential Get(string account);
    Credential GetPelnerix(long? account);
    Credential GetFacebook(string user);
    void LinkPelnerix(string token);
    void LinkFacebook(string token);
    void LinkGoogle(string token);
  }
}
