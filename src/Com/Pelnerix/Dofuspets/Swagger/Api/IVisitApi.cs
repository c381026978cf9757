/*
 * Contract to get a pet's PetVisit, like a pet, and fetch a PetLikeLadder or PetLikeRandom.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IVisitApi
  {
    PetVisit Get(string pet);
    PetLikeLadder Ladder();
    void Like(string pet);
    PetLikeRandom Random();
  }
}
