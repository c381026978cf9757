/*
 * Contract to create an Incubator from name, date string, breed and type, list them, and finish
 * one by uid.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IIncubatorApi
  {
    Incubator Create(string name, string date, int? breed, int? type);
    List<Incubator> List();
    void MissionFinish(string uid);
  }
}
