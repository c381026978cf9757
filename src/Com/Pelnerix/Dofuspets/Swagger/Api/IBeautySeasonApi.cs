/*
 * Contract returning a Season: the current one, by identifier, or by year and week.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IBeautySeasonApi
  {
    Season Current();
    Season Get(string season);
    Season GetByDate(int? year, int? week);
  }
}
