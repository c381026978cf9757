/*
 * Caches the current beauty-contest season from DofusPetsApi and maps an Elo rating to a league
 * and sub-league using that season's EloMin and EloMax. CurrentSeason stores the fetched season in
 * _currentSeason, which every other method reads. Until that call has succeeded, the Elo mappings
 * log and return NONE or 0, and GetOwnCandidateInfo does nothing. League bands are one fifth of
 * EloMax minus EloMin wide, counted up from zero rather than from EloMin.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;

public class BeautyContestManager
{
    Season _currentSeason;

    public static readonly BeautyContestManager Instance = new BeautyContestManager();

    public BeautyContestManager()
    {
    }

    public BeautyContestLeague GetLeagueFromElo(int elo)
    {
        if (_currentSeason == null)
        {
            UnityEngine.Debug.Log("[BeautyContest] No CurrentSeason set !!!");
            return BeautyContestLeague.NONE;
        }

        int? eloMinMax;
        {
            eloMinMax = (_currentSeason.EloMax - _currentSeason.EloMin) / 5;
        }

        int? league;
        {
            // Integer division picks the band and the clamp folds everything above into the top
            // band, so with a band width of 200 an Elo of 450 gives 2, returned as league 3, while
            // 1200 gives 6, clamped to 4 and returned as 5.
            league = elo / eloMinMax;
            if (league > 4)
            {
                league = 4;
            }
        }

        return (BeautyContestLeague)(league + 1);
    }

    public int GetSubLeagueFromElo(int elo)
    {
        if (_currentSeason == null)
        {
            UnityEngine.Debug.Log("[BeautyContest] No CurrentSeason set !!!");
            return 0;
        }

        // The lower edge is the previous league's upper edge and the sub-band is a fifth of the
        // league band; with a band of 200 and Elo 450 that is league 3, edge 400, sub-band 40, and
        // 5 minus 1 gives 4.
        var league = GetLeagueFromElo(elo);
        var eloMin = GetEloMaxFromLeague(league - 1);
        var eloMaxMin = (GetEloMaxFromLeague(league) - eloMin) / 5;

        // Each league band is split into five sub-bands, counted down from 5 at the bottom of the
        // league; a rating above the top league is in its best sub-league, 1.
        return Math.Max(1, 5 - ((elo - eloMin) / eloMaxMin));
    }

    public int GetEloMaxFromLeague(BeautyContestLeague league)
    {
        if (_currentSeason == null)
        {
            UnityEngine.Debug.Log("[BeautyContest] No CurrentSeason set !!!");
            return 0;
        }

        int eloMinMax;
        {
            // A missing EloMin or EloMax counts as 0 here, unlike in GetLeagueFromElo.
            eloMinMax = (_currentSeason.EloMax.GetValueOrDefault() - _currentSeason.EloMin.GetValueOrDefault()) / 5;
        }

        // This is the exclusive upper edge of the league, since league value k covers Elo
        // (k-1)*band up to k*band; league 3 with a band of 200 gives 600.
        return (int)league * eloMinMax;
    }

    public void CurrentSeason(Action<Season> callback, Action errorCallBack)
    {
        UnityEngine.Debug.Log("[BeautyContest] CurrentSeason");

        // The season is fetched each time and the callback runs once, on the fresh result.
        DofusPetsApi.Instance.BeautyContestCurrentSeason().OnSuccess(result =>
        {
            // Later league lookups and candidate fetches depend on this stored season.
            _currentSeason = result;

            if (callback != null)
            {
                callback(result);
            }
        }).OnError(e =>
        {
            UnityEngine.Debug.LogWarning("Unable to load BeautyContestCandidate : " + e.ErrorCode + " > " + e.ErrorContent);

            if (errorCallBack != null)
            {
                errorCallBack();
            }
        }).Call();
    }

    public void GetOwnCandidateInfo(Action<BeautyContestCandidate> callback = null, Action errorCallBack = null)
    {
        // Forwards a null account.
        GetOwnCandidateInfo(null, callback, errorCallBack);
    }

    public void GetOwnCandidateInfo(string account, Action<BeautyContestCandidate> callback = null, Action errorCallBack = null)
    {
      // Without a loaded season neither callback runs, so callers get no signal.
      if (_currentSeason == null)
      {
        return;
      }

      UnityEngine.Debug.Log("[BeautyContest] GetOwnCandidateInfo");

      DofusPetsApi.Instance.BeautyContestGet(_currentSeason.Uid, account).OnSuccess(result =>
      {
        Clear();

        if (callback != null)
        {
          callback(result);
        }
        }).OnError(e =>
        {
        UnityEngine.Debug.LogWarning("Unable to load BeautyContestCandidate : " + e.ErrorCode + " > " + e.ErrorContent);

        if (errorCallBack != null)
        {
          errorCallBack();
        }
        }).Call();
    }

    public void Clear()
    {
    }
}
