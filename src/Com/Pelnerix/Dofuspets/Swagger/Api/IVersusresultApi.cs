/*
 * Contract to submit a score against a request string, list VersusResult items, and delete one by
 * uid.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IVersusresultApi
  {
    void Create(string request, long? score);
    void Delete(string uid);
    List<VersusResult> List();
  }
}
