/*
 * Contract to list PetGameAction items, consume one by id, and credit by game, breed and type.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IGameActionApi
  {
    void Consume(long? id);
    void Credit(int? game, int? breed, int? type);
    List<PetGameAction> List();
  }
}
