using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IDrarovioApi
  {
    /// <summary>
    /// Delete and DeletePost both take the whole Drarovio body.
    /// </summary>
    Drarovio Create(Creation body);
    void Delete(Drarovio body);
    void DeletePost(Drarovio body);
    Drarovio Get(string account);
    Drarovio GetByUid(string pet);
    void Save(Drarovio body);
  }
}
