/*
 * Contract with a single Get call taking no arguments and returning nothing.
 */
namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IHealthApi
  {
    void Get();
  }
}
