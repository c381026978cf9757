/*
 * Contract to fetch an Account by account string and save one.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IAccountApi
  {
    Account Get(string account);
    void Save(Account body);
  }
}
