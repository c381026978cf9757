/*
 * Contract listing GardenPet items and managing GardenMission entries: create for a pet and type,
 * list, finish, delete, or MissionAd by uid.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IGardenApi
  {
    List<GardenPet> List();
    void MissionAd(string uid);
    GardenMission MissionCreate(string pet, string type);
    void MissionDelete(string uid);
    void MissionFinish(string uid);
    List<GardenMission> MissionList();
  }
}
