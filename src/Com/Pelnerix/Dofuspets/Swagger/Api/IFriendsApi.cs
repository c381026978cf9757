using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IFriendsApi
  {
    /// <summary>
    /// Friend actions take a nullable long Pelnerix id; Find searches by name, and lookups return
    /// Friend lists.
    /// </summary>
    void Accept(long? pelnerix);
    void Block(long? pelnerix);
    List<Friend> Blocked();
    void Delete(long? pelnerix);
    List<Friend> Find(string name);
    List<Friend> Get();
    void Invite(long? pelnerix);
    List<Friend> Invites();
    void Refuse(long? pelnerix);
    List<Friend> Requests();
    void Unblock(long? pelnerix);
  }
}
