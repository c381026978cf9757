/*
 * Contract for contest candidates: create one from an animation index and frame, fetch by season
 * and account, list ladders and pairs, record votes.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using System.Collections.Generic;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  public interface IBeautyContestApi
  {
    BeautyContestCandidate Create(int? animIndex, int? animFrame);
    BeautyContestCandidate Get(string season, string account);
    List<BeautyContestCandidate> Ladder(string season, int? elo);
    List<BeautyContestCandidate> Pair();
    void Vote(string candidate1, string candidate2, string winner);
  }
}
