/*
 * Contract returning Domination lists for an account and game number.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IVersusdominationApi
  {
    List<Domination> Get(string account, int? game);
  }
}
