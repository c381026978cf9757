/*
 * Contract to create a VersusRequest from account, game, score and gold, list requests, and delete
 * one by uid.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IVersusrequestApi
  {
    VersusRequest Create(string account, int? game, long? score, long? gold);
    void Delete(string uid);
    List<VersusRequest> List();
  }
}
